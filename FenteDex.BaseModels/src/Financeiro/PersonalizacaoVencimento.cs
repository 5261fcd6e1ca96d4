using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro
{
    /// <summary>
    /// Custom due-date rule made of day limits and the due days that go with them, shared by
    /// account parameters.
    /// </summary>
    public class PersonalizacaoVencimento : EntityBase
    {
        public bool Selecionado { get; set; }

        public int Id { get; set; }

        public int AteDia1 { get; set; }

        public int AteDia2 { get; set; }

        public string Descricao { get; set; }

        public int TodoDia { get; set; }

        public int VencimentoDia1 { get; set; }

        public int VencimentoDia2 { get; set; }

        public virtual ICollection<ContaCorrenteParametro> ContaCorrenteParametros { get; set; }
    }
}

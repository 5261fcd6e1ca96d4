/*
 * Entity for an EFD PIS/COFINS code with its parent code, CST and a Grupo flag; two collections
 * list the fiscal classifications that use it for COFINS and for PIS.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class EFDPISCOFINS : EntityBase
    {
        public int Id { get; set; }
        public string Codigo { get; set; }
        public string CodigoPai { get; set; }
        public string CST { get; set; }
        public string Descricao { get; set; }
        public bool Grupo { get; set; }
        public virtual ICollection<ClassificacaoFiscal> ClassificacaoFiscalCOFINS { get; set; }
        public virtual ICollection<ClassificacaoFiscal> ClassificacaoFiscalPIS { get; set; }
    }
}

/*
 * TEF network entity with the default manager, request and response paths, an int communication
 * type, and the PDVs linked through REL06_CAD05xAUX13.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class RedeTEF : EntityBase
    {
        public int Id { get; set; }
        public string Caminho_GerenciadorPadrao { get; set; }
        public string Caminho_Req { get; set; }
        public string Caminho_Resp { get; set; }
        public string Nome { get; set; }
        public int TipoComunicacaoTef { get; set; }
        public virtual ICollection<REL06_CAD05xAUX13> PDVs { get; set; }

    }
}

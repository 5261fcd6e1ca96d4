/*
 * Entity for a CFOP code: flags for the document kinds it serves (CTe, DFe, NFCe), for returns,
 * for ICMS and PIS/COFINS credit and for required fuel, encerrante and transporter groups, plus
 * origin and operation type as text. CFOPs form a tree through Filhos and ParentCFOP and link to
 * transactions via REL32_SIS06XAUX03.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class CFOP :EntityBase
    {
        #region props

        /// <summary>
        /// Both collections start empty so children and transactions can be added at once;
        /// ParentCFOP is left null.
        /// </summary>
        public CFOP()
        {
            Filhos = new HashSet<CFOP>();
            Transacoes = new HashSet<REL32_SIS06XAUX03>();
        }

        public string Id { get; set; }
        public string Aplicacao { get; set; }
        public string CFOPId { get; set; }
        public bool CTe { get; set; }
        public bool DFe { get; set; }
        public bool Devolucao { get; set; }
        public string Descricao { get; set; }
        public bool ExigeGrupoCombustivel { get; set; }
        public bool ExigeGrupoEncerrantes { get; set; }
        public bool ExigeTransportador { get; set; }
        public bool NaoGeraCreditoICMS { get; set; }
        public bool NaoGeraCreditoPISCOFINS { get; set; }
        public bool NFCe { get; set; }
        public string OrigemOperacao { get; set; }
        public string TipoOperacao { get; set; }

        public virtual ICollection<CFOP> Filhos { get; set; }
        public virtual CFOP ParentCFOP { get; set; }
        public virtual ICollection<REL32_SIS06XAUX03> Transacoes { get; set; }
        #endregion

    }
}

/*
 * One rule row per state and client type, made of three pairs of an int id and a string value,
 * with each id matching a TPExcessaoFiscal navigation.
 */
#region Using Directives

using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.Produtos
{
    public class ExcessaoFiscal : EntityBase
    {
        public short EstadoId { get; set; }
        public string TipoCliente { get; set; }
        public int RegraId { get; set; }
        public string RegraValor { get; set; }
        public int CampoId { get; set; }
        public string CampoValor { get; set; }
        public int ExcessaoId { get; set; }
        public string ExcessaoValor { get; set; }

        public virtual Estado Estado { get; set; }
        /// <summary>
        /// The three navigations share one type, so keep Campo, Excessao and Regra paired with
        /// CampoId, ExcessaoId and RegraId when changing any mapping.
        /// </summary>
        public virtual TPExcessaoFiscal TPExcessaoFiscalCampo { get; set; }
        public virtual TPExcessaoFiscal TPExcessaoFiscalExcessao { get; set; }
        public virtual TPExcessaoFiscal TPExcessaoFiscalRegra { get; set; }

    }
}

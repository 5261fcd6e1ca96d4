/*
 * Picker item for a financial document that carries the behaviour flags a screen needs: change and
 * change type, forced DFe emission or customer identification, receipt printing, offline
 * authorization, negotiation, title generation and the settlement and title types. Ordem gives a
 * sort key.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboDocumentoFinanceiro
    {
        public string Id { get; set; }
        public string AcaoContaCorrente { get; set; }
        public string Descricao { get; set; }
        public bool ExigeAutorizacaoOffline { get; set; }
        public bool ExigeNegociacao { get; set; }
        public bool ForcaEmissaoDFe { get; set; }
        public bool ForcaIdentificacaoCliente { get; set; }
        public bool GerarTituloFinanceiro { get; set; }
        public bool ImprimeRecibo { get; set; }
        public bool JustificaCancelamento { get; set; }
        public int Ordem { get; set; }
        public bool PermiteTroco { get; set; }
        public bool PermitirTipoTroco { get; set; }
        public bool RestricaoUsoConjunto { get; set; }
        /// <summary>
        /// DocumentoFinanceiro has no counterpart of this flag; it marks a choice on this item.
        /// </summary>
        public bool Selecionado { get; set; }
        public string TipoBaixa { get; set; }
        public string TipoTituloFinanceiro { get; set; }
    }
}

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Parâmetros de emissão de boleto de uma conta corrente: banco, agência, carteira, convênio,
    /// contrato e layout CNAB. Juros e multa vêm como taxas e ConverterPercentualEmValor indica se
    /// a multa deve sair em reais.
    /// </summary>
    public class CCBoletoInfo
    {
        /// <summary>
        /// Número da agência
        /// </summary>
        public string Agencia { get; set; }

        /// <summary>
        /// ID do banco
        /// </summary>
        public string BancoId { get; set; }

        /// <summary>
        /// Dias de carências. Número de dias após o vencimento que ele ficará invisível para o devedor
        /// </summary>
        public int Carencia { get; set; }

        /// <summary>
        /// Código da carteira
        /// </summary>
        public string Carteira { get; set; }

        /// <summary>
        /// Código do CNAB
        /// </summary>
        public string Cnab { get; set; }

        /// <summary>
        /// ID da conta corrente
        /// </summary>
        public long ContaId { get; set; }

        /// <summary>
        /// Número da conta corrente
        /// </summary>
        public string ContaNumero { get; set; }

        /// <summary>
        /// Código do contrato
        /// </summary>
        public string Contrato { get; set; }

        /// <summary>
        /// Código do convênio
        /// </summary>
        public string Convenio { get; set; }

        /// <summary>
        /// O sistema trabalha com percentual então multa e juros são descritos no percentual.
        /// A partir do Decreto n. 28.939 a Caixa não trabalha mais com percentuais e o valor de multa deve ser em reais.
        /// Esse campo flag desde que tenha convênio do banco
        /// </summary>
        public bool ConverterPercentualEmValor { get; set; }

        /// <summary>
        /// Taxa do juros
        /// </summary>
        public decimal JurosTaxa { get; set; }

        /// <summary>
        /// Taxa da multa
        /// </summary>
        public decimal MultaTaxa { get; set; }

        /// <summary>
        /// Tipo dos juros
        /// </summary>
        public string TipoJuros { get; set; }

        /// <summary>
        /// Último número do boleto
        /// </summary>
        public long UltimoNumeroBoleto { get; set; }

        /// <summary>
        /// Último número da remessa
        /// </summary>
        public long UltimoNumeroRemessa { get; set; }

        public CCBoletoInfo() { }
    }
}

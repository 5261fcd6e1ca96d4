namespace FenteDex.BaseModels.Sistema.Mobile
{
    public partial class ParamsClienteValorPersonalizado
    {
        /// <summary>
        /// Código do Valor Personalizado
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Código do Cliente
        /// </summary>
        public string CodigoCliente { get; set; }

        /// <summary>
        /// Código do Produto Combustível
        /// </summary>
        public string CodigoProduto { get; set; }

        /// <summary>
        /// Código da Forma de Pagamento
        /// </summary>
        public string CodigoFormaPgto { get; set; }

        /// <summary>
        /// Código da Forma de Pagamento Cartão
        /// </summary>
        public string CodigoFormaPgtoCartao { get; set; }

        /// <summary>
        /// Código do Tipo
        /// </summary>
        public string CodigoTipo { get; set; }

        /// <summary>
        /// Preço do AD do Combustível
        /// </summary>
        public double ValorAD { get; set; }
    }
}

namespace FenteDex.BaseModels.Sistema.Mobile
{
    public partial class ParamsCliente
    {
        /// <summary>
        /// Código do Cliente
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Código da Empresa
        /// </summary>
        public string CodigoEmpresa { get; set; }

        /// <summary>
        /// Limites digitado em Reais pelo Usuário
        /// </summary>
        public double Limite { get; set; }

        /// <summary>
        /// Se é um cliente especial -> Preencher a ENTIDADE01 - EMPRESA02
        /// </summary>
        public bool IsClienteEspecial { get; set; }

        /// <summary>
        /// Se é uma requisição
        /// </summary>
        public bool IsRequisicao { get; set; }

        /// <summary>
        /// Se é cheque
        /// </summary>
        public bool IsCheque { get; set; }
    }
}

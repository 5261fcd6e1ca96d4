using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que auxiliar a associar um cartão para as operadoras dos arquivos
    /// </summary>
    public class AssociacaoOperadoras : EntityBase
    {
        /// <summary>
        /// Indice para consultar
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// ID do cartão
        /// </summary>
        public int? CartaoId { get; set; }

        /// <summary>
        /// Nome do cartão
        /// </summary>
        public string CartaoNome { get; set; }

        /// <summary>
        /// Flag auxiliar para informar se será mostrado o status de SIM para as operadoras do arquivo que foram localizadas 
        /// </summary>
        public bool Localizado { get; set; }

        /// <summary>
        /// Nome da operadora
        /// </summary>
        public string Operadora { get; set; }

        /// <summary>
        /// Descrição do tipo de título: Crédito ou Débito
        /// </summary>
        public string Tipo { get; set; }
    }
}

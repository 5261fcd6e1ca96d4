namespace FenteDex.BaseModels.Leiautes.DFe
{
    public class exportInd
    {
        /// <summary>
        /// Número do Registro de Exportação
        /// </summary>
        public string nRE
        {
            get;
            set;
        }
        /// <summary>
        /// Chave de Acesso da NF-e recebida para exportar 
        /// </summary>
        public string chNFe
        {
            get;
            set;
        }

        /// <summary>
        /// Quantidade do item realmente exportado
        /// </summary>
        public string qExport
        {
            get;
            set;
        }
    }
}

namespace FenteDex.BaseModels.Sistema.Mobile
{
    using System;

    public partial class ParamsAdjustes
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        public string CodigoEmpresa { get; set; }

        /// <summary>
        /// Tipo do Ajuste 0-Combustível e 1-Produto
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Código do Combustível ou Bicos dependendo do tipo de ajuste selecionado
        /// </summary>
        public string FuelOrNozzle { get; set; }

        /// <summary>
        /// Lista de Bicos, para o tipo de ajuste Combustível
        /// </summary>
        public string Nozzles { get; set; }

        /// <summary>
        /// Código do Produto para o tipo de ajuste Produto
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// Histórico do Ajuste
        /// </summary>
        public string History { get; set; }

        /// <summary>
        /// Valor
        /// </summary>
        public decimal NewValue { get; set; }

        /// <summary>
        /// Data do Ajuste
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Time do Ajuste
        /// </summary>
        public DateTime Time { get; set; }
    }
}

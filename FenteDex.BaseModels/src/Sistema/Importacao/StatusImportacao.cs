/*
 * Snapshot of an import run's progress: the current table and category, record counters, start and
 * end times, a message, and flags for cancel, error and import in progress.
 */
using System;

namespace FenteDex.BaseModels.Sistema.Importacao
{

    public class StatusImportacao
    {

        public string Tabela { get; set; }

        /// <summary>
        /// This is a byte, so it holds 0 to 255, as do CategoriaAtual and TotalCategorias below.
        /// </summary>
        public byte CategoriasPercent { get; set; }

        public long RegistroAtual { get; set; }

        public ulong TotalRegistros { get; set; }

        public string CategoriaNome { get; set; }

        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public string MensagemProgresso { get; set; }

        public byte CategoriaAtual { get; set; }

        public byte TotalCategorias { get; set; }

        public bool IsCancela { get; set; }

        public bool IsErro { get; set; }

        public bool IsImportando { get; set; }

    }
}

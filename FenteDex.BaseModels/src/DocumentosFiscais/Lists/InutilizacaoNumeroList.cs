/*
 * Row for the Consultar Pulo Sequencia screen, holding one record's flag, processing date,
 * company, range, model, series, protocol and status.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Lists
{
    /// <summary>
    /// Propriedade Lists da tela Consultar Pulo Sequencia
    /// </summary>
    public class InutilizacaoNumeroList : ListBase
    {
        public int Id { get; set; }

        public bool Autorizada { get; set; }

        /// <summary>
        /// Null when no processing date is recorded.
        /// </summary>
        public DateTime? DataProcessamento { get; set; }

        /// <summary>
        /// EmpresaId is a string here, unlike the numeric Id of this row.
        /// </summary>
        public string EmpresaId { get; set; }

        public string Faixa { get; set; }

        public string Modelo { get; set; }

        public string Protocolo { get; set; }

        public string Serie { get; set; }

        public string Situacao { get; set; }


    }
}

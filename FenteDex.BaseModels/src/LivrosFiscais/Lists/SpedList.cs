/*
 * Display row holding request, schedule and range dates, plus text for document, company name,
 * type and progress.
 */
#region Using Directives

using System;
using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais.Lists
{
    public class SpedList : ListBase
    {

        public int Id { get; set; }

        /// <summary>
        /// All four dates are non-nullable, so an unset one shows as DateTime.MinValue.
        /// </summary>
        public DateTime DataSolicitacao { get; set; }

        public DateTime DataInicial { get; set; }

        public DateTime DataHoraAgendamento { get; set; }

        public DateTime DataFinal { get; set; }

        public string Documento { get; set; }

        public string Progresso { get; set; }

        public string RazaoSocial { get; set; }

        public string TipoDescricao { get; set; }
    }
}

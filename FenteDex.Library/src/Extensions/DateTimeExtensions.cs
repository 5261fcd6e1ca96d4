/*
 * Date helpers for billing and display: a due date derived from closing and due days of the month,
 * clamping a date to the start or end of its day, moving to the next business day past weekends
 * and dd/MM holidays, and rendering elapsed time as Portuguese text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FenteDex.Library.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTime CalculaVencimento(this DateTime datetime, int? diavencimento, int? diafechamento)
        {

            // Missing either day yields the current time instead of a computed date.
            if (!diavencimento.HasValue || !diafechamento.HasValue) return DateTime.Now;
            // Days are added from the 1st of the date's month, so a day beyond the month's length
            // spills over, e.g. day 31 in a 30-day month lands on the 1st of the next month.
            var _diafechamento = new DateTime(datetime.Year, datetime.Month, 1).AddDays((int)diafechamento - 1);
            var _diavencimento = new DateTime(datetime.Year, datetime.Month, 1).AddDays((int)diavencimento - 1);

            if (_diavencimento < _diafechamento)
                _diavencimento = _diavencimento.AddMonths(1);

            // The closing day is taken at midnight, so any later time that same day counts as
            // after closing. E.g. closing 10, due 5, date on the 15th: the due day moves to next
            // month for being before the 10th, then once more, two months ahead.
            if (datetime > _diafechamento)
                _diavencimento = _diavencimento.AddMonths(1);

            return _diavencimento;
        }

        public static DateTime SwitchToFirstTimeOfDay(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, 0, dateTime.Kind);
        }

        public static DateTime SwitchToLastTimeOfDay(this DateTime value)
        {
            // Sets 23:59:59 with 59 milliseconds, keeping the input Kind.
            return new DateTime(value.Year, value.Month, value.Day, 23, 59, 59, 59, value.Kind);
        }

        public static DateTime ToNextBusinessDay(this DateTime dateTime, string[] feriados = null)
        {
            DateTime result = dateTime;
            // Weekend dates move to Monday; this also runs on each recursive call, so a holiday
            // Friday ends on Monday.
            if (result.DayOfWeek == DayOfWeek.Saturday)
            {
                result = result.AddDays(2);
            }
            else if (result.DayOfWeek == DayOfWeek.Sunday)
            {
                result = result.AddDays(1);
            }

            foreach (var feriado in feriados ?? new string[0])
            {
                if (!string.IsNullOrEmpty(feriado))
                {
                    // Entries must start with dd/MM: day and month are read from positions 0-1 and
                    // 3-4, and anything after them is ignored.
                    Regex date = new Regex(@"\d{2}/\d{2}");
                    if (date.IsMatch(feriado))
                    {
                        var cday = Convert.ToInt16(feriado.Substring(0, 2));
                        var cmonth = Convert.ToInt16(feriado.Substring(3, 2));
                        if (result.Day == cday && result.Month == cmonth)
                        {
                            // A matching holiday advances one day and reruns the whole check, so
                            // consecutive holidays and a following weekend are all skipped.
                            return result.AddDays(1).ToNextBusinessDay(feriados);
                        }
                    }
                }
            }
            return result;
        }

        public static string ToDateAgo(this DateTime value)
        {
            // A future date gives negative seconds and so also returns "Agora".
            var ts = DateTime.Now.Subtract(value).TotalSeconds;
            if (ts < 29) // menos que um minuto
                return "Agora";

            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("ano", 31536000);
            dict.Add("mês", 2592000);
            dict.Add("semana", 604800);
            dict.Add("dia", 86400);
            dict.Add("hora", 3600);
            dict.Add("minuto", 60);
            dict.Add("segundo", 1);

            // Units are tried in the order added, largest first; the first giving a whole count of
            // at least one wins, e.g. 7200 seconds gives "2 horas". Months count as 30 days and
            // years as 365.
            foreach (var d in dict)
            {
                double quantidade = Math.Floor(ts / d.Value);
                if (quantidade > 0)
                {
                    if (quantidade == 1)
                        return string.Format("{0} {1}", quantidade, d.Key);
                    if (d.Key == "mês")
                        return string.Format("{0} meses", quantidade);
                    return string.Format("{0} {1}s", quantidade, d.Key);
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// In a custom format "/" is the current culture's date separator, so the output shows "/"
        /// only where the culture uses it.
        /// </summary>
        public static string ToSqlDateString(this DateTime value) => value.ToString("yyyy/MM/dd");
    }
}

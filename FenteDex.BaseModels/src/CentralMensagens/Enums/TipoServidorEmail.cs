/*
 * Defines the kinds of e-mail server as Enumeration instances, with a SQL CASE WHEN helper and
 * explicit casts between an instance and its integer value.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.CentralMensagens.Enums
{
    public class TipoServidorEmail : Enumeration
    {
        public TipoServidorEmail() { }
        public TipoServidorEmail(int value, string name) : base(value, name) { }

        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoServidorEmail>(field);
        }

        public static TipoServidorEmail Classico = new TipoServidorEmail(0, "Clássico");
        public static TipoServidorEmail GMail = new TipoServidorEmail(1, "GMail");
        public static TipoServidorEmail Outlook = new TipoServidorEmail(2, "Outlook");


        /// <summary>
        /// Any integer outside 0 to 2, such as 7 or -1, falls back to Classico instead of throwing.
        /// </summary>
        public static explicit operator TipoServidorEmail(int value)
        {
            switch (value)
            {
                case 0: return Classico;
                case 1: return GMail;
                case 2: return Outlook;
                default: return Classico;
            }
        }
        /// <summary>
        /// Reads Value from the instance, so a null argument throws a NullReferenceException.
        /// </summary>
        public static explicit operator int(TipoServidorEmail value)
        {
            return value.Value;
        }
    }

}

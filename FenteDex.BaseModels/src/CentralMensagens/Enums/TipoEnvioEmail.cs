/*
 * Defines the kinds of e-mail sending as Enumeration instances, each with a numeric value and a
 * display name. The SQL helper passes this type to the base class's generic ToSqlCaseWhen, while
 * ToStringCaseWhen maps a stored integer back to its display name.
 */
using System;

using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.CentralMensagens.Enums
{
    public class TipoEnvioEmail : Enumeration
    {
        public TipoEnvioEmail() { }
        public TipoEnvioEmail(int value, string name) : base(value, name) { }

        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoEnvioEmail>(field);
        }

        /// <summary>
        /// The names are looked up through hand-written cases, so a new static instance also needs
        /// a case here. An unknown id, such as 5, throws.
        /// </summary>
        public static string ToStringCaseWhen(int id)
        {
            switch (id)
            {
                case 0:
                    return Avulso.Name;
                case 1:
                    return Sistema.Name;
                case 2:
                    return Suporte.Name;
                case 3:
                    return DFe.Name;
                case 4:
                    return Fatura.Name;
                default:
                    throw new Exception("Não implementado");
            }
        }

        /// <summary>
        /// The values 0 to 4 must match the cases in ToStringCaseWhen.
        /// </summary>
        public static TipoEnvioEmail Avulso = new TipoEnvioEmail(0, "E-mail Avulso");
        public static TipoEnvioEmail Sistema = new TipoEnvioEmail(1, "E-mail do Sistema");
        public static TipoEnvioEmail Suporte = new TipoEnvioEmail(2, "E-mail para Suporte");
        public static TipoEnvioEmail DFe = new TipoEnvioEmail(3, "Documento Fiscal Eletrônico");
        public static TipoEnvioEmail Fatura = new TipoEnvioEmail(4, "Fatura");
    }
}

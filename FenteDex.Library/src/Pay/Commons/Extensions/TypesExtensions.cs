using System;
using System.Linq;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Library.Pay.Commons.Extensions
{
    public static class TypesExtensions
    {
        /// <summary>
        /// Return string type
        /// </summary>
        public static string GetAtrScope(this Type value)
        {
            // The inherit flag is true, so a WalletAttribute on a base class applies to derived
            // types. The first one found is used.
            if (value.GetCustomAttributes(typeof(WalletAttribute), true).FirstOrDefault() is WalletAttribute method)

                return method.scope;

            return string.Empty;
        }

        /// <summary>
        /// Return ServicesEnum Enum
        /// </summary>
        public static ServicesEnum GetAtrService(this Type value)
        {
            if (value.GetCustomAttributes(typeof(WalletAttribute), true).FirstOrDefault() is WalletAttribute method)

                return method.servico;

            return ServicesEnum.None;
        }

        /// <summary>
        /// Return VerbsEnum Enum
        /// </summary>
        public static VerbsEnum GetAtrVerb(this Type value)
        {
            if (value.GetCustomAttributes(typeof(WalletAttribute), true).FirstOrDefault() is WalletAttribute method)

                return method.verb;

            return VerbsEnum.None;
        }

        public static string GetAtrParameters(this Type value)
        {
            if (value.GetCustomAttributes(typeof(WalletAttribute), true).FirstOrDefault() is WalletAttribute method)

                return method.prametersUrl;

            return string.Empty;
        }

        public static string GetAttWebService(this Type type)
        {
            if(System.Attribute.GetCustomAttribute(type, typeof(WebServiceAtt)) is WebServiceAtt att)

                return att.WebService;

            // Falls back to the type's own name when WebServiceAtt is missing.
            return type.Name;
        }

        /// <summary>
        /// Utilizar para verificar se um campo esta default
        /// no C# alguns campos como objeto sempre são nulos
        /// no jave alguns campos o valor virá com valor padrão..
        /// para não enviar os valores sömem na hora do vuild
        /// vamos verificar e retirar esses valores.
        /// </summary>
        public static bool IsNullOrDefault<T>(this T argument)
        {
            if ((object)argument == null) return true;
            // See if it is the default value of T
            if (object.Equals(argument, default(T))) return true;
            // See if T is a nullable type
            Type t = typeof(T);
            // A nullable that holds a value returns false here even when that value is 0, because
            // the null case was already handled above.
            if (Nullable.GetUnderlyingType(t) != null) return false;
            // Lastly, check for value types
            var type = argument.GetType();
            if (!type.IsValueType) return false;
            return type == t ? false : Activator.CreateInstance(argument.GetType())?.Equals(argument) == true;
        }
    }
}

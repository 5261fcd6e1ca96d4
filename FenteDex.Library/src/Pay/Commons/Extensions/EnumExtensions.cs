using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Library.Pay.Commons.Extensions
{
    public static class EnumExtensions
    {
        /// <sumary>
        /// Retorna uma string exibindo o Display do Enum
        /// </sumary>
        public static string GetAttDisplay(this Enum _enum)
                => GetAtt<PosAtt>(_enum).Display;

        /// <sumary>
        /// Retorna uma string exibindo o Device do Enum
        /// </sumary>
        public static string GetAttDevice(this Enum _enum)
                => GetAtt<PosAtt>(_enum).Device;

        /// <sumary>
        /// Retorna o nome de n. 1 do DB
        /// </sumary>
        public static string GetAttNameDBClienteEspecial(this TPFormasPgtoEnum _enum)
             => GetAtt<TPFormaPgtoAtt>(_enum).NameAttClienteEspecial;

        /// <sumary>
        /// Retorna o nome de n. 1 do DB
        /// </sumary>
        public static string GetAttNameDBDescontoPDV(this TPFormasPgtoEnum _enum)
            => GetAtt<TPFormaPgtoAtt>(_enum).NameAttDescontoPDV;

        /// <sumary>
        /// Retorna o nome de n. 1 do DB
        /// </sumary>
        public static string GetAttNameDBT011(this TPFormasPgtoEnum _enum)
            => GetAtt<TPFormaPgtoAtt>(_enum).NameDBT011;

        /// <sumary>
        /// Retorna o nome do Enum
        /// </sumary>
        public static string GetAttNameDisplay(this TPFormasPgtoEnum _enum)
            => GetAtt<TPFormaPgtoAtt>(_enum).Display;

        /// <summary>
        /// MÉTODO Pego o caminho da imagem
        /// </summary>
        public static string GetEnumCaminhoImagem(this object value)
        {
            // Meant for enum values. For other objects GetMember usually returns an empty array,
            // and First then throws. A null value throws NullReferenceException.
            Type enumType = value.GetType();
            MemberInfo memInfo = enumType.GetMember(value.ToString())?.First();
            EnumsAttribute att = Attribute.GetCustomAttribute(memInfo, typeof(EnumsAttribute)) as EnumsAttribute;
            return att?.caminhoImagem;
        }

        /// <summary>
        /// MÉTODO criado para que seja retornado o valor do GLOSSARY
        /// </summary>
        public static string GetPixEnumDescription(this Enum enumerationValue)
        {
            Type type = enumerationValue.GetType();

            if (type.IsEnum == false)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            //Tries to find a Attribute id for the given enum value
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo.Length == 0)
                return enumerationValue.ToString();

            object[] enumsAttribute = memberInfo[0].GetCustomAttributes(typeof(EnumsAttribute), false);
            object[] attribute = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            object[] display = memberInfo[0].GetCustomAttributes(typeof(DisplayAttribute), false);

            // Priority when several attributes are present: EnumsAttribute, then Description, then
            // Display. The first one found wins even if its text is null.
            if (enumsAttribute.Length > 0)
            {
                string valor = ((EnumsAttribute)enumsAttribute[0]).display;

                return valor;
            }
            if (attribute.Length > 0)
            {
                string valor = ((DescriptionAttribute)attribute[0]).Description;

                return valor;
            }
            if (display.Length > 0)
            {
                string valor = ((DisplayAttribute)display[0]).Name;

                return valor;
            }
            // If we have no attribute in our enum, we just return the enum string value
            return enumerationValue.ToString();
        }

        /// <summary>
        /// Getter o caminho da imagem do TPFormaPgto no path de respurce BANCOS
        /// </summary>
        public static byte[] GetImage(this BancosEnum value) => RenderizeImage(value.GetEnumCaminhoImagem());

        /// <summary>
        /// Getter o caminho da imagem do TPFormaPgto no path de respurce BANCOS
        /// </summary>
        public static byte[] GetImage(this OperadorasEnum value) => RenderizeImage(value.GetEnumCaminhoImagem());

        /// <summary>
        /// Getter o caminho da imagem do TPFormaPgto no path de respurce BANCOS
        /// </summary>
        public static byte[] GetImage(this IntegradoraEnum value) => RenderizeImage(value.GetEnumCaminhoImagem());

        /// <summary>
        /// Método para retorno de Atributos das TPFormas de Pgto
        /// </summary>
        private static T GetAtt<T>(this Enum _enum)
        {
            // Indexing [0] throws when the value is not a defined member. When the attribute is
            // missing, default(T) is null, so the public getters above throw
            // NullReferenceException.
            object[] atts = _enum.GetType()
                                .GetMember(_enum.ToString())[0]
                                .GetCustomAttributes(typeof(T), false);

            return atts.Any() == true ? (T)atts[0] : default;
        }

        /// <summary>
        /// Construir imagem
        /// </summary>
        private static byte[] RenderizeImage(string resourceName)
        {
            // Returns null for an empty resource name, and also below for a name that is not
            // embedded in this assembly. Callers get null, never an exception.
            if(string.IsNullOrEmpty(resourceName) == true)

                return null;

            // Resource names must be the full manifest names, looked up only in this assembly.
            using (Stream stream = typeof(EnumExtensions).Assembly.GetManifestResourceStream(resourceName))
            {
                if(stream == null)

                    return null;

                stream.Position = 0;

                return stream.ToStreamForByteArray();
            }
        }
    }
}

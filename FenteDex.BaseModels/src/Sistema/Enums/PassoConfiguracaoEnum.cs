/*
 * Defines the configuration steps, numbered 0 to 5 from Nova to Finalizado, as instances of the
 * shared Enumeration base. It also exposes a SQL helper tied to this type.
 */
namespace FenteDex.BaseModels.Sistema.Enums
{
    using FenteDex.Library.BaseObjects;

    public class PassoConfiguracaoEnum : Enumeration
    {
        public PassoConfiguracaoEnum()
        {
        }

        public PassoConfiguracaoEnum(int value, string name) : base(value, name)
        {
        }

        /// <summary>
        /// Fixes the base helper's generic type argument to this class, so callers supply only the
        /// field.
        /// </summary>
        public static string ToSqlCaseWhen(string field) => ToSqlCaseWhen<PassoConfiguracaoEnum>(field);

        /// <summary>
        /// Values run consecutively from 0 to 5 in declaration order.
        /// </summary>
        public static PassoConfiguracaoEnum Nova = new PassoConfiguracaoEnum(0, "Nova");
        public static PassoConfiguracaoEnum Empresa = new PassoConfiguracaoEnum(1, "Empresa");
        public static PassoConfiguracaoEnum Parametros = new PassoConfiguracaoEnum(2, "Parametros");
        public static PassoConfiguracaoEnum Ativacao = new PassoConfiguracaoEnum(3, "Ativacao");
        public static PassoConfiguracaoEnum Usuario = new PassoConfiguracaoEnum(4, "Usuario");
        public static PassoConfiguracaoEnum Finalizado = new PassoConfiguracaoEnum(5, "Finalizado");
    }
}

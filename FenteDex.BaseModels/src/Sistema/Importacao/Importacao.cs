/*
 * Carries the connection details for an external database to import from. It also defines the
 * enums that name database kinds, entity kinds and source programs, and each enum member carries a
 * Description text for display.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.BaseModels.Sistema.Importacao
{
    public class Importacao : EntityProxyBase
    {

        public string Id { get; set; }

        public string Empresa { get; set; }

        /// <summary>
        /// Sistema holds a TipoProgramaEnum value; BeltaDex is 1.
        /// </summary>
        public int Sistema { get; set; }

        public string Servidor { get; set; }

        public string Porta { get; set; }

        public string Usuario { get; set; }

        public string Senha { get; set; }

        public string BancoDados { get; set; }

        /// <summary>
        /// The members have no explicit numbers, so FireBird is 0, Oracle 1, Postgre 2 and
        /// SqlServer 3. Reordering them changes the meaning of any stored value.
        /// </summary>
        public enum TipoBDEnum
        {
            [Description("FireBird")]
            FireBird,
            [Description("Oracle")]
            Oracle,
            [Description("Postgre")]
            Postgre,
            [Description("SQLServer")]
            SqlServer
        }

        /// <summary>
        /// Numbering starts at 1, so Cliente is 2, Fornecedor is 3, and 0 matches no member.
        /// </summary>
        public enum TipoEntidadeEnum
        {
            [Description("Funcionário")]
            Funcionario = 1,
            [Description("Cliente")]
            Cliente,
            [Description("Fornecedor")]
            Fornecedor,
        }

        public enum TipoProgramaEnum
        {
            [Description("BeltaDex")]
            BeltaDex = 1,
        }
    }
}

/*
 * Email address entity tied to an Entidade by EntidadeId, with a flag for the main address, plus
 * the base SELECT for its table.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class Email : EntityBase
    {
        #region Atributos

        public int Id { get; set; }
        public string Endereco { get; set; }
        public System.Guid EntidadeId { get; set; }
        public bool Principal { get; set; }

        #endregion

        #region Relacionamentos

        public virtual Entidade Entidade { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Returns an unfiltered SELECT that ends in a space so callers can append a WHERE on alias
        /// ce. Its columns carry no aliases, so rows come back under the table's own column names.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                           "ce.cad04_id" +
                           ", ce.cad04_endereco" +
                           ", ce.ent01_id" +
                           ", ce.cad04_principal " +
                           "FROM cad04_emails ce ";
        }
        #endregion
    }
}

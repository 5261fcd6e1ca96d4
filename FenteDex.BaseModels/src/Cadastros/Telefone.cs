/*
 * Phone-number entity for an Entidade, with its type, contact name, main and WhatsApp flags, and
 * the SQL that loads it joined to the name of its type.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class Telefone : EntityBase
    {
        /// <summary>
        /// GetSqlQuery fills this from tip03_nome, and that query does not load the Tipo
        /// navigation.
        /// </summary>
        public string TipoDescricao { get; set; }
        public virtual TPTelefone Tipo { get; set; }
        #region Atributos

        public int Id { get; set; }
        public string Contato { get; set; }
        public System.Guid EntidadeId { get; set; }
        public string Numero { get; set; }
        public bool Principal { get; set; }
        public string TipoId { get; set; }
        public bool Whatsapp { get; set; }
        #endregion

        #region Relacionamentos
        public virtual Entidade Entidade { get; set; }
        #endregion

        #region Métodos
        /// <summary>
        /// The INNER JOIN drops phones whose tip03_id has no matching type row. The query has no
        /// WHERE and ends in a space, so callers append their own filter on alias ct.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                           "ct.cad03_id Id" +
                           ", ct.cad03_contato Contato " +
                           ", ct.ent01_id EntidadeId " +
                           ", ct.cad03_numero Numero " +
                           ", ct.cad03_principal Principal " +
                           ", tt.tip03_nome TipoDescricao " +
                           ", ct.tip03_id TipoId " +
                           ", ct.cad03_whatsapp Whatsapp " +
                           "FROM cad03_telefones ct " +
                           "INNER JOIN tip03_telefones tt ON tt.tip03_id = ct.tip03_id ";
        }
        #endregion
    }
}

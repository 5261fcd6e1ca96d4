/*
 * ProgramaFidelidade holds a program's settings, access Key and Secret, service URL and owning
 * company, and builds the SQL that reads them.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class ProgramaFidelidade : EntityBase
    {
        /// <summary>
        /// GetSqlQuery fills EmpresaCodigo from the joined ee row, not from sp.
        /// </summary>
        public string EmpresaCodigo { get; set; }
        public int Id { get; set; }
        public bool CodigoValidacao { get; set; }
        public bool Desativado { get; set; }
        public Guid EmpresaId { get; set; }
        public string Estabelecimento { get; set; }
        public string Key { get; set; }
        public string Nome { get; set; }
        public int ProgramaId { get; set; }
        public string Secret { get; set; }
        public string UrlWebService { get; set; }

        public Entidade Empresa { get; set; }

        /// <summary>
        /// Builds a fixed SELECT with each column aliased to the property of the same name, so rows
        /// map by name; Key and Secret are bracket-quoted. The INNER JOIN drops any program whose
        /// ent01_empresaid matches no ent01_id, and the text ends in a space so more clauses can
        /// follow.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                "sp." + "sis16_id" + " Id" +
                ", sp." + "sis16_codigovalidacao" + " CodigoValidacao" +
                ", sp." + "sis16_desativado" + " Desativado" +
                ", ee." + "ent01_codigo" + " EmpresaCodigo" +
                ", sp." + "ent01_empresaid" + " EmpresaId" +
                ", sp." + "sis16_estabelecimento" + " Estabelecimento" +
                ", sp." + "sis16_key" + " [Key]" +
                ", sp." + "sis16_nome" + " Nome" +
                ", sp." + "sis16_programaid" + " ProgramaId" +
                ", sp." + "sis16_secret" + " [Secret]" +
                ", sp." + "sis16_urlwebservice" + " UrlWebService" +
                " FROM " + "dbo." + "sis16_programasfidadelidade" + " sp " +
                "INNER JOIN dbo." + "ent01_entidades" + " ee " + "ON " + "ee." + "ent01_id" + " = sp." + "ent01_empresaid" + " ";
        }
    }
}

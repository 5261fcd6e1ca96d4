/*
 * Tracks seals applied to fuel pumps and the replacement of one seal by another. When a save
 * carries the id of a seal being replaced, SetLacreSubstituido stamps that older record with a
 * replacement date and the new seal number. Delete first clears that stamp from any record the
 * deleted seal had replaced, then removes it. GetLacresParaSubstituicao offers the
 * not-yet-replaced seals of a pump, and their Id is the value that later arrives in
 * NumeroDoLacreSubstituto.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Dynamic;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Combos;
using FenteDex.BaseModels.Combustiveis.Lists;

namespace FenteDex.Repository.Combustiveis
{
    public class LacresBombasUtilizadosRepository : RepositoryBase<LacreBombaUtilizado>
    {
        public LacresBombasUtilizadosRepository() : base(null)
        {
        }

        public override object AddOrUpdate(LacreBombaUtilizado entity)
        {
            // Only new records get the current user. Edits keep the stored UsuarioId.
            if (entity.Id == 0) entity.UsuarioId = this.UserId.Value;

            // Null, empty and whitespace-only values all skip the substitution step.
            if (!(string.IsNullOrEmpty(entity.NumeroDoLacreSubstituto) || (string.IsNullOrWhiteSpace(entity.NumeroDoLacreSubstituto))))
            {
                // Here NumeroDoLacreSubstituto holds the cmb11_id of the seal being replaced, as
                // offered by GetLacresParaSubstituicao, not a seal number.
                SetLacreSubstituido(entity);
                // The date and number live on the replaced record. The record being saved is
                // stored with both fields empty.
                entity.DataSubstituicaoDoLacre = null;
                entity.NumeroDoLacreSubstituto = null;
            }

            return base.AddOrUpdate(entity);
        }

        public override bool Delete(string id)
        {
            // The subquery reads the deleted record's applied seal number and pump. It then clears
            // the substitution date and number on every record of the same pump that names that
            // seal as its substitute. This has to run before base.Delete, because afterwards the
            // subquery would find no row.
            string sql = "UPDATE [cmb11_lacresutilizados] SET cmb11_datasubstituicaodolacre = NULL,cmb11_numerodolacresubstituto = NULL "
                       + "FROM (SELECT a.cmb11_numerodolacreaplicado IdLacre,a.cmb01_id IdBomba FROM [cmb11_lacresutilizados] a WHERE (a.cmb11_id = @id))"
                       + " lista WHERE (cmb11_numerodolacresubstituto = lista.IdLacre) AND (cmb01_id = lista.IdBomba)";

            this.ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { id }));
            return base.Delete(id);
        }

        /// <summary>
        /// Only keyValues[0] is used, and it must parse as an int. The empresaid argument is
        /// ignored.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            var id = int.Parse(keyValues[0].ToString());
            // The INNER JOIN on users drops records without a matching user. The LEFT JOIN keeps
            // records that have no employee, leaving FuncionarioCodigo and FuncionarioNome null.
            string sql = "SELECT cl.cmb11_id Id ," +
                                "cl.cmb01_id BombaId ," +
                                "cl.cmb11_dataaplicacaodolacre DataAplicacaoDoLacre ," +
                                "cl.cmb11_datasubstituicaodolacre DataSubstituicaoDoLacre ," +
                                "cl.cmb11_numerodolacreaplicado NumeroDoLacreAplicado ," +
                                "cl.cmb11_numerodolacresubstituto NumeroDoLacreSubstituto ," +
                                "cl.seg02_id UsuarioId ," +
                                "cl.ent01_id FuncionarioId ," +
                                "en.ent01_codigo FuncionarioCodigo ," +
                                "en.ent01_nome FuncionarioNome ," +
                                 "UPPER(su.seg02_login) Usuario " +
                         "FROM cmb11_lacresutilizados cl " +
                         "INNER JOIN seg02_usuarios su ON su.seg02_id = cl.seg02_id " +
                         "LEFT JOIN ent01_entidades en ON en.ent01_id = cl.ent01_id " +
                         "WHERE " + string.Format("cl.cmb11_id = {0};", id);
            // Returns the first row, or null when no seal has that id.
            return this.QueryFirstOrDefault<object>(sql, null);
        }

        private void SetLacreSubstituido(LacreBombaUtilizado entity)
        {
            //Verifica se a data da troca do Lacre já foi preenchida, se não foi preenche com a data corrente
            if (!entity.DataSubstituicaoDoLacre.HasValue)
            {
                // DateTime.Now is taken only when the caller supplied no date.
                entity.DataSubstituicaoDoLacre = DateTime.Now;
            }

            // The date is written into the SQL text with minute precision, so any seconds are
            // dropped. The joined pump table makes the update touch only a replaced record that
            // belongs to an existing pump.
            string sql = "UPDATE [cmb11_lacresutilizados] SET " +
                       string.Format("cmb11_datasubstituicaodolacre = '{0:yyyy/MM/dd HH:mm}',", entity.DataSubstituicaoDoLacre) +
                        "cmb11_numerodolacresubstituto = @numeroAplicado " +
                        "FROM (SELECT b.cmb11_id Id FROM [cmb01_bombas] a INNER JOIN [cmb11_lacresutilizados] b ON a.cmb01_id = b.cmb01_id WHERE (b.cmb11_id = @lacreSubstituidoId)) lista " +
                        "WHERE (cmb11_id = lista.Id)";
            // A null new seal number is stored as an empty string on the replaced record.
            var parametros = new DynamicParameters(new { numeroAplicado = entity.NumeroDoLacreAplicado ?? string.Empty, lacreSubstituidoId = entity.NumeroDoLacreSubstituto });
            this.ExecuteSqlCommand(sql, CommandType.Text, parametros);

            //Recuperar o número do lacre que está aplicado, ao Id do lacre substituído
            sql = "SELECT b.cmb11_numerodolacreaplicado NumeroLacre FROM " +
                     " [cmb11_lacresutilizados] b WHERE b.cmb11_id = @lacreSubstituidoId ";

            // The id held in NumeroDoLacreSubstituto is swapped for the replaced record's applied
            // seal number, or null if no record has that id.
            entity.NumeroDoLacreSubstituto = this.QueryFirstOrDefault<string>(sql, new { lacreSubstituidoId = entity.NumeroDoLacreSubstituto });
        }

        /// <summary>
        /// Lists seals on the given pump, limited to pumps of the empresa, that have no replacement
        /// date. A null empresaid is sent as an empty string.
        /// </summary>
        public IEnumerable<LacreParaSubstituicaoCombo> GetLacresParaSubstituicao(string empresaid, string bombaId)
        {
            string sql = "SELECT b.cmb11_id Id,b.cmb11_numerodolacreaplicado NumeroLacre FROM [cmb01_bombas] a INNER JOIN [cmb11_lacresutilizados] b " +
                        "ON a.cmb01_id = b.cmb01_id " +
                        "WHERE (b.cmb01_id = @bombaId) AND (a.ent01_empresaid = @empresaid) " +
                        "AND (b.cmb11_datasubstituicaodolacre IS NULL)" +
                        "ORDER BY NumeroLacre ASC";

            return this.Query<LacreParaSubstituicaoCombo>(sql, new { bombaId, empresaid = empresaid ?? string.Empty });
        }

        /// <summary>
        /// Lists every seal on the empresa's pumps. BombaId carries the pump number, not its id. A
        /// replaced seal shows its number with " (SUBSTITUÍDO)" appended, so 12345 appears as
        /// "12345 (SUBSTITUÍDO)". Single quotes in empresaId are doubled.
        /// </summary>
        public Library.BaseObjects.ODataSource<LacreBombaUtilizadoList> ODataList(string empresaId, System.Web.Http.OData.Query.ODataQueryOptions<LacreBombaUtilizadoList> options, int auxiliar = 0)
        {
            string sql = "SELECT cl.cmb11_id AS Id ," +
                       " cl.cmb11_dataaplicacaodolacre AS DataAplicacao ," +
                       " bb.cmb01_numero AS BombaId ," +
                       " IIF(cl.cmb11_datasubstituicaodolacre IS NULL,cl.cmb11_numerodolacreaplicado, CONCAT(cl.cmb11_numerodolacreaplicado, ' (SUBSTITUÍDO)')) AS NumeroAplicado ," +
                       " cl.cmb11_numerodolacresubstituto AS NumeroSubstituto ," +
                       " cl.cmb11_datasubstituicaodolacre AS DataSubstituicao  FROM " +
                       " cmb01_bombas bb INNER JOIN cmb11_lacresutilizados cl ON bb.cmb01_id = cl.cmb01_id WHERE " +
                       " bb.ent01_empresaid = '" + empresaId?.Replace("'", "''") + "' ";

            return ToODataSource<LacreBombaUtilizadoList>(sql, options);
        }
    }
}

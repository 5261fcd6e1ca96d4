/*
 * Saves, loads and lists technical interventions on fuel nozzles. Before saving, AddOrUpdate sets
 * the user for new records or records with no user, and runs RemoveSpecialChars on the company
 * CNPJ and the technician CPF. Search returns one intervention as an anonymous object. ODataList
 * lists the interventions whose pump belongs to a given empresa, reapplying dbo.FN_MaskCpfCnpj to
 * both documents on the way out.
 */
using System;
using System.Data;
using System.Linq;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Lists;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Combustiveis
{
    public class IntervencoesTecnicasRepository : RepositoryBase<IntervencaoTecnica>
    {
        public IntervencoesTecnicasRepository() : base(null)
        {
        }

        public override object AddOrUpdate(IntervencaoTecnica entity)
        {
            // New records (Id 0) and records with an empty UsuarioId take the current user. Edited
            // records with a user keep the one they have.
            if (entity.Id == 0 || entity.UsuarioId == Guid.Empty) entity.UsuarioId = UserId.Value;
            entity.CNPJEmpresa = entity.CNPJEmpresa.RemoveSpecialChars();
            entity.CPFTecnico = entity.CPFTecnico.RemoveSpecialChars();
            return base.AddOrUpdate(entity);
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is used, and it must parse as an int, or int.Parse throws
            // FormatException. The empresaid argument is ignored.
            var intervencaoId = int.Parse(keyValues[0].ToString());
            // ToList runs the query before Select, so the anonymous projection is built in memory.
            // FirstOrDefault returns null when no intervention has that id.
            return ModelContext.IntervencoesTecnicas.Where(e => e.Id == intervencaoId).ToList().Select(e => { return new { Id = e.Id, BicoId = e.BicoId, CNPJEmpresa = e.CNPJEmpresa, CPFTecnico = e.CPFTecnico, Data = e.Data, EncerranteFinal = e.EncerranteFinal, EncerranteInicial = e.EncerranteInicial, Justificativa = e.Justificativa, MedidasAdotadas = e.MedidasAdotadas, Motivo = e.Motivo, NomeTecnico = e.NomeTecnico, NumeroIntervencao = e.NumeroIntervencao, UsuarioId = e.UsuarioId, VolumeAferido = e.VolumeAferido }; }).FirstOrDefault();
        }

        /// <summary>
        /// The inner joins keep only interventions with a matching user, nozzle and pump. The
        /// empresa filter is on the pump, single quotes in empresaId are doubled, and the newest
        /// interventions come first.
        /// </summary>
        public Library.BaseObjects.ODataSource<IntervencaoTecnicaList> ODataList(string empresaId, System.Web.Http.OData.Query.ODataQueryOptions<IntervencaoTecnicaList> options)
        {
            string sql = "SELECT  a.cmb10_id AS Id ,a.cmb10_data AS Data ,a.cmb10_numerointervencao AS NumeroIntervencao ,c.cmb02_numero AS NumeroBico ,dbo.FN_MaskCpfCnpj(a.cmb10_cnpjempresa) AS CNPJEmpresa ,dbo.FN_MaskCpfCnpj(a.cmb10_cpftecnico) AS CPFTecnico ,a.cmb10_encerranteinicial AS EncerranteInicial ,a.cmb10_encerrantefinal AS EncerranteFinal ,a.cmb10_volumeaferido AS VolumeAferido ,b.seg02_login AS Usuario "
            + " FROM  [cmb10_intervencoestecnicas] a "
            + " INNER JOIN [seg02_usuarios] b ON a.seg02_id = b.seg02_id "
            + " INNER JOIN [cmb02_bicos] c ON a.cmb02_id = c.cmb02_id "
            + " INNER JOIN [cmb01_bombas] d ON c.cmb01_id = d.cmb01_id "
            + " WHERE  (d.ent01_empresaid = '" + empresaId?.Replace("'", "''") + "') ORDER BY  a.cmb10_data DESC";
            return ToODataSource<IntervencaoTecnicaList>(sql, options);
        }
    }
}

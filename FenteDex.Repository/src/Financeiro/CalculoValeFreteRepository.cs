/*
 * Stores and reads freight-voucher calculations and their movements. New calculations get their
 * timestamps and user set before the base save. Search loads one calculation with its movements
 * and the code and name of each movement's entity through the model context. The two list methods
 * run raw SQL filtered by company: one lists calculations for OData paging, the other lists the
 * movements of one calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.Library.BaseObjects;
using System.Web.Http.OData.Query;

namespace FenteDex.Repository.Financeiro
{
    public class CalculoValeFreteRepository : RepositoryBase<CalculoValeFrete>
    {
        public CalculoValeFreteRepository() : base(null)
        {
        }

        /// <summary>
        /// Only a new entity (Id 0) is stamped, so an update keeps its original times and user. For
        /// example, an entity created at 10:00 is valid until 12:00. The user falls back to RootId
        /// when UserId is null.
        /// </summary>
        public override object AddOrUpdate(CalculoValeFrete entity)
        {
            if (entity.Id == 0)
            {
                entity.DataHoraOperacao = DateTime.Now;
                entity.DataHoraValidacao = DateTime.Now.AddHours(2);
                entity.UsuarioId = UserId ?? RootId;
            }

            return base.AddOrUpdate(entity);
        }


        /// <summary>
        /// keyValues must hold at least one non-null element, whose text is read as the calculation
        /// id. Text that does not parse leaves the id at 0. The method returns null when no
        /// calculation has that id.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            var calculoId = 0;
            int.TryParse(keyValues[0].ToString(), out calculoId);

            return ModelContext.CalculosValesFretes.Where(x => x.Id == calculoId).Select(x => new
            {
                x.Id,
                x.DataHoraOperacao,
                x.DataHoraValidacao,
                x.EmpresaId,
                x.MensagemParaOperador,
                x.UsuarioId,
                calculosMovimentos = x.CalculosValesFretesMovimentos.Select(y => new
                {
                    y.Id,
                    y.Adiantamento,
                    y.CalculoValeFreteId,
                    y.EntidadeId,
                    EntidadeCodigo = y.Entidade.Codigo,
                    EntidadeNome = y.Entidade.Nome,
                    y.NumeroDocumento,
                    y.Pedagio,
                    y.PesoChegada,
                    y.PesoSaida,
                    y.Preco,
                    y.Quebra,
                    y.Tipo,
                    y.ToleranciaParcial,
                    y.ToleranciaParcialTaxa,
                    y.TotalLiquido,
                    y.ValorFrete,
                    y.SaldoFrete,
                    y.Seguro
                })
            }).FirstOrDefault();
        }

        /// <summary>
        /// The inner join on movements returns one row per movement. A calculation with three
        /// movements is listed three times, each row showing that movement's net total.
        /// Calculations with no movements, or without a matching user row, are left out. FORMAT
        /// turns the dates into text, so the rows are sorted on the raw operation column to keep
        /// them in time order.
        /// </summary>
        public ODataSource<PreCalculoValeFreteList> GetPreCalculosValesFreteSearch(ODataQueryOptions<PreCalculoValeFreteList> options, Guid empresaId)
        {
            var query =
                "SELECT " +
                    "cvf.fin13_id AS Id," +
                    "FORMAT (cvf.FIN13_DataHoraOperacao, 'dd/MM/yyyy, HH:mm ') AS DataHoraOperacao ," +
                    "FORMAT (cvf.FIN13_DataHoraValidacao, 'dd/MM/yyyy, HH:mm ') AS DataHoraValidacao ," +
                    "cvf.FIN13_MensagemParaOperador AS Identificacao ," +
                    "cvf.ent01_empresaid AS EmpresaId ," +
                    "sg.seg02_login AS Usuario ," +
                    "cvfm.fin21_TotalLiquido AS Total " +
                    "FROM FIN13_CalculosValesFretes cvf " +
                        "INNER JOIN fin21_calculosvalesfretesMovimentos cvfm ON cvfm.fin13_calculovalefreteid = cvf.fin13_id " +
                        "INNER JOIN seg02_usuarios sg ON sg.seg02_id = cvf.seg02_usuarioid " +
                "WHERE " +
                    $"cvf.ent01_empresaid = '{empresaId}' " +
                "ORDER BY cvf.FIN13_DataHoraOperacao ";

            return ToODataSource<PreCalculoValeFreteList>(query, options);
        }

        /// <summary>
        /// Filtering on both company and id returns nothing when the calculation belongs to another
        /// company. A type code outside the four CASE branches gives a null TipoNome. The inner
        /// join on entities drops any movement whose client row is missing.
        /// </summary>
        public List<CalculoValeFreteMovimento> GetPreCalculosValesFreteSearchById(Guid empresaId, int calculoId)
        {
            var query =
                "SELECT " +
                    "cvfm.fin21_id AS Id ," +
                    "cvfm.ent01_clienteid AS ClienteId ," +                    
                    "dbo.FN_MaskCpfCnpj(cli.ent01_codigo) AS ClienteCodigo ," +
                    "cvfm.fin21_TipoValeFrete AS Tipo ," +
                    "CASE " +
                    "  WHEN cvfm.fin21_TipoValeFrete = 'AD' THEN 'Adiantamento' " +
                    "  WHEN cvfm.fin21_TipoValeFrete = 'CF' THEN 'Carta Frete' " +
                    "  WHEN cvfm.fin21_TipoValeFrete = 'CL' THEN 'Classificação' " +
                    "  WHEN cvfm.fin21_TipoValeFrete = 'ES' THEN 'Estadia' " +
                    " END AS TipoNome ," +
                    "cvfm.fin21_NumeroDocumento AS NumeroDocumento ," +
                    "cvfm.fin21_TotalLiquido AS TotalLiquido " +
                    "FROM FIN13_CalculosValesFretes cvf " +
                        "INNER JOIN fin21_calculosvalesfretesMovimentos cvfm ON cvfm.fin13_calculovalefreteid = cvf.fin13_id " +
                        "INNER JOIN ent01_entidades cli ON cli.ent01_id = cvfm.ent01_clienteid " +
                "WHERE " +
                    $"cvf.ent01_empresaid = '{empresaId}' AND " +
                    $"cvf.fin13_id = {calculoId} " +
                "ORDER BY cvf.FIN13_DataHoraOperacao ";

            return Query<CalculoValeFreteMovimento>(query, null).ToList();
        }
    }
}

/*
 * Keeps the chart of accounts (table fin01_planodecontas), using the entity context for saves and
 * lookups by id, and raw SQL through the base Query and ExecuteSqlCommand helpers for everything
 * else. Ids are dotted strings of group, account and subgroup, such as "42.003.0001". Ids ending
 * in "0000" are left out of the combo and report lists. GetPlanoContasDisponivel reads the highest
 * id in a group to build the next free one. Delete refuses ids still referenced in
 * sis15_planosdecontas, and TransferenciaEntrePC repoints references from one entry to another
 * before optionally deleting the source.
 */
namespace FenteDex.Repository.Financeiro
{
    using Dapper;

    using Microsoft.CSharp.RuntimeBinder;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.Http.OData.Query;

    using FenteDex.BaseModels.Financeiro;
    using FenteDex.BaseModels.Financeiro.Combos;
    using FenteDex.BaseModels.Financeiro.Lists;
    using FenteDex.BaseModels.Financeiro.Proxy;
    using FenteDex.EFModel;
    using FenteDex.Library.BaseObjects;

    public class PlanoDeContasRepository : RepositoryBase<PlanoDeConta>
    {
        public PlanoDeContasRepository() : base()
        {
        }

        /// <summary>
        /// Passes the given context, null by default, to the base constructor.
        /// </summary>
        public PlanoDeContasRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        public override object AddOrUpdate(PlanoDeConta entity)
        {
            base.AddOrUpdate(entity);
            // Returns the same instance passed in, after the base has saved it.
            return entity;
        }

        public override bool Delete(string id)
        {
            // A matching row maps to true. With no row, FirstOrDefault yields false and the delete
            // goes ahead.
            var existeListas = Query<bool>("SELECT 1 FROM sis15_planosdecontas WHERE fin01_id = @id", new { id }).FirstOrDefault();
            if (existeListas)
                throw new Exception("Não é possível excluir, existem cadastros vinculados ao Plano de Contas!");
            return base.Delete(id);
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is read. It must be a string id, or the cast throws.
            var contaId = (string)keyValues[0];

            var conta = from c in ModelContext.PlanosDeContasFinanceiro
                        where c.Id == contaId
                        select new
                        {
                            // Descricao is returned twice: as itself and as PlanoDeContaDescricao.
                            c.Id,
                            c.Descricao,
                            c.Desativado,
                            PlanoDeContaDescricao = c.Descricao,
                            c.SemPartida,
                            c.Sistema,
                            c.Supervisor

                        };
            // Null when no entry has this id.
            return conta.FirstOrDefault();
        }

        /// <summary>
        /// Busca plano de contas para o Combo exibindo: "42.003.0001 - DESPESAS COM BRINDES - SUBGRUPO 3 -"
        /// </summary>
        /// <param name="grupoPlanoContas">Id do Grupo pai para filtrar o plano de contas. Exemplo: "42" ou null para todos</param>
        /// <returns></returns>
        public List<ComboPlanoContas> GetComboPlanoContas(string grupoPlanoContas)
        {
            // Deactivated entries and ids ending in ".0000" are excluded. Each entry is shown as
            // "id - DESCRIPTION IN UPPER CASE".
            var sql = @" SELECT pc.fin01_id AS Id,
                                CONCAT(pc.fin01_id, ' - ', UPPER(pc.fin01_descricao)) AS Descricao
                                FROM fin01_planodecontas pc
                                WHERE pc.fin01_desativado = 0 AND pc.fin01_id NOT LIKE '%.0000' ";
            if (!string.IsNullOrEmpty(grupoPlanoContas))
                sql += " AND pc.fin01_id LIKE @grupoPlanoContas + '.%' ";

            return Query<ComboPlanoContas>(sql, new { grupoPlanoContas }).ToList();
        }

        /// <summary>
        /// Valida se uma descrição de um plano de contas ainda está disponível ou já está em uso
        /// </summary>
        /// <param name="planoContas"></param>
        /// <param name="descricao"></param>
        /// <returns></returns>
        public bool GetDescricaoValida(string planoContas, string descricao)
        {
            // Both arguments are required. A null or empty value throws rather than returning
            // false.
            if (string.IsNullOrEmpty(planoContas) || string.IsNullOrEmpty(descricao)
                )
                throw new Exception("Parâmetros não informados!");

            // partes do planocontas - Esperado: "34.023"
            var parte1 = planoContas.Split('.');
            // A value with no dot, such as "34", returns false without querying.
            if (parte1 == null || parte1.Length < 2)
                return false;

            var sql = "SELECT * FROM dbo.fin01_planodecontas pc " +
                     " WHERE pc.fin01_id LIKE @prefixo " +
                     " AND pc.fin01_descricao = @descricao";

            // Pads the middle part to three digits: "34.23" becomes the pattern "34.023.%".
            var prefixo = parte1[0] + "." + parte1[1].PadLeft(3, '0') + ".%";
            // True when a row with exactly this description exists under the prefix, i.e. the
            // description is already taken there.
            return Query(sql, new { prefixo, descricao }).FirstOrDefault() != null;
        }

        /// <summary>
        /// Gera automáticamente o id de planocontas no Plano de Contas
        /// </summary>
        public string GetPlanoContasDisponivel(string grupoPlanoContas)
        {
            if (string.IsNullOrEmpty(grupoPlanoContas))
                throw new Exception("Plano de contas inválido!"); // Ex: "34"
            // Groups longer than three characters are rejected, e.g. "1234".
            if (grupoPlanoContas.Length > 3)
                throw new Exception("Plano de contas inválido (" + grupoPlanoContas + ")!");  // Ex: "34"

            // Takes the highest id in the group by descending string order, e.g. "34.023.0007",
            // and splits it on "." into one row per part.
            var sqlPlanoContasUltimo = "SELECT " +
                                        "   Value " +
                                        "FROM " +
                                        "   string_split( (" +
                                                            "SELECT  " +
                                                                "   TOP (1) pc.fin01_id  " +
                                                             "FROM  dbo.fin01_planodecontas pc " +
                                                            "WHERE  pc.fin01_id LIKE @grupoPlanoContas + '.%' " +
                                                            "ORDER BY " +
                                                            "   pc.fin01_id DESC) ,'.')  ";

            // The code below indexes parts 0 to 2. An existing three-part id must therefore be
            // present in the group.
            var partesId = Query<string>(sqlPlanoContasUltimo, new { grupoPlanoContas }).ToList();

            // "34.023.0007" gives 7 + 1 = 8. Int16 holds up to 32767, so the four-digit subgroup
            // fits.
            int subGrupo = Convert.ToInt16(partesId[2]) + 1;
            // When the subgroup passes 9999, the account is incremented and the subgroup restarts.
            // "34.023.9999" becomes "034.024.0001"; note that the group is padded to three digits
            // here.
            if (subGrupo > 9999)
            {
                int contaPlano = Convert.ToInt16(partesId[1]) + 1;
                // Account numbers are three digits. Going past 999 has no further rollover and
                // throws.
                if (contaPlano > 999)
                {
                    throw new Exception("Subgrupo do plano de contas ultrassou o limite!");
                }

                return partesId[0].PadLeft(3, '0') + "." + contaPlano.ToString().PadLeft(3, '0') + "." + "0001";
            }
            // "34.023.0007" yields "34.023.0008". The group is used exactly as passed in, without
            // padding.
            return grupoPlanoContas + "." + partesId[1].PadLeft(3, '0') + "." + subGrupo.ToString().PadLeft(4, '0');
        }

        /// <summary>
        /// Retorna a lista de Plano de contas para uso em relatórios
        /// </summary>
        /// <param name="options">Campos para retornar</param>
        /// <param name="filtrarPlanoContaId">Se informando exibe só os planos de contas deste grupo</param>
        /// <returns></returns>
        public ODataSource<PlanoDeContaList> GetPlanoContasSearch(ODataQueryOptions<PlanoDeContaList> options, string filtrarPlanoContaId = "")
        {
            // Same exclusions as the combo: ids whose last four characters are "0000", and
            // deactivated entries.
            var sql = @" SELECT
                         pc.fin01_id AS Id,
                         UPPER(pc.fin01_descricao) AS Descricao
                         FROM fin01_planodecontas pc
                         WHERE (RIGHT(pc.fin01_id, 4) <> '0000')
                         AND pc.fin01_desativado = 0 ";

            if (!string.IsNullOrEmpty(filtrarPlanoContaId))
                sql += " AND pc.fin01_id LIKE '" + filtrarPlanoContaId.Replace("'", "''") + ".%' ";

            sql += "ORDER BY pc.fin01_id ";
            // The base applies the OData options to this SQL.
            return base.ToODataSource<PlanoDeContaList>(sql, options);
        }

        public ODataSource<PlanoDeContaList> ODataList(ODataQueryOptions<PlanoDeContaList> options)
        {
            // Lists every row of the view with no filter of its own; all filtering comes from the
            // OData options.
            var sql = "SELECT Id , Desativado , Descricao, Sistema, Supervisor, SemPartida FROM View_List_PlanoDeContas";
            return base.ToODataSource<PlanoDeContaList>(sql, options);
        }

        /// <summary>
        /// Auxiliar de Plano de Contas para o lookup
        /// </summary>
        public PlanoDeConta PlanoContasPorConta(string value)
        {
            // Maps only id, description and deactivated flag. Null when the id does not exist.
            var sql = @" SELECT
                   pc.fin01_id ID
                  ,pc.fin01_descricao Descricao
                  ,pc.fin01_desativado Desativado
              FROM
                  dbo.fin01_planodecontas AS pc   
	                WHERE pc.fin01_id = @value 
	                	ORDER BY pc.fin01_id ";

            return Query<PlanoDeConta>(sql, new { value }).FirstOrDefault();
        }

        /// <summary>
        /// Faz uma transferência entre itens de plano de contas caso exite alguma vulculação nos cadastros listados
        /// [PRD11_Brindes] , [ENT03_ParametrosFiscais]
        /// </summary>
        /// <param name="dados"></param>
        public void TransferenciaEntrePC(PlanoDeContaTransferencia dados)
        {
            // A null argument does nothing.
            if (dados != null)
            {
                // Both updates and the optional delete are followed by a single Commit on this
                // transaction.
                var transaction = ModelContext.Database.BeginTransaction();

                // One parameter set serves all three statements: @destino is the target id,
                // @origem the source id.
                var parametros = new DynamicParameters(new { destino = dados.PlanoContasDestinoId, origem = dados.PlanoContasOrigemId });

                // Repoints tax parameters from the source entry to the target.
                ExecuteSqlCommand("UPDATE [ent03_parametrosfiscais] SET FIN01_PlanoContasId = @destino " +
                                  "WHERE (FIN01_PlanoContasId = @origem)", CommandType.Text, parametros);

                // Repoints gift records from the source entry to the target.
                ExecuteSqlCommand("UPDATE [prd11_brindes] SET fin01_planocontaid = @destino " +
                                  "WHERE (fin01_planocontaid = @origem)", CommandType.Text, parametros);

                if (dados.ExcluirOrigem)
                {
                    // Runs after both updates, so the source row is deleted only once its
                    // references in these two tables have been moved.
                    ExecuteSqlCommand("DELETE FROM [fin01_planodecontas] " +
                                      "WHERE (fin01_id = @origem)", CommandType.Text, parametros);
                }

                transaction.Commit();
            }
        }
    }
}

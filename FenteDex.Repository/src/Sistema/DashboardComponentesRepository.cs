/*
 * Manages dashboard components and where each one is placed for a given company and user.
 * Component reads use raw SQL through the inherited Query helper and return each id in upper case.
 * Search is the exception: it reads through the entity context into an anonymous projection.
 * SetComponentesParametrizados replaces a user's placement rows for one company, or for its child
 * companies, and saves everything in one SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Linq.Dynamic.Core;

using FenteDex.BaseModels.Sistema;
using FenteDex.Library.Extensions;
using System.Data.Common;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema.Proxy;

namespace FenteDex.Repository.Sistema
{
    public class DashboardComponentesRepository : RepositoryBase<DashboardComponente>
    {
        public override object AddOrUpdate(DashboardComponente entity)
        {
            return base.AddOrUpdate(entity);
        }

        /// <summary>
        /// Reads the component id from keyValues[0] and ignores empresaid. The first key must exist
        /// and be non-null, because ToString runs before the empty check. Returns null when no
        /// component matches.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            string componenteId = keyValues[0].ToString();
            if (string.IsNullOrEmpty(componenteId))
            {
                throw new Exception("Id inválido!");
            }

            return ModelContext.DashboardComponentes.Where(x => x.Id == componenteId)
                .Select(x => new
                {
                    x.Id,
                    x.Descricao,
                    x.Imagem,
                    x.Nome,
                    x.TamanhoColuna,
                    x.TamanhoLinha
                }).FirstOrDefault();
        }

        /// <summary>
        /// Returns the single matching row, or null. Only the Id column is upper-cased.
        /// </summary>
        public DashboardComponentesParametrizados GetComponenteDetalhesPorId(string componenteId)
        {
            var sql = "SELECT UPPER(dc.sis12_id) AS Id ,dc.sis12_descricao AS Descricao ,dc.sis12_imagem AS Imagem ,dc.sis12_nome AS Nome ,dc.sis12_tamanhocoluna AS TamanhoColuna ,dc.sis12_tamanholinha AS TamanhoLinha FROM sis12_dashboardcomponentes dc WHERE dc.sis12_id = @componenteId ";
            return Query<DashboardComponentesParametrizados>(sql, new { componenteId }).FirstOrDefault();
        }

        /// <summary>
        /// Builds the list of components to choose from. The LEFT JOIN to the placement table adds
        /// no selected columns, so it does not remove any component.
        /// </summary>
        public IEnumerable<DashboardComponentesParametrizados> GetComponentesDualList(
            string empresaid, string usuarioId, string searchvalue = "", string exceptIds = "", bool searchValueOnlyIds = false)
        {
            var sql = "SELECT UPPER(dc.sis12_id) AS Id ,UPPER(dc.sis12_nome) AS Nome ,UPPER(dc.sis12_descricao) AS Descricao FROM sis12_dashboardcomponentes dc LEFT JOIN rel07_sis12xent01xseg02 rl ON rl.sis12_id = dc.sis12_id AND rl.ent01_id = @empresaid AND rl.seg02_id = @usuarioId ";
            List<string> inquerySelect = new List<string>();
            List<string> inquerySearchValue = new List<string>();
            // exceptIds is a comma-separated list of ids to exclude. For example, "a,b" becomes a
            // two-item list bound to NOT IN.
            if (!string.IsNullOrEmpty(exceptIds))
            {
                inquerySelect = exceptIds.Split(',').ToList();
                sql += "WHERE dc.sis12_id NOT IN @inquerySelect ";
            }
            // searchvalue does two jobs here. The whole string is matched as a name substring, and
            // its comma-split parts are matched as ids. For "x,y", a row matches if its name
            // contains "x,y" or its id is x or y.
            if (!string.IsNullOrEmpty(searchvalue) & !searchValueOnlyIds)
            {
                inquerySearchValue = searchvalue.Split(',').ToList();

                // The base SQL contains no WHERE, so finding one means the exclusion filter was
                // already added and this condition must be joined with AND.
                if (!sql.Contains("WHERE"))
                {
                    sql += "WHERE ";
                }
                else
                {
                    sql += "AND ";
                }
                sql += " (dc.sis12_nome LIKE '%' + @searchvalue + '%'  OR dc.sis12_id IN @inquerySearchValue)";
            }
            else if (!string.IsNullOrEmpty(searchvalue) & searchValueOnlyIds)
            {
                inquerySearchValue = searchvalue.Split(',').ToList();

                if (!sql.Contains("WHERE"))
                {
                    sql += "WHERE ";
                }
                else
                {
                    sql += "AND ";
                }
                sql += " dc.sis12_id IN @inquerySearchValue";
            }

            // All parameters are always passed, including the empty lists when their filters were
            // not added.
            return Query<DashboardComponentesParametrizados>(sql, new { empresaid, usuarioId, searchvalue, inquerySelect, inquerySearchValue }).ToList();
        }

        /// <summary>
        /// The INNER JOIN keeps only components that have a placement row for this company and
        /// user. A non-empty componenteId narrows the result to that one component.
        /// </summary>
        public IEnumerable<DashboardComponentesParametrizados> GetListaComponentesParametrizados(string empresaId, string usuarioId, string componenteId = "")
        {
            var sql = "SELECT UPPER(dc.sis12_id) AS Id ,rl.rel07_coluna AS Coluna ,rl.ent01_id AS EmpresaId ,rl.seg02_id AS UsuarioId ,dc.sis12_descricao AS Descricao ,dc.sis12_imagem AS Imagem ,rl.rel07_linha AS Linha ,dc.sis12_nome AS Nome ,dc.sis12_tamanhocoluna AS TamanhoColuna ,dc.sis12_tamanholinha AS TamanhoLinha FROM sis12_dashboardcomponentes dc INNER JOIN rel07_sis12xent01xseg02 rl ON rl.sis12_id = dc.sis12_id WHERE rl.ent01_id = @empresaId AND rl.seg02_id = @usuarioId ";
            if (!string.IsNullOrEmpty(componenteId))
            {
                sql += " AND dc.sis12_id = @componenteId ";
            }

            return Query<DashboardComponentesParametrizados>(sql, new { empresaId, usuarioId, componenteId }).ToList();
        }

        public bool SetComponentesParametrizados(string entidadeId, string usuarioId, List<DashboardComponentesParametrizados> componentes)
        {
            Guid idEntidade = entidadeId.ToGuid();
            Guid idUsuario = usuarioId.ToGuid();

            // By default, only the given entity receives the placements.
            List<Guid> empresasLista = new List<Guid> { idEntidade };

            var entidade = ModelContext.REL01_ENT01XTIP01.FirstOrDefault(e => e.EntidadeId == idEntidade && !e.Desativado);

            // When the entity's active relation has type HLD, the target list becomes its active
            // children of type EMP, and the entity itself is dropped. If there are no such
            // children, nothing is removed or added.
            if (entidade != null && entidade.TipoId == "HLD")
            {
                var empresas = ModelContext.REL01_ENT01XTIP01.Where(e => e.EntidadeParentId == entidade.EntidadeId && e.TipoId == "EMP" && !e.Desativado).Select(a => a.EntidadeId).ToList();
                empresasLista = empresas.ToList();
            }

            // Each target company loses all of this user's existing rows. It then gets one new row
            // per component, with the same Coluna and Linha.
            foreach (var emp in empresasLista)
            {
                ModelContext.REL07_SIS12xENT01xSEG02.RemoveRange(ModelContext.REL07_SIS12xENT01xSEG02.Where(r => r.EmpresaId == emp && r.UsuarioId == idUsuario));

                ModelContext.REL07_SIS12xENT01xSEG02.AddRange(componentes.Select(a => new REL07_SIS12xENT01xSEG02
                {
                    Coluna = a.Coluna,
                    DashboardComponenteId = a.Id,
                    EmpresaId = emp,
                    Linha = a.Linha,
                    UsuarioId = idUsuario
                }));
            }

            // Every removal and addition is committed in this one call. The method returns true
            // whenever the save does not throw.
            ModelContext.SaveChanges();

            return true;
        }
    }
}

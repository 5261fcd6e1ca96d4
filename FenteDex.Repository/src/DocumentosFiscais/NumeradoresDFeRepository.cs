/*
 * Reads and saves per-company document numbering in dfe09_numerador, where a row is identified by
 * company, model, series and environment. GetNumeracoesDFe loads the rows of one environment.
 * SaveNumeracoesDFe applies a list edited by the caller, deleting or adding/updating each entry
 * according to its Excluido flag.
 */
using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.EFModel;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.DocumentosFiscais
{
    public class NumeradoresDFeRepository : RepositoryBase<DFNumerador>
    {
        public override object AddOrUpdate(DFNumerador entity)
        {
            // Only forwards to the base implementation.
            return base.AddOrUpdate(entity);
        }

        public IEnumerable<DFNumerador> GetNumeracoesDFe(string empresaId, bool homologacao = false)
        {
            // Excluido is always read as 0, so loaded entries start as kept; a caller marks an
            // entry for removal by setting it before passing the list to SaveNumeracoesDFe.
            string sql = "SELECT dn.ent01_empresaid EmpresaId " +
                               ",0 Excluido " +
                               ",dn.dfe09_modelo Modelo " +
                               ",dn.dfe09_serie Serie " +
                               ",dn.dfe09_ambiente Ambiente " +
                               ",dn.dfe09_data Data " +
                               ",dn.dfe09_numero Numero " +
                         $"FROM dfe09_numerador dn " +
                              "WHERE dn.ent01_empresaid = @EmpresaId " +
                              $"AND dn.dfe09_ambiente = {(homologacao ? 2 : 1)};";
            return Query<DFNumerador>(sql, new { EmpresaId = empresaId }).ToList();
        }

        public bool SaveNumeracoesDFe(List<DFNumerador> numeracoes)
        {
            try
            {
                // Entries are handled one by one in list order, and the first failure stops the
                // loop.
                foreach(var num in numeracoes)
                {
                    if (num.Excluido)
                    {
                        var parametros = new DynamicParameters();
                        parametros.Add("EmpresaId", num.EmpresaId);
                        parametros.Add("Modelo", num.Modelo);
                        parametros.Add("Serie", num.Serie);
                        parametros.Add("Ambiente", num.Ambiente);
                        // The delete matches the four identifying fields only, so Numero and Data
                        // on the entry play no part.
                        ExecuteSqlCommand("DELETE dfe09_numerador WHERE " +
                            "ent01_empresaid = @EmpresaId " +
                                "AND dfe09_modelo = @Modelo " +
                                "AND dfe09_serie = @Serie " +
                                "AND dfe09_ambiente = @Ambiente ", CommandType.Text, parametros);
                    }
                    else
                    {
                        AddOrUpdate(num);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as a new Exception whose message carries the full text
                // of the caught one; the caught exception is not attached as InnerException.
                throw new System.Exception($"Falha ao atualizar as numerações DF-e.\n{ex.FullMessageException()}");
            }
        }
    }
}

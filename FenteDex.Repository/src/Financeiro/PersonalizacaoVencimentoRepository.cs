/*
 * Stores and reads due-date customization records. Saving goes through the base repository. A
 * single lookup by id projects the record's columns from the model context. Listings and the
 * message lookup run SQL through Query, each returning descriptions in upper case and sorted by
 * description.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using FenteDex.BaseModels.Financeiro;
using EFModel = FenteDex.EFLibrary;

namespace FenteDex.Repository.Financeiro
{
    public class PersonalizacaoVencimentoRepository : RepositoryBase<PersonalizacaoVencimento>
    {
        public override object AddOrUpdate(PersonalizacaoVencimento entity)
        {
            // The base result is discarded, so callers get the entity's Id after the save instead.
            base.AddOrUpdate(entity);
            return entity.Id;
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is used. Text that does not parse leaves the id at 0, so the
            // search then looks for Id 0.
            int.TryParse(keyValues[0].ToString(), out int personalizacaoID);

            // Yields an anonymous object with the rule columns, or null when no row has that id.
            return (from x in ModelContext.PersonalizacaoVencimentos
                          where x.Id == personalizacaoID
                          select new
                          {
                              x.Id,
                              x.AteDia1,
                              x.AteDia2,
                              x.Descricao,
                              x.TodoDia,
                              x.VencimentoDia1,
                              x.VencimentoDia2,
                          }
                          ).FirstOrDefault();
        }

        public List<PersonalizacaoVencimentoList> getPersonalizacoesCombo()
        {
            string query;
            // Uses only the id and upper-cased description, which is enough to fill a selection
            // list.
            query = "SELECT per.fin20_id AS Id,UPPER(per.fin20_descricao) AS Descricao FROM fin20_personalizacaovencimentos per ORDER BY per.fin20_descricao ";

            var result = this.Query<PersonalizacaoVencimentoList>(query, null);
            return result.ToList();
        }
        public List<PersonalizacaoVencimento> getPersonalizacoesExistentes()
        {
            string query;
            query = "SELECT per.fin20_id AS Id,UPPER(per.fin20_descricao) AS Descricao ,per.fin20_tododia AS TodoDia ,per.fin20_atedia1 AS AteDia1 ,per.fin20_vencimentodia1 AS VencimentoDia1 ,per.fin20_atedia2 AS AteDia2 ,per.fin20_vencimentodia2 AS VencimentoDia2 FROM fin20_personalizacaovencimentos per ORDER BY per.fin20_descricao ";

            var result = this.Query<PersonalizacaoVencimento>(query, null);
            return result.ToList();
        }
        public string getPersonalizacaoMensagem(string id)
        {
            string query;
            // The id is sent as the @id parameter rather than joined into the SQL text.
            query = "SELECT per.fin20_id AS Id,UPPER(per.fin20_descricao) AS Descricao ,per.fin20_tododia AS TodoDia ,per.fin20_atedia1 AS AteDia1 ,per.fin20_vencimentodia1 AS VencimentoDia1 ,per.fin20_atedia2 AS AteDia2 ,per.fin20_vencimentodia2 AS VencimentoDia2 FROM fin20_personalizacaovencimentos per WHERE per.fin20_id = @id ORDER BY per.fin20_descricao ";

            var result = this.Query<PersonalizacaoVencimento>(query, new { id }).FirstOrDefault();
            if (result == null)
			{
                throw new Exception("Personalização não localizada. ID: " + id);
			}
            if (result.TodoDia > 0)
            {
                return string.Format("Vencer sempre dia {0} do mês seguinte.", result.TodoDia);
			}
            else
			{
                return string.Format("Vendas até o dia {0} a vencer no dia {1}, e vendas até o dia {2} a vencer no dia {3}.", result.AteDia1, result.VencimentoDia1, result.AteDia2, result.VencimentoDia2);
            }
        }
    }
}

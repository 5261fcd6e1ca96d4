/*
 * Reads the type and lookup tables and returns their rows as SimpleCombo items for selection
 * lists. Some methods run raw SQL through Query, others project EF sets from ModelContext. The
 * SQL-based methods set Nome or Descricao depending on the column alias. GetTipoDocumentoTemplate
 * is the only member that returns a single value, and it throws when the id is unknown.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Enumerations;

namespace FenteDex.Repository.Tipos
{
    /// <summary>
    ///     Repositório de acesso aos dados da tabela Tipos
    /// </summary>
    public class TiposRepository : RepositoryCommom
    {
        public List<SimpleCombo<string>> GetTiposCartoes()
        {
            // Card types are sorted by name.
            var sql = "SELECT tc.tip16_id AS Id, tc.tip16_nome AS Nome FROM dbo.tip16_cartoes AS tc ORDER BY tc.tip16_nome";
            return Query<SimpleCombo<string>>(sql).ToList();
        }
        public string GetTipoDocumentoTemplate(string tipoid)
        {
            // EF lookup by id; only the Template column is used.
            var tipoDoc = ModelContext.TiposDocumentos.FirstOrDefault(t => t.Id == tipoid);
            if (tipoDoc != null)
                return tipoDoc.Template;

            // An unknown id throws KeyNotFoundException instead of returning null.
            throw new KeyNotFoundException("O tipo com o código " + tipoid + " não pode ser encontrado!");
        }
        public List<SimpleCombo<string>> GetTiposDocumento(string tipoEntidade)
        {
            // A null or empty entity type returns null, not an empty list.
            if (string.IsNullOrEmpty(tipoEntidade))
                return null;

            // Only document types linked to the entity type through the rel04 relation table are
            // returned.
            var sql = "SELECT tp.tip02_id AS Id, tp.tip02_nome AS Nome " +
                      "FROM dbo.tip02_documentos AS tp INNER JOIN dbo.rel04_tip01xtip02 AS re ON re.tip02_id = tp.tip02_id " +
                      "WHERE re.tip01_id = @tipoEntidade ";

            return Query<SimpleCombo<string>>(sql, new { tipoEntidade }).ToList();
        }

        public List<SimpleCombo<int>> GetTiposGuardaDocumentos()
        {
            // Descricao carries the Accept value of each storage type, not a text description.
            return ModelContext.TiposGuardaDocumentos.Select(t => new SimpleCombo<int> { Id = t.Id, Nome = t.Nome, Descricao = t.Accept }).ToList();
        }

        public List<SimpleCombo<string>> GetTiposNegociacaoAD()
        {
            return ModelContext.TiposNegociacoesAD.Select(t => new SimpleCombo<string> { Id = t.Id, Nome = t.Descricao }).ToList();
        }

        public IEnumerable<SimpleCombo<string>> GetTiposOperacoesContabeis()
        {
            var sql = "SELECT tp.tip11_id AS Id " +
                      ",tp.tip11_nome AS Nome " +
                      "FROM tip11_operacoescontabeis tp;";

            return Query<SimpleCombo<string>>(sql);
        }

        public IEnumerable<SimpleCombo<string>> GetTiposPlanosDeContas()
        {
            // The second column is aliased Descricao, so Nome stays unset in these items.
            var sql = "SELECT tpdc.tip07_id Id " +
                      ",tpdc.tip07_descricao Descricao " +
                      "FROM tip07_planosdecontas tpdc;";
            return Query<SimpleCombo<string>>(sql);
        }

        public IEnumerable<SimpleCombo<int>> GetTiposProdutosDualList()
        {
            // Here too the name lands in Descricao rather than Nome, ordered by name.
            var sql = "SELECT tp.tip04_id Id, tp.tip04_nome Descricao FROM tip04_produtos tp ORDER BY tp.tip04_nome ";
            return Query<SimpleCombo<int>>(sql);
        }
        public List<SimpleCombo<int>> GetTiposProdutos(bool exibirCombustivel = true)
        {
            // With exibirCombustivel false, the Combustivel product type is filtered out in the
            // query itself.
            return exibirCombustivel
                ? ModelContext.TiposProdutos.Select(t => new SimpleCombo<int> { Id = t.Id, Nome = t.Nome }).ToList()
                : ModelContext.TiposProdutos.Where(t => t.Id != (int)TipoProduto.Combustivel).Select(t => new SimpleCombo<int> { Id = t.Id, Nome = t.Nome }).ToList();
        }

        public List<SimpleCombo<string>> GetTiposTelefone()
        {
            return ModelContext.TiposTelefones.Select(t => new SimpleCombo<string> { Id = t.Id, Nome = t.Nome }).ToList();
        }
    }
}

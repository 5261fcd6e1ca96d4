/*
 * Models a customization row of a sale item and builds the SELECT over
 * dvs07_produtoscustomizacoes. DVProduto nests that SELECT as a JSON array and appends a WHERE on
 * dpc.dvs01_id and dpc.dvs02_id, so the alias dpc must stay as it is.
 */
using Newtonsoft.Json;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVProdutoCustomizacao : EntityBase
    {
        public virtual DVProduto InformacaoProduto { get; set; }
        public virtual Produto Produto { get; set; }

        public int Id { get; set; }
        public long InformacaoId { get; set; }
        public int ProdutoId { get; set; }
        public string Operacao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }

        /// <summary>
        /// With runondtk true, InformacaoId reads as 0 rather than the sale id.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            return "SELECT " +
                   (!runondtk ? "dpc.dvs01_id" : "0") + " InformacaoId, " +
                   "dpc.dvs02_id Id, " +
                   "dpc.dvs07_produtoid ProdutoId, " +
                   "dpc.dvs07_operacao Operacao, " +
                   "dpc.dvs07_quantidade Quantidade, " +
                   "dpc.dvs07_valorunitario ValorUnitario " +
                   "FROM dvs07_produtoscustomizacoes dpc ";
        }

    }
}

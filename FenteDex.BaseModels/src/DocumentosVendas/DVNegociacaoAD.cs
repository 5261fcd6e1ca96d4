/*
 * Surcharge or discount applied to a sale item, with its type, check-off user and date, and the
 * SQL to load it per item or summed per product. OperacaoDescricao, TipoDescricao and ProdutoId
 * are read from joined or computed columns in these queries.
 */
using System;
using System.Linq;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVNegociacaoAD : EntityBase
    {
        public string OperacaoDescricao { get; set; }
        public int ProdutoId { get; set; }
        public string TipoDescricao { get; set; }
        #region Atributos

        public Int64 InformacaoId { get; set; }
        public int ItemId { get; set; }
        public string Operacao { get; set; }
        public string TipoId { get; set; }
        public DateTime? CheckData { get; set; }
        public Guid? CheckUsuario { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public Guid? EntidadeId { get; set; }
        public bool Implicito { get; set; }
        public string Observacao { get; set; }
        public bool OcultoDFe { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal? ValorOriginal { get; set; }

        public Guid? UsuarioAlteracaoId { get; set; }

        #endregion

        #region Relacionamentos

        public virtual TPNegociacoesAD Negociacao { get; set; }

        public virtual Usuario UsuarioAlteracao { get; set; }

        public virtual Usuario UsuarioCheck { get; set; }
        #endregion

        #region Métodos

        /// <summary>
        /// When runondtk is true, InformacaoId is the literal 0 instead of dvs01_id. An Operacao of
        /// 'A' reads as Acréscimo, and any other value, NULL included, reads as Desconto because
        /// IIF treats an unknown comparison as false. The INNER JOIN drops rows with no matching
        /// tip15 type, and no WHERE is added.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            return "SELECT " +
                "" + (!runondtk ? "dn.dvs01_id" : "0") + " AS InformacaoId " +
                ", dn.dvs02_id AS ItemId" +
                ", dn.dvs09_conferenciadata CheckData" +
                ", dn.seg02_conferenciausuario CheckUsuario" +
                ", dn.ent01_id EntidadeId" +
                ", dn.dvs09_implicito Implicito" +
                ", dn.dvs09_observacao AS Observacao" +
                ", dn.dvs09_operacao AS Operacao" +
                ", IIF(dn.dvs09_operacao = 'A','Acréscimo', 'Desconto') OperacaoDescricao" +
                ", dn.dvs09_ocultodfe AS OcultoDFe" +
                ", dn.tip15_id AS TipoId" +
                ", tp.tip15_descricao TipoDescricao " +
                ", dn.dvs09_valor AS Valor" +
                ", dn.dvs09_valorunitario ValorUnitario " +
                "FROM dvs09_negociacoesad dn " +
                "INNER JOIN tip15_negociacaoad tp ON dn.tip15_id = tp.tip15_id ";
        }

        /// <summary>
        /// Sums Valor and averages ValorUnitario for one product across the given sales, giving one
        /// row per sale and adjustment kind. For example, two rows in a group with Valor 5 and 3
        /// and ValorUnitario 1 and 2 give Valor 8 and ValorUnitario 1.5.
        /// </summary>
        public static string GetSqlQueryGroupByProduto(string ids, int produtoid)
        {
            // Keeps only entries that parse as long after trimming, so " 12, abc,34" becomes
            // "12,34" before it goes into the IN list.
            string idsValidos = string.Join(",", (ids ?? string.Empty).Split(',')
                .Select(id => id.Trim())
                .Where(id => long.TryParse(id, out _)));

            // Joining dvs02_produtos on both the sale id and the item id ties each adjustment to
            // its product line, and the grouping keeps the implicit, hidden and type values apart.
            return "SELECT " +
                "dn.dvs01_id InformacaoId " +
                ", dp.prd01_id ProdutoId" +
                ", dn.dvs09_implicito Implicito" +
                ", dn.dvs09_operacao Operacao" +
                ", IIF(dn.dvs09_operacao = 'A','Acréscimo', 'Desconto') OperacaoDescricao" +
                ", dn.dvs09_ocultodfe OcultoDFe" +
                ", dn.tip15_id TipoId" +
                ", tp.tip15_descricao TipoDescricao " +
                ", SUM(dn.dvs09_valor) Valor" +
                ", AVG(dn.dvs09_valorunitario) ValorUnitario " +
                "FROM dvs09_negociacoesad dn " +
                "INNER JOIN tip15_negociacaoad tp ON dn.tip15_id = tp.tip15_id " +
                "INNER JOIN dbo.dvs02_produtos dp ON dp.dvs01_id = dn.dvs01_id AND dp.dvs02_id = dn.dvs02_id " +
                $"WHERE dn.dvs01_id IN({idsValidos}) " +
                $"AND dp.prd01_id = {produtoid} " +
                $"GROUP BY dn.dvs01_id, dp.prd01_id, dn.dvs09_implicito, dn.dvs09_operacao, dn.dvs09_ocultodfe, dn.tip15_id, tp.tip15_descricao";
        }
        #endregion
    }
}

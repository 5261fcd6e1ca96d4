/*
 * Product record for sales and search, holding codes, company pricing and permissions, and nested
 * cost, stock and equivalence objects. Two static builders return SQL text without running it.
 * Both inline string arguments as quoted literals after doubling single quotes.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class ProdutoData : ListBase
    {
        public int Id { get; set; }
        public string Codigo { get; set; }
        public string CodigoANP { get; set; }
        public string CodigoDescricao { get; set; }
        public string CodigoCEST { get; set; }
        public string CodigoCFOP { get; set; }
        public string CodigoGTIN { get; set; }
        public string CodigoNCM { get; set; }
        public bool Combustivel { get; set; }
        /// <summary>
        /// GetSqlQuery does not fill this and reports deletion through Excluido.
        /// </summary>
        public DateTime DataExclusao { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public string DescricaoReduzida { get; set; }
        public string EmpresaId { get; set; }
        public int EscalaQuantidade { get; set; }
        public int EscalaValorUnitario { get; set; }
        public bool Excluido { get; set; }
        public int FichaTecnicaId { get; set; }
        public bool ForcarVendaCodigoBarras { get; set; }
        public string GrupoDescricao { get; set; }
        public int GrupoId { get; set; }
        public bool Insumo { get; set; }
        public decimal LimiteComissao { get; set; }
        public decimal LimiteDesconto { get; set; }
        public bool LmcExiste { get; set; }
        public decimal MargemLucro { get; set; }
        public bool ObterPesoBalanca { get; set; }
        public bool PermiteComissao { get; set; }
        public bool PermiteCustomizar { get; set; }
        public bool PermiteDesconto { get; set; }
        public bool PermiteInformarTotalNaVenda { get; set; }
        public bool PermiteVendaSemCusto { get; set; }
        public bool PossuiFichaTecnica { get; set; }
        public decimal PrecoVenda { get; set; }
        public decimal PrecoVendaComplementar { get; set; }
        public decimal PrecoVendaClienteEspecial { get; set; }
        public decimal QuantidadeEmbalagem { get; set; }
        public decimal QuantidadeVenda { get; set; }
        public bool Registrado { get; set; }
        public bool Sistema { get; set; }
        public int TipoProdutoId { get; set; }
        public string UnidadeMedidaId { get; set; }
        public bool UsoConsumo { get; set; }

        /// <summary>
        /// Neither query selects these nested objects, so they stay null after either one.
        /// </summary>
        public ProdutoCustoInfo CustoInfo { get; set; }
        public ProdutoEstoqueInfo EstoqueInfo { get; set; }
        public ProdutoFatorEquivalencia FatorEquivalencia { get; set; }

        /// <summary>
        /// Returns one SELECT over all products, left-joined to the given company's row and to the
        /// GTIN row matching gtin. Quotes are doubled, so a'b becomes 'a''b'. A null argument
        /// interpolates as nothing.
        /// </summary>
        public static string GetSqlQuery(string empresaid, string gtin)
        {
            // Codigo and QuantidadeEmbalagem come from the GTIN row when it matched, and fall back
            // to the product code and 1 when it did not. A description longer than 60 characters
            // is swapped for the reduced one. Combustivel is 1 only for type id 1. The joins
            // filter in ON, so products without a company row still return. There is no WHERE
            // clause.
            return $"SELECT pp.prd01_id Id, ISNULL(pgtin.prd02_id, pp.prd01_codigo) Codigo, pp.prd01_codigoANP CodigoANP, pp.aux05_id CodigoCEST, pgtin.prd02_id CodigoGTIN, pp.aux04_id CodigoNCM, " +
                $"IIF(pg.tip04_id = 1, 1,0) Combustivel, IIF(LEN(pp.prd01_descricao) > 60, pp.prd01_descricaoReduzida, pp.prd01_descricao) Descricao, rp.rel09_desativado Desativado, pp.prd01_escalaquantidade EscalaQuantidade, pp.prd01_escalavalorunitario EscalaValorUnitario, rp.ent01_empresaid EmpresaId, " +
                $"IIF(rp.rel09_dataexclusao IS NULL, 0, 1) Excluido, pp.prd01_forcarvendacodigobarras ForcarVendaCodigoBarras , pg.prd03_descricao GrupoDescricao, pg.prd03_insumo Insumo, rp.rel09_limitecomissao LimiteComissao, rp.rel09_limitedesconto LimiteDesconto, rp.rel09_margemlucro MargemLucro, pp.prd01_obterpesobalanca ObterPesoBalanca, " +
                $"rp.rel09_permitecomissao PermiteComissao, rp.rel09_permitedesconto PermiteDesconto, pp.prd01_permiteinformartotalnavenda PermiteInformarTotalNaVenda, pp.prd01_permitesemcusto PermiteVendaSemCusto, pp.prd01_possuifichatecnica PossuiFichaTecnica, rp.rel09_precovenda PrecoVenda, rp.rel09_valorvendacomplementar PrecoVendaComplementar, " +
                $"ISNULL(pgtin.prd02_quantidadeembalagem, 1) QuantidadeEmbalagem, pg.prd03_sistema Sistema, pg.tip04_id TipoProdutoId, pp.cad01_id UnidadeMedidaId, pg.prd03_usoconsumo UsoConsumo FROM prd01_produtos pp INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                $"LEFT JOIN rel09_prd01xent01 rp ON rp.prd01_id = pp.prd01_id AND rp.ent01_empresaid = '{empresaid?.Replace("'", "''")}' " +
                $"LEFT JOIN prd02_gtin pgtin ON pgtin.prd01_id = pp.prd01_id AND pgtin.prd02_id = '{gtin?.Replace("'", "''")}' ";
        }

        /// <summary>
        /// Totals products sold in one cash register. A caixaid of type long is inlined as a
        /// number. An operadorid of exactly "%" adds no operator filter.
        /// </summary>
        public static string GetSqlQueryCaixa(long caixaid, string operadorid)
        {
           // Sums are grouped by code, description, fuel flag and unit price, so one product sold
           // at 5.00 and at 4.50 gives two rows. Here the fuel flag comes from tip10_id 'CMB'. A
           // null operadorid is not "%", so it still adds an operator filter against an empty
           // literal.
           return $"SELECT b.dvs02_produtocodigo AS Codigo,b.dvs02_produtodescricao AS Descricao,SUM(b.dvs02_quantidade) AS QuantidadeVenda," +
                $"(CASE WHEN (f.tip10_id = 'CMB') THEN 1 ELSE 0 END) AS Combustivel,b.dvs02_valorunitario AS PrecoVenda " +
                $"FROM [dvs01_informacoes] a " +
                $"INNER JOIN [dvs02_produtos] b ON b.dvs01_id = a.dvs01_id " +
                $"INNER JOIN [fin05_caixas] c ON c.fin05_id = a.fin05_id " +
                $"INNER JOIN [prd01_produtos] d ON d.prd01_id = b.prd01_id " +
                $"INNER JOIN [prd03_grupos] e ON e.prd03_id = d.prd03_id " +
                $"INNER JOIN [tip04_produtos] f ON f.tip04_id = e.tip04_id " +
                $"WHERE " +
                $"(c.fin05_id = {caixaid}) " +
                $"AND a.dvs01_situacao = -1 " +
                $"{(operadorid != "%" ? " AND (a.ent01_operadorid = '" + operadorid?.Replace("'", "''") + "')" : string.Empty)}" +
                $"GROUP BY b.dvs02_produtocodigo,b.dvs02_produtodescricao,(CASE WHEN (f.tip10_id = 'CMB') THEN 1 ELSE 0 END),b.dvs02_valorunitario";
        }
    }
}

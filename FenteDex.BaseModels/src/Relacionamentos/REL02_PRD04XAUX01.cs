/*
 * Holds one tax rule row for a fiscal classification in a state, with its rates, percentages and
 * CST and CSOSN codes. GetSqlQuery supplies the SQL that fills these properties, including the
 * description strings. Those strings have no column of their own and are built in the query from
 * joins and CASE expressions.
 */
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL02_PRD04XAUX01 : EntityBase
    {
        public string CSTDescricao { get; set; }
        public string CSOSNDescricao { get; set; }
        public string EstadoNome { get; set; }
        public string TipoAliquotaDescricao { get; set; }
        public string TipoClienteDescricao { get; set; }
        public string TipoOperacaoDescricao { get; set; }
        public int ClassificacaoFiscalId { get; set; }
        public short EstadoId { get; set; }
        public string TipoCliente { get; set; }
        public string TributoId { get; set; }
        public decimal Aliquota { get; set; }
        public decimal AliquotaST { get; set; }
        public string ClassTribId { get; set; }
        public string CodigoBeneficio { get; set; }
        public string CSOSN { get; set; }
        public string CSTId { get; set; }
        public decimal PercentualDiferimento { get; set; }
        public decimal PercentualMVA { get; set; }
        public decimal PercentualReducaoBase { get; set; }
        public decimal PercentualReducaoBaseST { get; set; }
        public int TipoAliquota { get; set; }
        public string TipoOperacao { get; set; }
        public virtual Estado Estado { get; set; }
        public virtual ClassificacaoFiscal ClassificacaoFiscal { get; set; }
        public virtual ClassificacaoTributaria ClassificacaoTributaria { get; set; }
        public virtual Tributo Tributo { get; set; }

        /// <summary>
        /// Builds a SELECT with no WHERE clause that aliases each column to its property name. It
        /// ends in a space, so a clause appended after it stays separated.
        /// </summary>
        public static string GetSqlQuery()
        {
            // Inner joins to aux01_estados and to aux08_cst on the CST drop rows whose state or
            // CST has no match. The CSOSN join is a left join, so CSOSNDescricao can be NULL. In
            // TipoCliente 0, 1 and 2 map to text and any other value gives NULL, and TipoAliquota
            // 0 and 1 behave the same way. A NULL or empty rel02_tipooperacao yields TipoOperacao
            // 'S'. The description CASE reads the raw column instead, so the same row gets
            // TipoOperacaoDescricao 'Não Config.'.
            return $@"SELECT rp.prd04_id ClassificacaoFiscalId, rp.aux01_id EstadoId, ae.aux01_nome EstadoNome, rp.rel02_tipocliente TipoCliente, CASE rp.rel02_tipocliente " +
                $@" WHEN  0 THEN 'Ambos' WHEN 1 THEN 'Contribuinte' WHEN 2 THEN 'Não contribuinte' END " +
                $@" TipoClienteDescricao, rp.aux07_id TributoId, rp.rel02_aliquota Aliquota, rp.rel02_aliquotast AliquotaST, rp.aux19_id_classtrib ClassTribId, rp.rel02_cbenef CodigoBeneficio, rp.aux08_id_csosn CSOSN, acsosn.aux08_descricao CSOSNDescricao, rp.aux08_id_cst CSTId, acst.aux08_descricao CSTDescricao, rp.rel02_percentualdiferimento PercentualDiferimento, rp.rel02_percentualmva PercentualMVA, rp.rel02_percentualreducaobase PercentualReducaoBase, rp.rel02_percentualreducaobaseST PercentualReducaoBaseST, rp.rel02_tipoaliquota TipoAliquota, CASE WHEN ISNULL(rp.rel02_tipooperacao, '') = ''  THEN 'S' ELSE rp.rel02_tipooperacao END " +
                $@" TipoOperacao, CASE rp.rel02_tipooperacao  WHEN 'A' THEN 'Ambos' WHEN 'E' THEN 'Entrada' WHEN 'S' THEN 'Saida' ELSE 'Não Config.' END " +
                $@" TipoOperacaoDescricao, CASE rp.rel02_tipoaliquota WHEN 0 THEN 'Percentual' WHEN 1 THEN 'Ad Rem' END TipoAliquotaDescricao FROM dbo.rel02_prd04xaux01 rp INNER JOIN dbo.aux01_estados ae ON ae.aux01_id = rp.aux01_id INNER JOIN dbo.aux08_cst acst ON acst.aux07_id = rp.aux07_id AND acst.aux08_id = rp.aux08_id_cst LEFT JOIN dbo.aux08_cst acsosn ON acsosn.aux07_id = rp.aux07_id AND acsosn.aux08_id = rp.aux08_id_csosn ";
        }
    }
}

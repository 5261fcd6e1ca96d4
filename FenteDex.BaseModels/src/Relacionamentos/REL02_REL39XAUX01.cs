namespace FenteDex.BaseModels.Relacionamentos
{
    using FenteDex.BaseModels.Auxiliares;
    using FenteDex.Library.BaseObjects;

    public partial class REL02_REL39XAUX01 : EntityBase
    {
        /// <summary>
        /// Both descriptions come from separate LEFT JOINs on the same table, so either may be
        /// null.
        /// </summary>
        public string CSTDescricao { get; set; }

        public string CSOSNDescricao { get; set; }

        /// <summary>
        /// Id da chave primária
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Id do Estado
        /// </summary>
        public short EstadoId { get; set; }

        /// <summary>
        /// Tipo de Cliente
        /// </summary>
        public string TipoCliente { get; set; }

        /// <summary>
        /// Id do Tributo
        /// </summary>
        public string TributoId { get; set; }

        /// <summary>
        /// Aliquota do Imposto
        /// </summary>
        public decimal Aliquota { get; set; }

        /// <summary>
        /// Aliquota do Imposto de ST
        /// </summary>
        public decimal AliquotaST { get; set; }

        /// <summary>
        /// Código de Benefício Padrão do Estado
        /// </summary>
        public string CodigoBeneficio { get; set; }

        /// <summary>
        /// CSOSN do Imposto
        /// </summary>
        public string CSOSN { get; set; }

        /// <summary>
        /// CST do Imposto
        /// </summary>
        public string CSTId { get; set; }

        /// <summary>
        /// Código da Natureza de Receita. (Códigos PIS/ Cofinsdisponiveis na tabela de natureza de receita
        /// </summary>
        public int? NaturezaReceita { get; set; }

        /// <summary>
        /// Percentual de Diferimento
        /// </summary>
        public decimal PercentualDiferimento { get; set; }

        /// <summary>
        /// Percentual MVA
        /// </summary>
        public decimal PercentualMVA { get; set; }

        /// <summary>
        /// Percentual de Redução de Base
        /// </summary>
        public decimal PercentualReducaoBase { get; set; }

        /// <summary>
        /// Percentual de Redução de Base ST
        /// </summary>
        public decimal PercentualReducaoBaseST { get; set; }

        /// <summary>
        /// Tipo de Aliquota 0 - Não se Aplica 1 - Percentual 2 - Quantidade
        /// </summary>
        public int TipoAliquota { get; set; }

        public virtual Estado Estado { get; set; }

        public virtual REL39_PRD04XSIS06 REL39_PRD04XSIS06 { get; set; }

        public virtual Tributo Tributo { get; set; }

        /// <summary>
        /// Hides the base query with new. The LEFT JOINs keep rows whose CST or CSOSN has no match.
        /// </summary>
        public static new string GetSqlQuery()
        {
            return "SELECT " +
                    "rr.rel39_id Id, " +
                    "rr.aux01_id EstadoId, " +
                    "rr.rel02_tipocliente TipoCliente, " +
                    "rr.aux07_id TributoId, " +
                    "rr.rel02_aliquota Aliquota, " +
                    "rr.rel02_aliquotast AliquotaST, " +
                    "rr.rel02_cbenef CodigoBeneficio, " +
                    "rr.aux08_csosnid CSOSN, " +
                    "acSN.aux08_descricao CSOSNDescricao, " +
                    "rr.aux08_cstid CSTId, " +
                    "ac.aux08_descricao CSTDescricao, " +
                    "rr.rel02_naturezareceita NaturezaReceita, " +
                    "rr.rel02_percentualdiferimento PercentualDiferimento, " +
                    "rr.rel02_percentualmva PercentualMVA, " +
                    "rr.rel02_percentualreducaobase PercentualReducaoBase, " +
                    "rr.rel02_percentualreducaobaseST PercentualReducaoBaseST, " +
                    "rr.rel02_tipoaliquota TipoAliquota " +
                    "FROM rel02_rel39xaux01 rr " +
                    "LEFT JOIN aux08_cst ac ON ac.aux08_id = rr.aux08_cstid AND ac.aux07_id = rr.aux07_id " +
                    "LEFT JOIN aux08_cst acSN ON acSN.aux08_id = rr.aux08_csosnid AND acSN.aux07_id = rr.aux07_id ";
        }
    }
}

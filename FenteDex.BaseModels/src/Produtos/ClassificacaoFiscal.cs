using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos
{
    /// <summary>
    /// Fiscal classification of a product. Each sale channel (NF-e or NFC-e, inside or outside the
    /// state) has its own CFOP, alongside the PIS and COFINS settings and the tax rows in Tributos.
    /// </summary>
    public class ClassificacaoFiscal : EntityBase
    {
        /// <summary>
        /// Chave primária
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Códigos Fiscais de Operação do Produto (CFOP) de transferência
        /// </summary>
        public string CFOPTransferencia { get; set; }

        /// <summary>
        /// Códigos Fiscais de Operação do Produto (CFOP) de venda por NF-e para dentro do estado atual da empresa
        /// </summary>
        public string CFOPVendaNFeIn { get; set; }

        /// <summary>
        /// Códigos Fiscais de Operação do Produto (CFOP) de venda por NFC-e para fora do estado atual da empresa
        /// </summary>
        public string CFOPVendaNFCeOut { get; set; }

        /// <summary>
        /// Códigos Fiscais de Operação do Produto (CFOP) de venda por NFC-e para dentro do estado atual da empresa
        /// </summary>
        public string CFOPVendaNFCeIn { get; set; }

        /// <summary>
        /// Códigos Fiscais de Operação do Produto (CFOP) de venda por NF-e para fora do estado atual da empresa
        /// </summary>
        public string CFOPVendaNFeOut { get; set; }

        /// <summary>
        /// CFOP para venda própria de entrada
        /// </summary>
        public string CFOPVendaPropriaIn { get; set; }

        /// <summary>
        /// CFOP para venda própria de saída
        /// </summary>
        public string CFOPVendaPropriaOut { get; set; }

        /// <summary>
        /// Código da situação tributária da COFINS
        /// </summary>
        public string CstCofinsVenda { get; set; }

        /// <summary>
        /// Código da situação tributária do PIS
        /// </summary>
        public string CstPISVenda { get; set; }


        /// <summary>
        /// Descrição da classificação fiscal
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Natureza da receita da COFINS
        /// </summary>
        public int? NaturezaReceitaCofins { get; set; }

        /// <summary>
        /// Natureza da receita do PIS
        /// </summary>
        public int? NaturezaReceitaPis { get; set; }

        /// <summary>
        /// Representa a origem do produto para efeitos de tributação do produto
        /// </summary>
        public int OrigemMercadoria { get; set; }

        /// <summary>
        /// Informa se a classificação é um padrão do sistema
        /// </summary>
        public bool Sistema { get; set; }

        /// <summary>
        /// Propriedade de relacionamento com o cadastro dos tributos do produto para geração da nota fiscal
        /// </summary>
        public virtual ICollection<REL02_PRD04XAUX01> Tributos { get; set; }

        /// <summary>
        /// Configuração do cadastro dos dados de tributação da COFINS
        /// </summary>
        public virtual EFDPISCOFINS COFINS { get; set; }

        /// <summary>
        /// Configuração do cadastro dos dados de tributação do PIS
        /// </summary>
        public virtual EFDPISCOFINS PIS { get; set; }

        /// <summary>
        /// Relacionamento com as transações que vão permitir fazer a relação entre a 
        /// classificação e o tipo de venda ICMS
        /// </summary>
        public virtual ICollection<REL39_PRD04XSIS06> Transacoes { get; set; }

        /// <summary>
        /// Builds raw SQL in which each column alias equals a property name, so rows map by name.
        /// Renaming a property means changing its alias here too. COFINS, PIS and Transacoes are
        /// not selected.
        /// </summary>
        public static string GetSqlQuery()
        {
            // The "Out" properties read the interstadual columns and the "In" properties read the
            // estadual columns. The NF-e and NFC-e pairs are interleaved rather than listed in
            // property order.
            var query = $"SELECT pc.prd04_id Id, pc.aux03_id_transferencia CFOPTransferencia, pc.aux03_id_vendanfeestadual CFOPVendaNFeIn, " +
                $"pc.aux03_id_vendanfceinterstadual CFOPVendaNFCeOut, pc.aux03_id_vendanfceestadual CFOPVendaNFCeIn, pc.aux03_id_vendanfeinterstadual CFOPVendaNFeOut, " +
                $"pc.aux03_id_vendapropriaentrada CFOPVendaPropriaIn, pc.aux03_id_vendapropriasaida CFOPVendaPropriaOut, " +
                $"pc.aux08_id_cofins CstCofinsVenda, pc.aux08_id_pis CstPISVenda, pc.prd04_descricao Descricao, pc.aux17_naturezareceitacofins NaturezaReceitaCofins, pc.aux17_naturezareceitapis NaturezaReceitaPis, pc.prd04_origemmercadoria OrigemMercadoria, pc.prd04_sistema Sistema, ";
            // This correlated subquery depends on the nested query aliasing its table as rp and
            // ending right where WHERE is appended. FOR JSON PATH returns Tributos as one JSON
            // text column, not as rows, and gives NULL when no tax rows match.
            query += $"({REL02_PRD04XAUX01.GetSqlQuery()}WHERE pc.prd04_id = rp.prd04_id FOR JSON PATH) Tributos ";
            // FROM comes last and keeps a trailing space, so a caller can append WHERE or ORDER BY
            // directly.
            query += "FROM dbo.prd04_classificacoesfiscais pc ";
            return query;
        }
    }
}

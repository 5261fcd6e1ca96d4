/*
 * Holds a product's settings for one company: sale price, profit margin, discount and commission
 * limits with their permit flags, minimum and maximum quantities, bonus options, and a
 * complementary sale value. It also holds an optional taxable unit with its equivalence. It
 * references the company, product, unit of measure and deletion user, plus collections of price
 * ranges and GTIN prices.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL09_PRD01XENT01 : EntityBase
    {
        public Guid EmpresaId { get; set; }
        public int ProdutoId { get; set; }
        public bool ConverterUnidadeTributavelVenda { get; set; }
        public DateTime? DataExclusao { get; set; }
        public bool Desativado { get; set; }
        public decimal LimiteComissao { get; set; }
        public decimal LimiteDesconto { get; set; }
        public string Localizacao { get; set; }
        public decimal MargemLucro { get; set; }
        public bool PermiteComissao { get; set; }
        public bool PermiteDesconto { get; set; }
        public bool PermiteBonificacao { get; set; }
        /// <summary>
        /// The bonus point, type and value are nullable, unlike the PermiteBonificacao flag, so a
        /// row may carry the flag with none of them set.
        /// </summary>
        public int? PontoBonificacao { get; set; }
        public decimal PrecoVenda { get; set; }
        public decimal QuantidadeMaxima { get; set; }
        public decimal QuantidadeMinima { get; set; }
        public int? TipoBonificacao { get; set; }
        public string TipoVendaComplementar { get; set; }
        public string UnidadeTributavelId { get; set; }
        public decimal? UnidadeTributavelEquivale { get; set; }
        public Guid? UsuarioExclusaoId { get; set; }
        public bool UtilizaArredondamentoVenda { get; set; }
        public decimal? ValorBonificacao { get; set; }
        public decimal ValorVendaComplementar { get; set; }

        public virtual Entidade Empresa { get; set; }
        /// <summary>
        /// Neither collection has an initializer, so each stays null until something assigns it.
        /// </summary>
        public virtual ICollection<ProdutoFaixaPreco> FaixasDePrecos { get; set; }
        public virtual ICollection<ProdutoPrecoGTIN> PrecosGTIN { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual UnidadeDeMedida UnidadeTributavel { get; set; }
        public virtual Usuario UsuarioExclusao { get; set; }
    }
}

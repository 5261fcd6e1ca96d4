/*
 * Estoque holds the settings of one stock record and links to its company, an optional single
 * product, a collection of REL05_PRD01XEST01 rows and its EstoqueVolume entries.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Entidades;

namespace FenteDex.BaseModels.Estoques
{
    public class Estoque : EntityBase
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Nullable, so a missing total is distinct from zero.
        /// </summary>
        public decimal? SaldoTotal { get; set; }
        public string Codigo { get; set; }
        public bool Combustivel { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public Guid EmpresaId { get; set; }
        public string Observacao { get; set; }
        public bool PadraoEntrada { get; set; }
        public bool PadraoSaida { get; set; }
        /// <summary>
        /// Nullable, so an Estoque need not be tied to one product.
        /// </summary>
        public int? ProdutoId { get; set; }

        public virtual Entidade Empresa { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual ICollection<REL05_PRD01XEST01> Produtos { get; set; }
        public virtual ICollection<EstoqueVolume> Volumes { get; set; }
    }

}

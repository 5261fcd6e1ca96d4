/*
 * Records one cost movement of a product in a company on a date. It holds the quantity and cost
 * before the movement, in it and after it, along with a history text and the source of the
 * movement. The Empresa and Produto navigation properties sit beside the EmpresaId and ProdutoId
 * keys.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos
{
    public class ProdutoCusto : EntityBase
    {
        public int ProdutoId { get; set; }

        public DateTime DataMovimento { get; set; }

        public Guid EmpresaId { get; set; }

        /// <summary>
        /// CustoInicial, CustoReal and CustoFinal pair with QuantidadeInicial, Quantidade and
        /// QuantidadeFinal.
        /// </summary>
        public decimal CustoFinal { get; set; }

        public decimal CustoInicial { get; set; }

        public decimal CustoReal { get; set; }

        public string Historico { get; set; }

        public string Origem { get; set; }

        public string OrigemId { get; set; }

        public decimal Quantidade { get; set; }

        public decimal QuantidadeInicial { get; set; }

        public decimal QuantidadeFinal { get; set; }


        /// <summary>
        /// Propriedade de relacionamento com o cadastro das entidades
        /// </summary>
        public virtual Entidade Empresa { get; set; }

        /// <summary>
        /// Propriedade de relacionamento com o cadastro dos produtos
        /// </summary>
        public virtual Produto Produto { get; set; }
    }
}

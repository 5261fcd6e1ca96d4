/*
 * MovimentacaoEstoque records one quantity movement of a product in an Estoque, optionally in a
 * volume, with its source given by Origem and OrigemId. Reversal data is kept on the same record
 * through Estornado, DataEstorno and UsuarioEstornoId.
 */
using System;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Estoques
{
    public class MovimentacaoEstoque : EntityBase
    {
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public DateTime? DataEstorno { get; set; }
        public Guid EstoqueId { get; set; }
        /// <summary>
        /// DataEstorno and UsuarioEstornoId are nullable, so they can stay empty while no reversal
        /// is recorded.
        /// </summary>
        public bool Estornado { get; set; }
        public string Historico { get; set; }
        public string Origem { get; set; }
        public string OrigemId { get; set; }
        public int ProdutoId { get; set; }
        public decimal Quantidade { get; set; }
        public string Tipo { get; set; }
        public Guid? UsuarioEstornoId { get; set; }
        public Guid? VolumeId { get; set; }

        public virtual Estoque Estoque { get; set; }
        public virtual EstoqueVolume EstoqueVolume { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual Usuario UsuarioEstorno { get; set; }
    }
}

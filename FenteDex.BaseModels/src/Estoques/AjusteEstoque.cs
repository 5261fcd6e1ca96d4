/*
 * Two record shapes, a header AjusteEstoque and its lines AjusteEstoqueProduto, that hold one
 * adjustment and, for each product on it, the values before and after. Each scalar Id field is
 * paired with a reference property of the matching type, so the same link can be read as a key or
 * as an object. A line points back to its header through AjusteId and Ajuste, and the header lists
 * its lines in Produtos.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.BaseModels.Estoques
{
    public class AjusteEstoqueProduto : EntityBase
    {
        public int ItemId { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoDescricao { get; set; }
        public int AjusteId { get; set; }
        public string CfopId { get; set; }
        public decimal Custo { get; set; }
        /// <summary>
        /// CustoAnterior, PrecoVendaAnterior and QuantidadeAnterior sit beside Custo, PrecoVenda
        /// and Quantidade, so one line keeps both the prior and the new figure for its product.
        /// </summary>
        public decimal CustoAnterior { get; set; }
        public Guid? EstoqueId { get; set; }
        public decimal MargemLucro { get; set; }
        public decimal PrecoVenda { get; set; }
        public decimal PrecoVendaAnterior { get; set; }
        public int ProdutoId { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QuantidadeAnterior { get; set; }
        public Guid? VolumeId { get; set; }
        public string UnidadeMedidaId { get; set; }

        public virtual AjusteEstoque Ajuste { get; set; }
        public virtual CFOP Cfop { get; set; }
        public virtual Estoque Estoque { get; set; }
        public virtual Produtos.Produto Produto { get; set; }
        public virtual EstoqueVolume Volume { get; set; }  
    }

    public class AjusteEstoque : EntityBase
    {
        public int Id { get; set; }
        public Guid EstoqueId { get; set; }
        public bool GerarNfePerda { get; set; }
        public bool Inventario { get; set; }
        public bool Lmc { get; set; }
        public bool Partida { get; set; }
        public DateTime Data { get; set; }
        /// <summary>
        /// Nullable, so a header can be stored with no DfeId at all.
        /// </summary>
        public long? DfeId { get; set; }
        public Guid EmpresaId { get; set; }
        public string Justificativa { get; set; }
        public string Tipo { get; set; }
        public Guid UsuarioId { get; set; }

        public virtual DFInformacao DFInformacao { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual ICollection<AjusteEstoqueProduto> Produtos { get; set; }
        public virtual Usuario Usuario { get; set; }
    }

}

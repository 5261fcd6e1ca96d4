/*
 * TransferenciaEstoque holds a transfer between two Estoque records, origin and destination, each
 * with its own company key and description text, plus the products moved and the user.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Estoques
{
    public class TransferenciaEstoque : EntityBase
    {
        public string DescricaoDestino { get; set; }
        public string DescricaoOrigem { get; set; }
        public Guid EmpresaDestinoId { get; set; }
        public Guid EmpresaOrigemId { get; set; }
        /// <summary>
        /// Produtos holds ProdutoEstoqueList rows and is not virtual, unlike the Estoque and
        /// Usuario references below.
        /// </summary>
        public ICollection<ProdutoEstoqueList> Produtos { get; set; }
        public long Id { get; set; }
        public DateTime Data { get; set; }
        public Guid EstoqueDestinoId { get; set; }
        public Guid EstoqueOrigemId { get; set; }
        public bool GerarNFe { get; set; }
        /// <summary>
        /// NFeId is nullable, so a transfer can be stored with GerarNFe set and no NFeId yet.
        /// </summary>
        public long? NFeId { get; set; }
        public string Observacao { get; set; }
        public Guid? ResponsavelId { get; set; }
        public Guid UsuarioId { get; set; }

        public virtual Estoque EstoqueDestino { get; set; }
        public virtual Estoque EstoqueOrigem { get; set; }
        public virtual Usuario Usuario { get; set; }
    }

}

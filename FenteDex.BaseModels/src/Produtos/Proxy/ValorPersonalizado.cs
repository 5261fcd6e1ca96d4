/*
 * One Valor tied to EntidadeId, with nullable GrupoProdutoId and ProdutoId that stay null when not
 * set. DocumentoFinanceiro, TipoCartao and TipoValor each pair an identifier with a name or
 * description string.
 */
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class ValorPersonalizado
        : EntityProxyBase
    {
        public int Id { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        public string DocumentoFinanceiroNome { get; set; }

        public Guid EntidadeId { get; set; }

        public int? GrupoProdutoId { get; set; }
        
        public int? ProdutoId { get; set; }

        public string TipoCartao { get; set; }

        public string TipoCartaoDescricao { get; set; }

        public int TipoValor { get; set; }

        public string TipoValorDescricao { get; set; }

        public decimal Valor { get; set; }
    }
}

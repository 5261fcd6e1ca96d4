/*
 * Sale as seen from a cash register: register, PDV, transaction and sale ids, company, seller,
 * value, change, DFe text, operation type, and a flag for changes made in register maintenance
 * with a justification. It also carries the sale's fuel readings, products and payments.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class VendaCaixaInfo : EntityProxyBase
    {
        public long CaixaId { get; set; }
        public int PdvId { get; set; }
        public string TransacaoId { get; set; }
        public long VendaId { get; set; }
        public bool AlteradoManutencaoCaixa { get; set; }        
        public Guid EmpresaId { get; set; }
        public string Justificativa { get; set; }
        /// <summary>
        /// This collection, Produtos and Pagamentos are left null by the empty constructor, so
        /// callers must assign them before adding items.
        /// </summary>
        public ICollection<CaixaVendaLeituradeCombustivel> LeiturasCombustiveis { get; set; }
        public string TipoOperacao { get; set; }
        public decimal ValorTroco { get; set; }
        public string VendaCodigo { get; set; }
        public string VendaDFe { get; set; }
        public decimal VendaValor { get; set; }
        public Guid VendedorId { get; set; }
        public string VendedorNome { get; set; }

        public ICollection<DVProduto> Produtos { get; set; }
        public ICollection<DVPagamento> Pagamentos { get; set; }

        #region structors

        public VendaCaixaInfo()
        {
        }        

        #endregion
    }
}

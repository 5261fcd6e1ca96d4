/*
 * Flattened view of a point-of-sale terminal's settings that adds the company logo and holds a
 * single PDVParametro and an untyped TEF network list. Several names differ from PDV's
 * (ImpressaoTicketTef, PermiteMultiplosCaixas, Parametro, RedesTef), so a copy from PDV by
 * property name leaves those empty.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.BaseModels.Cadastros.Proxy
{
    public class PDVInfo
    {
        public int Id { get; set; }

        public bool AtivaCheckout { get; set; }

        public bool AtivaConsumacao { get; set; }

        public bool AtivaGaveta { get; set; }

        public bool AtivaSolicitacaoCPF { get; set; }

        public bool BloquearVendaSemEstoque { get; set; }

        public string ClientId { get; set; }

        public string Codigo { get; set; }

        public string Descricao { get; set; }

        public Guid? EstoqueId { get; set; }

        public bool FechamentoVendaRapida { get; set; }

        public string ImpressaoDFe { get; set; }

        public string ImpressaoFechamentoCaixa { get; set; }

        public string ImpressaoPromissoria { get; set; }

        public string ImpressaoTicketCozinha { get; set; }

        public string ImpressaoTicketTef { get; set; }

        public string ImpressaoTicketVenda { get; set; }

        public string ImpressaoVendaComplementar { get; set; }

        public string LogoEmpresa { get; set; }

        public int NumeroViasImpressaoRequisicao { get; set; }

        public bool PermitirViasImpressaoRequisicao { get; set; }

        public bool PermiteMultiplosCaixas { get; set; }

        public bool PermitirPlanoDeContasDespesa { get; set; }

        public string TipoImpressaoVendaComplementar { get; set; }

        public string TransacaoId { get; set; }

        public bool UtilizarTEF { get; set; }

        /// <summary>
        /// Holds one parameter record, unlike the collection that PDV holds.
        /// </summary>
        public PDVParametro Parametro { get; set; }

        /// <summary>
        /// Entries are typed as object, so each item keeps whatever runtime type was stored.
        /// </summary>
        public List<object> RedesTef { get; set; }

    }
}

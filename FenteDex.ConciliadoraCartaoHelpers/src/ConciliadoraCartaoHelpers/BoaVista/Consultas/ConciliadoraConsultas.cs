/*
 * Queries a reconciliation REST service for payment and sale movements, using an OData-style
 * $filter query string instead of an XML body. Both methods check the two keys and put chaveAcesso
 * into the filter as RefoID, with the date range as inclusive bounds. They pass chaveSecreta to
 * RestHelper.DoRequest as a pair named Authorization, and wrap any failure in a plain
 * System.Exception.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.ConciliadoraCartaoHelpers.BoaVista.Consultas
{
    public static class ConciliadoraConsultas
    {
        /// <summary>
        /// Each endpoint is read by one method, and the filter text is appended after a question
        /// mark.
        /// </summary>
        private static string _urlWebServicePagamentos = "https://api.conciliadora.com.br/api/ConsultaPagamento";
        private static string _urlWebServiceVendas = "https://api.conciliadora.com.br/api/ConsultaVenda";

        public static ConciliadoraConsultaPagamentoJSON GetMovimentacaoPagamentos(string chaveAcesso, string chaveSecreta, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                if (string.IsNullOrEmpty(chaveAcesso) || string.IsNullOrEmpty(chaveSecreta))
                {
                    throw new Exception("Parâmetros da consulta não foram informados corretamente!");
                }

                // ge and le make both dates inclusive, and the format keeps only the day.
                // chaveAcesso is inserted unquoted, exactly as given.
                var urlParametrosFiltro = $"$filter=RefoID eq {chaveAcesso} and DataPagamento ge {dataInicial:yyyy-MM-dd} and DataPagamento le {dataFinal:yyyy-MM-dd}";

                return RestHelper.DoRequest<ConciliadoraConsultaPagamentoJSON>($"{_urlWebServicePagamentos}?{urlParametrosFiltro}", string.Empty, string.Empty, string.Empty, string.Empty, false, new KeyValuePair<string, string>("Authorization", chaveSecreta));
            }
            catch (Exception ex)
            {
                throw new Exception("Ocorreu um erro ao consultar a movimentação de pagamentos da conciliadora de cartão.\n"
                    + ex.FullMessageException());
            }
        }

        public static ConciliadoraConsultaVendaJSON GetMovimentacaoVendas(string chaveAcesso, string chaveSecreta, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                if (string.IsNullOrEmpty(chaveAcesso) || string.IsNullOrEmpty(chaveSecreta))
                {
                    throw new Exception("Parâmetros da consulta não foram informados corretamente!");
                }

                // Same filter shape as the payment query, but the bounds apply to DataVenda.
                var urlParametrosFiltro = $"$filter=RefoID eq {chaveAcesso} and DataVenda ge {dataInicial:yyyy-MM-dd} and DataVenda le {dataFinal:yyyy-MM-dd}";

                return RestHelper.DoRequest<ConciliadoraConsultaVendaJSON>($"{_urlWebServiceVendas}?{urlParametrosFiltro}", string.Empty, string.Empty, string.Empty, string.Empty, false, new KeyValuePair<string, string>("Authorization", chaveSecreta));
            }
            catch (Exception ex)
            {
                // The validation error is caught here too, and the original exception survives
                // only as message text.
                throw new Exception("Ocorreu um erro ao consultar a movimentação de vendas da conciliadora de cartão.\n"
                    + ex.FullMessageException());
            }
        }

    }
}

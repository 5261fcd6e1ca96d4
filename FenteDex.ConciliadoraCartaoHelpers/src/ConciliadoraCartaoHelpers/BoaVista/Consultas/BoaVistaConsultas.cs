/*
 * Turns the numeric codes used by a card reconciliation service into readable Portuguese labels,
 * and fetches payment and sale movements from that service over REST. GetBandeira, GetOperadora
 * and GetProduto are independent switch tables. Each has its own sparse numbering and its own
 * fallback text, so an id only has meaning inside the table it belongs to. The two GetMovimentacao
 * methods share one shape: they check that the keys and store document are non-empty, build an XML
 * filter from the date range and the document's digits, and post it with RestHelper.PostXmlData to
 * the endpoint held in a static field. They return what that call yields as the response type.
 * Every failure inside them, including their own validation, reaches the caller as a plain
 * System.Exception whose message starts with a Portuguese context line.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using System.Linq;
using System.Xml.Linq;

namespace FenteDex.ConciliadoraCartaoHelpers.BoaVista.Consultas
{
    /// <summary>
    /// All members are static, and the class keeps no state besides the two endpoint fields. The
    /// three lookups are pure functions of their argument and can be called in any order, and the
    /// query methods need nothing set up beforehand.
    /// </summary>
    public static class BoaVistaConsultas
    {
        /// <summary>
        /// Endpoint read by GetMovimentacaoPagamentos at each call, so the value held at call time
        /// is the one used.
        /// </summary>
        private static string _urlWebServicePagamentos = "https://www.eextrato.com.br/conciliador/rest/retorno/v4/pagamento";
        /// <summary>
        /// Endpoint read by GetMovimentacaoVendas at each call. It is kept apart from the payment
        /// endpoint because the two queries send different filters to different paths.
        /// </summary>
        private static string _urlWebServiceVendas = "https://www.eextrato.com.br/conciliador/rest/retorno/v4/venda";


        /// <summary>
        /// Maps a numeric card brand id to a display label with a switch. Known ids are sparse: 1
        /// to 133 with many holes. Every other int, including 0 and negatives, reaches the default
        /// and gets a fixed fallback text, so the method never returns null and never throws.
        /// Labels may contain accented characters and spaces and are returned exactly as written.
        /// </summary>
        public static string GetBandeira(int bandeiraId)
        {
            // Each case returns immediately, so there is no fall-through, the order of the cases
            // has no effect, and an id matches at most one case.
            switch (bandeiraId)
            {
                // Ids 1 to 30 are consecutive. Below 1 only the default applies.
                case 1:
                    {
                        return "Visa";
                    }
                case 2:
                    {
                        return "MasterCard";
                    }
                case 3:
                    {
                        return "HiperCard";
                    }
                case 4:
                    {
                        return "CrediShop";
                    }
                case 5:
                    {
                        return "DinersClub";
                    }
                case 6:
                    {
                        return "FortBrasil";
                    }
                case 7:
                    {
                        return "Elo";
                    }
                case 8:
                    {
                        return "Cabal";
                    }
                case 9:
                    {
                        return "Amex";
                    }
                case 10:
                    {
                        return "Agiplan";
                    }
                case 11:
                    {
                        return "Aura";
                    }
                case 12:
                    {
                        return "Avista";
                    }
                case 13:
                    {
                        return "BaneseCard";
                    }
                case 14:
                    {
                        return "Credsystem";
                    }
                case 15:
                    {
                        return "CredZ";
                    }
                case 16:
                    {
                        return "CUP";
                    }
                case 17:
                    {
                        return "Discover";
                    }
                case 18:
                    {
                        return "Esplanada";
                    }
                case 19:
                    {
                        return "GoodCard";
                    }
                case 20:
                    {
                        return "LiberCard";
                    }
                case 21:
                    {
                        return "Sicredi";
                    }
                case 22:
                    {
                        return "Sodexo";
                    }
                case 23:
                    {
                        return "Sorocred";
                    }
                case 24:
                    {
                        return "Ticket Restaurante";
                    }
                case 25:
                    {
                        return "Ticket Car";
                    }
                case 26:
                    {
                        return "TriCard";
                    }
                case 27:
                    {
                        return "Diners";
                    }
                case 28:
                    {
                        return "BanesCard";
                    }
                case 29:
                    {
                        return "VR Benefícios";
                    }
                case 30:
                    {
                        return "ProtegeCard";
                    }
                // Ids 31 and 32 have no case, so GetBandeira(31) returns the fallback text. Ids 33
                // to 39 then follow in a row.
                case 33:
                    {
                        return "BanriCard";
                    }
                case 34:
                    {
                        return "VerdeCard";
                    }
                case 35:
                    {
                        return "BanriCompras";
                    }
                case 36:
                    {
                        return "Losango";
                    }
                case 37:
                    {
                        return "Dacasa";
                    }
                case 38:
                    {
                        return "Policard";
                    }
                case 39:
                    {
                        return "Comprocard";
                    }
                case 41:
                    {
                        return "Ticket Alimentação";
                    }
                // Id 40 is skipped, and ids 41 to 49 are consecutive.
                case 42:
                    {
                        return "Fancard";
                    }
                case 43:
                    {
                        return "Ecxcard";
                    }
                case 44:
                    {
                        return "Valecard";
                    }
                case 45:
                    {
                        return "Usecred";
                    }
                case 46:
                    {
                        return "Planvale";
                    }
                case 47:
                    {
                        return "Senff";
                    }
                case 48:
                    {
                        return "Abrapetite";
                    }
                case 49:
                    {
                        return "Bnb";
                    }
                // Ids 50 and 51 are unmatched and fall to the default.
                case 52:
                    {
                        return "Greencard";
                    }
                case 53:
                    {
                        return "Jcb";
                    }
                // After 53 the next case is 69, so ids 54 to 68 all return the fallback, as do 70
                // to 75 and 77.
                case 69:
                    {
                        return "Paypal";
                    }
                case 76:
                    {
                        return "Nutricash";
                    }
                case 78:
                    {
                        return "Verocheque";
                    }
                case 79:
                    {
                        return "Bigcard";
                    }
                // Ids 80, 82 and 83 have no case, while 84 to 89 run in a row.
                case 81:
                    {
                        return "Unik";
                    }
                case 84:
                    {
                        return "Mercado Livre";
                    }
                case 85:
                    {
                        return "MgCard";
                    }
                case 86:
                    {
                        return "Coopelife";
                    }
                case 87:
                    {
                        return "Brasilcard";
                    }
                case 88:
                    {
                        return "Boa Alimentação";
                    }
                case 89:
                    {
                        return "Valemais";
                    }
                // Ids 90 to 94 return the fallback text, and 95 to 98 are consecutive.
                case 95:
                    {
                        return "Dmcard";
                    }
                case 96:
                    {
                        return "Maxxcard";
                    }
                case 97:
                    {
                        return "Pagseguro";
                    }
                case 98:
                    {
                        return "Lecard";
                    }
                // Ids 99 to 101 are unmatched. After 104 the next id is 114, leaving 105 to 113
                // out.
                case 102:
                    {
                        return "Maxi cartão";
                    }
                case 103:
                    {
                        return "Onecard";
                    }
                case 104:
                    {
                        return "Safrapay";
                    }
                case 114:
                    {
                        return "Famillycard";
                    }
                case 115:
                    {
                        return "Seicon";
                    }
                case 116:
                    {
                        return "South America";
                    }
                case 117:
                    {
                        return "Usacard";
                    }
                case 118:
                    {
                        return "Vegascard";
                    }
                case 119:
                    {
                        return "Golden Farma";
                    }
                case 120:
                    {
                        return "Pago Livre";
                    }
                case 121:
                    {
                        return "Maxiscard";
                    }
                case 122:
                    {
                        return "Grandcard";
                    }
                // Id 123 has no case, and neither does 128 further down.
                case 124:
                    {
                        return "Safecard";
                    }
                case 125:
                    {
                        return "Global payments";
                    }
                case 126:
                    {
                        return "Fitcard";
                    }
                case 127:
                    {
                        return "Pagsimples";
                    }
                // This case and cases 130, 132 and 133 return the same texts as GetOperadora's 132
                // to 135, under different numbers. An id must therefore be read with the table it
                // came from, not with another one.
                case 129:
                    {
                        return "Soma Conta Digital";
                    }
                case 130:
                    {
                        return "Brasil Convênio";
                    }
                case 131:
                    {
                        return "Ourocard";
                    }
                case 132:
                    {
                        return "Acic";
                    }
                case 133:
                    {
                        return "Facisc";
                    }
                // Reached for every id without a case, for example 0, negatives, 31, 40, 54 to 68,
                // and anything above 133. It returns fixed text rather than null or an exception,
                // so a caller that needs to detect an unknown brand must compare against this
                // exact string. It differs from the fallback texts of GetOperadora and GetProduto.
                default:
                    {
                        return "Bandeira Não Identificada";
                    }
            }
        }

        /// <summary>
        /// Asks the remote service for the payment movements of one store between two payment
        /// dates. The store is identified by cnpj reduced to its digits, and the two keys are
        /// handed to RestHelper.PostXmlData beside the XML body. The result is whatever that call
        /// returns as BoaVistaPagamentosRetornoResponse. Dates are sent as calendar days only, and
        /// neither their order nor the width of the range is checked here.
        /// </summary>
        public static BoaVistaPagamentosRetornoResponse GetMovimentacaoPagamentos(string chaveAcesso, string chaveSecreta, string cnpj, DateTime dataInicial, DateTime dataFinal)
        {
            // The try block also encloses the validation below. The parameter error it throws is
            // therefore caught by the handler at the end and reaches the caller wrapped, never on
            // its own.
            try
            {
                // Only null or empty text is rejected. A key made of spaces passes, and a cnpj
                // such as "abc" passes here yet produces an empty codigoLoja below, because it
                // holds no digits.
                if (string.IsNullOrEmpty(chaveAcesso) || string.IsNullOrEmpty(chaveSecreta) || string.IsNullOrEmpty(cnpj))
                {
                    throw new Exception("Parâmetros da consulta não foram informados corretamente!");
                }

                // Builds one Filtro root whose children appear in this order, with tipoArquivo and
                // tipoVenda always 1. Each date is formatted as yyyy-MM-dd, so any time of day is
                // dropped. codigoLoja keeps only the characters for which char.IsDigit is true:
                // "12.345.678/0001-99" becomes "12345678000199". char.IsDigit also accepts decimal
                // digits from other Unicode scripts, which are kept as they are.
                var xmlBody = new XDocument(
                    new XElement("Filtro",
                        new XElement("tipoArquivo", 1),
                        new XElement("tipoVenda", 1),
                        new XElement("dataPagamentoInicio", dataInicial.ToString("yyyy-MM-dd")),
                        new XElement("dataPagamentoFim", dataFinal.ToString("yyyy-MM-dd")),
                        new XElement("codigoLoja", new string(cnpj.Where(char.IsDigit).ToArray()))));
                // The XDocument is turned into text with the GetXMLAsString extension, whereas the
                // sales query uses XDocument.ToString. chaveAcesso and chaveSecreta go after the
                // body as name/value pairs whose names match the parameter names.
                return RestHelper.PostXmlData<BoaVistaPagamentosRetornoResponse>(
                    _urlWebServicePagamentos,
                    xmlBody.GetXMLAsString(),
                    new KeyValuePair<string, string>("chaveAcesso", chaveAcesso),
                    new KeyValuePair<string, string>("chaveSecreta", chaveSecreta));
            }
            catch (Exception ex)
            {
                // Catches every exception, validation failure included, and throws a new
                // System.Exception. Its message is this payment-specific line, a newline, then the
                // text FullMessageException builds from the caught exception. The caught exception
                // is not set as InnerException, so its type and stack trace survive only in that
                // text, and callers cannot catch a narrower exception type.
                throw new Exception("Ocorreu um erro ao consultar a movimentação de pagamentos da conciliadora de cartão.\n"
                    + ex.FullMessageException());
            }
        }

        /// <summary>
        /// Same flow as GetMovimentacaoPagamentos, but for sales: it posts to the sales endpoint,
        /// filters on sale dates and returns BoaVistaVendasRetornoResponse. The filter has no
        /// tipoArquivo or tipoVenda element, so only the dates and the store code narrow the query.
        /// </summary>
        public static BoaVistaVendasRetornoResponse GetMovimentacaoVendas(string chaveAcesso, string chaveSecreta, string cnpj, DateTime dataInicial, DateTime dataFinal)
        {
            // As in the payment query, the try covers validation as well, so the parameter error
            // below also comes back wrapped in the sales message.
            try
            {
                // Same rule as the payment query: null or empty keys or cnpj are refused,
                // whitespace passes, and the dates are neither compared nor limited.
                if (string.IsNullOrEmpty(chaveAcesso) || string.IsNullOrEmpty(chaveSecreta) || string.IsNullOrEmpty(cnpj))
                {
                    throw new Exception("Parâmetros da consulta não foram informados corretamente!");
                }

                // Three children under Filtro: dataVendaInicio, dataVendaFim and codigoLoja. Dates
                // become yyyy-MM-dd text with the time discarded, so a start and end on the same
                // day at any hours ask for that single day. codigoLoja is the digit-only cnpj,
                // built exactly as in the payment filter.
                var xmlBody = new XDocument(
                    new XElement("Filtro",
                        new XElement("dataVendaInicio", dataInicial.ToString("yyyy-MM-dd")),
                        new XElement("dataVendaFim", dataFinal.ToString("yyyy-MM-dd")),
                        new XElement("codigoLoja", new string(cnpj.Where(char.IsDigit).ToArray()))));

                // Serializes with XDocument.ToString, which writes the element tree without an XML
                // declaration and with indentation. The payment query goes through GetXMLAsString
                // instead, so the two request bodies are produced by different routines. The same
                // two keys follow as name/value pairs.
                return RestHelper.PostXmlData<BoaVistaVendasRetornoResponse>(
                    _urlWebServiceVendas,
                    xmlBody.ToString(),
                    new KeyValuePair<string, string>("chaveAcesso", chaveAcesso),
                    new KeyValuePair<string, string>("chaveSecreta", chaveSecreta));
            }
            catch (Exception ex)
            {
                // Wraps every failure in a plain System.Exception with the sales-specific line and
                // the FullMessageException text. As in the payment query, the original exception
                // object is not attached.
                throw new Exception("Ocorreu um erro ao consultar a movimentação de vendas da conciliadora de cartão.\n"
                    + ex.FullMessageException());
            }
        }

        /// <summary>
        /// Maps a numeric operator id to a label. Its numbering is separate from GetBandeira's, so
        /// the same label can sit under different numbers: GetBandeira(22) and GetOperadora(17)
        /// return identical text, as do GetBandeira(129) and GetOperadora(132). Unknown ids get
        /// this table's own fallback text, never null.
        /// </summary>
        public static string GetOperadora(int operadoraId)
        {
            switch (operadoraId)
            {
                // Ids 1 to 4 have cases but 5 does not, so GetOperadora(5) returns the fallback
                // text.
                case 1:
                    {
                        return "Amex";
                    }
                case 2:
                    {
                        return "Cielo";
                    }
                case 3:
                    {
                        return "CrediShop";
                    }
                case 4:
                    {
                        return "FortBrasil";
                    }
                // From 6 the ids run without gaps up to 30. Id 31 is absent, and numbering resumes
                // at 32.
                case 6:
                    {
                        return "RedeCard";
                    }
                case 7:
                    {
                        return "Santander";
                    }
                case 8:
                    {
                        return "GoodCard";
                    }
                case 9:
                    {
                        return "LiberCard";
                    }
                case 10:
                    {
                        return "Elavon";
                    }
                case 11:
                    {
                        return "BaneseCard";
                    }
                case 12:
                    {
                        return "Ticket";
                    }
                case 13:
                    {
                        return "FirstData";
                    }
                case 14:
                    {
                        return "Avista";
                    }
                case 15:
                    {
                        return "TriCard";
                    }
                case 16:
                    {
                        return "Cetelem";
                    }
                case 17:
                    {
                        return "Sodexo";
                    }
                case 18:
                    {
                        return "VR Benefícios";
                    }
                case 19:
                    {
                        return "ProtegeCard";
                    }
                case 20:
                    {
                        return "Vero";
                    }
                case 21:
                    {
                        return "Losango";
                    }
                case 22:
                    {
                        return "Dacasa";
                    }
                case 23:
                    {
                        return "Policard";
                    }
                case 24:
                    {
                        return "Valecard";
                    }
                case 25:
                    {
                        return "Comprocard";
                    }
                case 26:
                    {
                        return "Fancard";
                    }
                case 27:
                    {
                        return "Ecxcard";
                    }
                case 28:
                    {
                        return "Banescard";
                    }
                case 29:
                    {
                        return "Cabal";
                    }
                case 30:
                    {
                        return "Usecred";
                    }
                case 32:
                    {
                        return "Planvale";
                    }
                case 33:
                    {
                        return "Abrapetite";
                    }
                case 34:
                    {
                        return "Senff";
                    }
                // Id 36 is skipped. After 37 the next id is 41, so 38 to 40 fall to the default.
                case 35:
                    {
                        return "Stone";
                    }
                case 37:
                    {
                        return "Bnb";
                    }
                case 41:
                    {
                        return "Banricard";
                    }
                case 42:
                    {
                        return "Greencard";
                    }
                // Ids 43 to 46 and 48 to 62 have no case, and the next id after 47 is 63.
                case 47:
                    {
                        return "Paypal";
                    }
                case 63:
                    {
                        return "Nutricash";
                    }
                // Ids 64 and 67 are missing, while 68 to 74 are consecutive.
                case 65:
                    {
                        return "Verocheque";
                    }
                case 66:
                    {
                        return "Bigcard";
                    }
                case 68:
                    {
                        return "Unik";
                    }
                case 69:
                    {
                        return "Mercadolivre";
                    }
                case 70:
                    {
                        return "Mgcard";
                    }
                case 71:
                    {
                        return "Coopelife";
                    }
                case 72:
                    {
                        return "Brasilcard";
                    }
                case 73:
                    {
                        return "Credsystem";
                    }
                case 74:
                    {
                        return "Boa Alimentação";
                    }
                // Ids 75 and 76 are missing. After 79 come 82 and 84, leaving 80, 81 and 83
                // unmatched.
                case 77:
                    {
                        return "Valemais";
                    }
                case 78:
                    {
                        return "Dmcard";
                    }
                case 79:
                    {
                        return "Maxcard";
                    }
                case 82:
                    {
                        return "Pagseguro";
                    }
                case 84:
                    {
                        return "Direcfacil";
                    }
                // Ids 85 to 94 fall to the default. After 95 come 98 and 100, so 96, 97 and 99 are
                // unmatched.
                case 95:
                    {
                        return "Lecard";
                    }
                case 98:
                    {
                        return "SevenPdv";
                    }
                case 100:
                    {
                        return "Verdecard";
                    }
                case 103:
                    {
                        return "Maxi Cartão";
                    }
                // Ids 101 and 102 are skipped. Ids 103 to 107 and 110 to 113 are consecutive,
                // leaving 108 and 109 out.
                case 104:
                    {
                        return "Onecard";
                    }
                case 105:
                    {
                        return "Safrapay";
                    }
                case 106:
                    {
                        return "Famillycard";
                    }
                case 107:
                    {
                        return "Seicon";
                    }
                case 110:
                    {
                        return "Sipag";
                    }
                case 111:
                    {
                        return "Payu";
                    }
                case 112:
                    {
                        return "Vegascard";
                    }
                case 113:
                    {
                        return "Usacard";
                    }
                // Ids 114 and 115 are missing, and 116 to 119 run in a row. The next id is 127, so
                // 120 to 126 are unmatched.
                case 116:
                    {
                        return "South america";
                    }
                case 117:
                    {
                        return "Pago livre";
                    }
                case 118:
                    {
                        return "Goldenfarma";
                    }
                case 119:
                    {
                        return "Maxiscard";
                    }
                case 127:
                    {
                        return "Grancard";
                    }
                case 128:
                    {
                        return "Fitcard";
                    }
                case 129:
                    {
                        return "Credz";
                    }
                case 130:
                    {
                        return "Safecard";
                    }
                // Id 131 has no case, and 132 to 135 close the table.
                case 132:
                    {
                        return "Soma Conta Digital";
                    }
                case 133:
                    {
                        return "Brasil Convênio";
                    }
                case 134:
                    {
                        return "Acic";
                    }
                case 135:
                    {
                        return "Facisc";
                    }
                // Any id not listed, including 0, negatives and everything above 135, returns this
                // fixed text. It differs from the fallback of the other two lookups, so a caller
                // testing for unknown ids must use the string from the matching table.
                default:
                    {
                        return "Operadora Não Identificada";
                    }
            }
        }

        /// <summary>
        /// Maps a product id to a label, using the sparsest numbering of the three tables. After a
        /// low block up to 18 it jumps to 59 and 191, then to a long range from 338 to 650 with
        /// many holes. A few labels are returned by two different ids, so a label cannot be turned
        /// back into a single id.
        /// </summary>
        public static string GetProduto(int produtoId)
        {
            switch (produtoId)
            {
                // Ids 1 to 11 are consecutive. Ids 12 and 15 to 17 have no case, so GetProduto(12)
                // returns the fallback.
                case 1:
                    {
                        return "Visa";
                    }
                case 2:
                    {
                        return "Visa Electron";
                    }
                case 3:
                    {
                        return "Visa Vale Refeição";
                    }
                case 4:
                    {
                        return "Visa Vale Alimentação";
                    }
                case 5:
                    {
                        return "Visa Vale Flex";
                    }
                case 6:
                    {
                        return "Mastecard";
                    }
                case 7:
                    {
                        return "RedeShop";
                    }
                case 8:
                    {
                        return "Hipercard";
                    }
                case 9:
                    {
                        return "Amex";
                    }
                case 10:
                    {
                        return "Credishop";
                    }
                case 11:
                    {
                        return "Sodexo";
                    }
                case 13:
                    {
                        return "Goodcard";
                    }
                case 14:
                    {
                        return "Aura";
                    }
                case 18:
                    {
                        return "Diners Club";
                    }
                // Ids 19 to 58 are unmatched. After 59 the next case is 191, so every id from 60
                // to 190 returns the fallback.
                case 59:
                    {
                        return "Alelo Auto";
                    }
                case 191:
                    {
                        return "Ticket Restaurante";
                    }
                // Ids 192 and 193 are skipped, and 194 to 200 form a run. Nothing then matches
                // until 338.
                case 194:
                    {
                        return "Elo Vale Refeição";
                    }
                case 195:
                    {
                        return "Elo Vale Alimentação";
                    }
                case 196:
                    {
                        return "Elo Crédito";
                    }
                case 197:
                    {
                        return "Elo Débito a vista";
                    }
                case 198:
                    {
                        return "Elo loja";
                    }
                case 199:
                    {
                        return "Crédito a vista Diners";
                    }
                case 200:
                    {
                        return "Diners Loja";
                    }
                case 338:
                    {
                        return "Cabal débito";
                    }
                case 339:
                    {
                        return "Cabal Crédito";
                    }
                case 340:
                    {
                        return "Fortbrasil";
                    }
                // Id 341 has no case, and neither does 345 below.
                case 342:
                    {
                        return "Visa Crediário";
                    }
                case 343:
                    {
                        return "Maestro";
                    }
                case 344:
                    {
                        return "Sorocred";
                    }
                case 346:
                    {
                        return "Avista Crédito";
                    }
                case 347:
                    {
                        return "Elo Credíario";
                    }
                case 348:
                    {
                        return "Elo Construcard";
                    }
                case 349:
                    {
                        return "Credsystem";
                    }
                case 350:
                    {
                        return "Sicredi Débito";
                    }
                case 351:
                    {
                        return "Alelo Elo Refeição";
                    }
                case 352:
                    {
                        return "Libercard";
                    }
                case 353:
                    {
                        return "Agiplan Rotativo";
                    }
                case 354:
                    {
                        return "Saque com cartão de débito Visa";
                    }
                case 355:
                    {
                        return "Alelo Alimentação Elo";
                    }
                // Returns the same text as case 344, so two ids lead to one label here. Ids 356
                // and 357 are unmatched.
                case 358:
                    {
                        return "Sorocred";
                    }
                case 359:
                    {
                        return "Agiplan Loja";
                    }
                case 360:
                    {
                        return "Credz Crédito a vista";
                    }
                case 361:
                    {
                        return "JCB";
                    }
                case 362:
                    {
                        return "Credz Loja";
                    }
                case 363:
                    {
                        return "Discover Crédito a vista";
                    }
                case 364:
                    {
                        return "Carnê Visa Electron";
                    }
                case 365:
                    {
                        return "Mastercard Minha Casa Melhor";
                    }
                case 366:
                    {
                        return "Banesecard Débito";
                    }
                case 367:
                    {
                        return "Elo Minha Casa Melhor";
                    }
                case 368:
                    {
                        return "CUP";
                    }
                // Ids 369 and 370 are skipped, as are 378 to 383 after this run.
                case 371:
                    {
                        return "Visa Crédito Conversor de Moeda";
                    }
                case 372:
                    {
                        return "Mastercard Crédito Conversor de Moeda";
                    }
                case 373:
                    {
                        return "Banesecard Crédito";
                    }
                case 374:
                    {
                        return "FCO Investimento";
                    }
                case 375:
                    {
                        return "Hipercard Débito";
                    }
                case 376:
                    {
                        return "Ticket Car";
                    }
                case 377:
                    {
                        return "Avista Débito";
                    }
                case 384:
                    {
                        return "Goodcard Crédito";
                    }
                case 385:
                    {
                        return "Goodcard Débito";
                    }
                case 386:
                    {
                        return "Goodcard Voucher";
                    }
                case 387:
                    {
                        return " Sodexo Refeição";
                    }
                case 388:
                    {
                        return "Alimentação Sodexo";
                    }
                case 389:
                    {
                        return "Premium Pass";
                    }
                case 390:
                    {
                        return "Gift Pass";
                    }
                case 391:
                    {
                        return "Cultura Pass";
                    }
                // Ids 392 to 399 have no case. From 400 the ids run to 408, skip 409, and continue
                // from 410.
                case 400:
                    {
                        return "Combustível";
                    }
                case 401:
                    {
                        return "Controle de Frota";
                    }
                case 402:
                    {
                        return "Alimentação Protegecard";
                    }
                case 403:
                    {
                        return "Banricompras Crédito";
                    }
                case 404:
                    {
                        return "Banricompras Débito";
                    }
                case 405:
                    {
                        return "Banricard Crédito";
                    }
                case 406:
                    {
                        return "Banricard Débito";
                    }
                case 407:
                    {
                        return "Verdecard Crédito";
                    }
                case 408:
                    {
                        return "Verdecard Débito";
                    }
                case 410:
                    {
                        return "DaCasa Crédito";
                    }
                case 411:
                    {
                        return "DaCasa Débito";
                    }
                case 412:
                    {
                        return "Master Carnê";
                    }
                case 413:
                    {
                        return "Elo Carnê";
                    }
                case 414:
                    {
                        return "Policard Crédito";
                    }
                case 415:
                    {
                        return "Policard Débito";
                    }
                case 416:
                    {
                        return "Elo Cultrura";
                    }
                case 417:
                    {
                        return "Comprocard Crédito";
                    }
                case 418:
                    {
                        return "Comprocard Débito";
                    }
                case 419:
                    {
                        return "Fancard Crédito";
                    }
                case 420:
                    {
                        return "Ticket Alimentação";
                    }
                // Id 421 is skipped, and further on 433 and 436 to 443 are also absent.
                case 422:
                    {
                        return "Ecx Card Alimentação";
                    }
                case 423:
                    {
                        return "Ecx Card Combustível";
                    }
                case 424:
                    {
                        return "Ecx Card Saúde Farmácia";
                    }
                case 425:
                    {
                        return "Ecx Card Convênio";
                    }
                case 426:
                    {
                        return "Ecx Card Bônus";
                    }
                case 427:
                    {
                        return "Ecx Card Crédito";
                    }
                case 428:
                    {
                        return "Banescard Crédito";
                    }
                case 429:
                    {
                        return "Banescard Débito";
                    }
                case 430:
                    {
                        return "Valecard Crédito";
                    }
                case 431:
                    {
                        return "Valecard Débito";
                    }
                case 432:
                    {
                        return "Alelo Visa Alimentação";
                    }
                case 434:
                    {
                        return "Usecred Crédito";
                    }
                case 435:
                    {
                        return "Usecred Débito";
                    }
                case 444:
                    {
                        return "Planvale Crédito";
                    }
                case 445:
                    {
                        return "Planvale Débito";
                    }
                // Case 543 returns the same text as this one. Ids 446 to 448 have no case.
                case 449:
                    {
                        return "Senff Crédito";
                    }
                case 450:
                    {
                        return "Senff Débito";
                    }
                case 451:
                    {
                        return "Abrapetite Crédito";
                    }
                case 452:
                    {
                        return "Abrapetite Débito";
                    }
                case 453:
                    {
                        return "Alelo Alimentação Visa";
                    }
                // Ids 454 and 460 have no case.
                case 455:
                    {
                        return "BNB Refeição";
                    }
                case 456:
                    {
                        return "BNB Alimentação";
                    }
                case 457:
                    {
                        return "Ticket Cultura";
                    }
                case 458:
                    {
                        return "Greencard Crédito";
                    }
                case 459:
                    {
                        return "Greencard Débito";
                    }
                case 461:
                    {
                        return "Cabal Refeição";
                    }
                case 462:
                    {
                        return "Policard Alimentação";
                    }
                case 463:
                    {
                        return "Losango Crédito";
                    }
                case 464:
                    {
                        return "Losango Débito";
                    }
                case 465:
                    {
                        return "Calcard Crédito";
                    }
                case 466:
                    {
                        return "Calcard Débito";
                    }
                case 467:
                    {
                        return "Sorocred Crédito";
                    }
                case 468:
                    {
                        return "Paypal";
                    }
                // Id 469 is skipped, and 470 to 486 are consecutive. Id 487 is then missing.
                case 470:
                    {
                        return "Cabal Alimentação";
                    }
                case 471:
                    {
                        return "Sesimax Crédito";
                    }
                case 472:
                    {
                        return "Personal Alimentação";
                    }
                case 473:
                    {
                        return "Personal Refeição";
                    }
                case 474:
                    {
                        return "Personalcard Crédito";
                    }
                case 475:
                    {
                        return "Valeshop Débito";
                    }
                case 476:
                    {
                        return "Nutricash Crédito";
                    }
                case 477:
                    {
                        return "Nutricash Débito";
                    }
                case 478:
                    {
                        return "Nutricash Alimentação";
                    }
                case 479:
                    {
                        return "Elo Agro Débito";
                    }
                case 480:
                    {
                        return "Abrapatite Voucher";
                    }
                case 481:
                    {
                        return "Avista Voucher";
                    }
                case 482:
                    {
                        return "Calcard Voucher";
                    }
                case 483:
                    {
                        return "Ecx Card Voucher";
                    }
                case 484:
                    {
                        return "Planvale Voucher";
                    }
                case 485:
                    {
                        return "Valecard Voucher";
                    }
                case 486:
                    {
                        return "Banricard Voucher";
                    }
                case 488:
                    {
                        return "Personalicard Voucher";
                    }
                case 489:
                    {
                        return "Sesimax Voucher";
                    }
                case 490:
                    {
                        return "Valeshop Voucher";
                    }
                case 491:
                    {
                        return "Comprocard Voucher";
                    }
                case 492:
                    {
                        return "Ibicartões Crédito";
                    }
                case 493:
                    {
                        return "Ibicartões Débito";
                    }
                case 494:
                    {
                        return "Ibicartões Alimentação";
                    }
                case 495:
                    {
                        return "Verocheque Crédito";
                    }
                case 496:
                    {
                        return "Verocheque Débito";
                    }
                case 497:
                    {
                        return "Verocheque Alimentação";
                    }
                case 498:
                    {
                        return "Bigcard Crédito";
                    }
                case 499:
                    {
                        return "Bigcard Débito";
                    }
                case 500:
                    {
                        return "Bigcard Alimentação";
                    }
                case 501:
                    {
                        return "VR Mamãe";
                    }
                // Ids 502 to 504 fall to the default. In the next stretch, 512, 521, 525, 529 and
                // 530 are also absent.
                case 505:
                    {
                        return "Unik Crédito";
                    }
                case 506:
                    {
                        return "Unik Débito";
                    }
                case 507:
                    {
                        return "Unik Alimentação";
                    }
                case 508:
                    {
                        return "Redeuze Crédito";
                    }
                case 509:
                    {
                        return "Redeuze Débito";
                    }
                case 510:
                    {
                        return "Redeuze Voucher";
                    }
                case 511:
                    {
                        return "Elo Agro Investimento";
                    }
                case 513:
                    {
                        return "Mgcard Crédito";
                    }
                case 514:
                    {
                        return "Mgcard Débito";
                    }
                case 515:
                    {
                        return "Mgcard Voucher";
                    }
                case 516:
                    {
                        return "Cooplife Crédito";
                    }
                case 517:
                    {
                        return "Cooplife Débito";
                    }
                case 518:
                    {
                        return "Cooplife Voucher";
                    }
                case 519:
                    {
                        return "Brasilcard Crédito";
                    }
                case 520:
                    {
                        return "Brasilcard Voucher";
                    }
                case 522:
                    {
                        return "Boa Alimentação Crédito";
                    }
                case 523:
                    {
                        return "Boa Alimentação Débito";
                    }
                case 524:
                    {
                        return "Boa Alimentação Voucher";
                    }
                case 526:
                    {
                        return "Valemais Débito";
                    }
                case 527:
                    {
                        return "Valemais Crédito";
                    }
                case 528:
                    {
                        return "Valemais Voucher";
                    }
                case 531:
                    {
                        return "Agro Custeio";
                    }
                case 532:
                    {
                        return "DMcard Crédito";
                    }
                case 533:
                    {
                        return "DMcard Débito";
                    }
                case 534:
                    {
                        return "DMcard Voucher";
                    }
                // Ids 535 to 538 and 542 are unmatched.
                case 539:
                    {
                        return "Maxxcard Crédito";
                    }
                case 540:
                    {
                        return "Maxxcard Débito";
                    }
                case 541:
                    {
                        return "Maxxcard Voucher";
                    }
                // Same text as case 449, so the label alone does not tell which of the two ids was
                // received.
                case 543:
                    {
                        return "Senff Crédito";
                    }
                case 544:
                    {
                        return "Lecard Crédito";
                    }
                case 545:
                    {
                        return "Lecard Débito";
                    }
                case 546:
                    {
                        return "Lecard Voucher";
                    }
                case 547:
                    {
                        return "Lecard Pré-pago";
                    }
                case 548:
                    {
                        return "Banricompras Pré-datado";
                    }
                // Id 549 is skipped, as are 551 and 552 after this case.
                case 550:
                    {
                        return "Visa Electron Pré-datado";
                    }
                case 553:
                    {
                        return "Maxi Crédito";
                    }
                case 554:
                    {
                        return "Maxi Débito";
                    }
                case 555:
                    {
                        return "Maxi Voucher";
                    }
                case 556:
                    {
                        return "BNB Crédito";
                    }
                case 557:
                    {
                        return "BNB Débito";
                    }
                case 559:
                    {
                        return "Nutricash Refeição";
                    }
                case 560:
                    {
                        return "Nutricash Multi";
                    }
                case 561:
                    {
                        return "Nutricash Premium";
                    }
                // Ids 558 and 562 are absent. After 564 the next id is 569, leaving 565 to 568
                // unmatched.
                case 563:
                    {
                        return "Convênio Onecard Crédito";
                    }
                case 564:
                    {
                        return "Crédito Digital";
                    }
                case 569:
                    {
                        return "Onecard Alimentação";
                    }
                case 570:
                    {
                        return "Onecard Crédito";
                    }
                case 571:
                    {
                        return "Onecard Débito";
                    }
                case 572:
                    {
                        return "Policard Voucher";
                    }
                case 573:
                    {
                        return "Safrapay Débito";
                    }
                case 574:
                    {
                        return "Safrapay Crédito";
                    }
                case 575:
                    {
                        return "Famillycard Crédito";
                    }
                case 576:
                    {
                        return "Famillycard Débito";
                    }
                case 577:
                    {
                        return "Famillycard Voucher";
                    }
                case 578:
                    {
                        return "Seicon Débito";
                    }
                case 579:
                    {
                        return "Seicon Crédito";
                    }
                // Returns the same text as case 578, with case 579 in between.
                case 580:
                    {
                        return "Seicon Débito";
                    }
                case 581:
                    {
                        return "Banescard Crédito a vista";
                    }
                case 582:
                    {
                        return "Banescard Crédito loja";
                    }
                case 583:
                    {
                        return "Agiplan";
                    }
                // Id 584 is missing, 585 to 594 are consecutive, and 595 is skipped.
                case 585:
                    {
                        return "South America Credito";
                    }
                case 586:
                    {
                        return "South America Débito";
                    }
                case 587:
                    {
                        return "South America Voucher";
                    }
                case 588:
                    {
                        return "Usacard Crédito";
                    }
                case 589:
                    {
                        return "Usacard Débito";
                    }
                case 590:
                    {
                        return "Usacard Voucher";
                    }
                case 591:
                    {
                        return "Usacard Pré-pago";
                    }
                case 592:
                    {
                        return "Vegascard Crédito";
                    }
                case 593:
                    {
                        return "Vegascard Débito";
                    }
                case 594:
                    {
                        return "Vegascard Voucher";
                    }
                case 596:
                    {
                        return "Sorocred Refeição";
                    }
                case 597:
                    {
                        return "Convênio Sorocred";
                    }
                case 598:
                    {
                        return "Alimentação Sorocred";
                    }
                // Ids 599 to 602 have no case, and neither do 606 and 607.
                case 603:
                    {
                        return "Goldenfarma Débito";
                    }
                case 604:
                    {
                        return "Goldenfarma Crédito";
                    }
                case 605:
                    {
                        return "Goldenfarma Voucher";
                    }
                case 608:
                    {
                        return "Grancard Crédito";
                    }
                case 609:
                    {
                        return "Grancard Débito";
                    }
                case 610:
                    {
                        return "Fiatcard Débito";
                    }
                case 611:
                    {
                        return "Fiatcard Crédito";
                    }
                case 612:
                    {
                        return "Fiatcard Voucher";
                    }
                case 613:
                    {
                        return "Banricard Refeição";
                    }
                case 614:
                    {
                        return "Banricard Alimentação";
                    }
                case 615:
                    {
                        return "Banricard Empresarial";
                    }
                case 616:
                    {
                        return "Safecard Crédito";
                    }
                case 617:
                    {
                        return "Safecard Débito";
                    }
                case 618:
                    {
                        return "Safecard Voucher";
                    }
                // Ids 619 to 627 fall to the default, and 629 is missing before the final run from
                // 630 to 650.
                case 628:
                    {
                        return "Safecard Pré-pago";
                    }
                case 630:
                    {
                        return "Visa Pedágio";
                    }
                case 631:
                    {
                        return "Fitcard Débito";
                    }
                case 632:
                    {
                        return "Fitcard Crédito";
                    }
                case 633:
                    {
                        return "Fitcard Voucher";
                    }
                case 634:
                    {
                        return "Pagsimple Crédito";
                    }
                case 635:
                    {
                        return "Pagsimple Débito";
                    }
                case 636:
                    {
                        return "Pagsimple Voucher";
                    }
                case 637:
                    {
                        return "Soma Conta Digital Crédito";
                    }
                case 638:
                    {
                        return "Soma Conta Digital Débito";
                    }
                case 639:
                    {
                        return "JCB Loja";
                    }
                case 640:
                    {
                        return "JCB Crédito a vista";
                    }
                case 641:
                    {
                        return "BrasilConvênio Débito";
                    }
                case 642:
                    {
                        return "BrasilConvênio Crédito";
                    }
                case 643:
                    {
                        return "BrasilConvênio Voucher";
                    }
                case 644:
                    {
                        return "Ourocard Agro Débito";
                    }
                case 645:
                    {
                        return "Ourocard Agro Custeio + Débito";
                    }
                case 646:
                    {
                        return "Ourocard Agro Investimento + Débito";
                    }
                case 647:
                    {
                        return "Ourocard Agro Custeio";
                    }
                case 648:
                    {
                        return "Ourocard Agro Investimento";
                    }
                case 649:
                    {
                        return "ACIC";
                    }
                case 650:
                    {
                        return "FACISC";
                    }
                default:
                    {
                        // Every id outside the listed cases, including 0, negatives and anything
                        // above 650, gets this fixed text instead of null or an exception.
                        return "Produto Não Identificado";
                    }
            }
        }
    }
}

/*
 * Holds the data for the terminal named by IdTerminal: the employee, the loyalty-program client,
 * lists of clients, sales and payments, and the sale and IdNF ids. The constructor starts each
 * list empty, so callers can add to them without null checks. The Get_Cliente_ properties pick
 * clients out of Armaz_Clientes by their eOrigem.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.DocumentosVendas.PosCard;
using FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy;

namespace FenteDex.BaseModels.DocumentosVendas.PosCardData
{
    public class PosCardData
    {
        public string IdTerminal { get; set; }
        public ProxyFuncionarios Armaz_Funcionario { get; set; }
        public ProxyClientesCad Armaz_ProgramaFidelidade { get; set; }

        public List<ProxyClientesCad> Armaz_Clientes { get; set; }
        public List<ProxyVendas> Armaz_Vendas { get; set; }
        public List<ProxyPagamento> Armaz_Pagamentos { get; set; }
        public long IdCodigoVenda { get; set; }
        public long IdNF { get; set; }
        public string IdModeloNF { get; set; }

        /// <summary>
        /// Builds a new list on every read, so a caller that changes it affects no one else. It
        /// holds seven payment forms, Pix among them.
        /// </summary>
        public static List<enum_BeltaDex_FormasPgto> PagtoCard
        {
            get
            {
                return new List<enum_BeltaDex_FormasPgto>
                {
                        enum_BeltaDex_FormasPgto.Cartao_Credito,
                        enum_BeltaDex_FormasPgto.Cartao_Credito_Parc,
                        enum_BeltaDex_FormasPgto.Cartao_Debito,
                        enum_BeltaDex_FormasPgto.Carteira_Digital,
                        enum_BeltaDex_FormasPgto.Cartao_Voucher,
                        enum_BeltaDex_FormasPgto.Cartao_Combustivel,
                        enum_BeltaDex_FormasPgto.Pix
                };
            }
        }

        /// <summary>
        /// Each of these getters returns the last client added with the given origin, or null when
        /// the list is null or has no match. JsonIgnore keeps these derived values out of the
        /// serialized output.
        /// </summary>
        [JsonIgnore] 
        public ProxyClientesCad Get_Cliente_Especial => Armaz_Clientes?.LastOrDefault(a => a.eOrigem == enum_TipoEntidade.ClienteEspecial) ?? null;
        [JsonIgnore]
        public ProxyClientesCad Get_Cliente_Nominal => Armaz_Clientes?.LastOrDefault(a => a.eOrigem == enum_TipoEntidade.ClienteNominal) ?? null;
        [JsonIgnore]
        public ProxyClientesCad Get_Cliente_Requisicao => Armaz_Clientes?.LastOrDefault(a => a.eOrigem == enum_TipoEntidade.ClienteRequisicao) ?? null;

        public PosCardData()
        {
            Armaz_Clientes = new List<ProxyClientesCad>();
            Armaz_Vendas = new List<ProxyVendas>();
            Armaz_Pagamentos = new List<ProxyPagamento>();
        }
    }
}

/*
 * Holds the data printed on a consumer invoice receipt and derives the note text blocks and an
 * estimated receipt height from it. The constructor creates every sub-model and list, so callers
 * and the height estimate can add to or loop over them without null checks. TextoAdicionalFisco
 * and TextoAdicional turn semicolon-separated note entries into separate lines. CalculaSpace80mm
 * adds fixed section heights to per-product, per-payment and per-text-line amounts. It calls
 * TextoComplementar and TextoAdicional, so its estimate is based on the same note text those
 * methods return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo
{
    public class vm_NFCe
    {
        public long NfNumero { get; set; }

        public long NfSerie { get; set; }

        public string IDVenda { get; set; }

        public string Frentistas { get; set; }

        public string MensagemPromocional { get; set; }

        public string NaturezaOperacao { get; set; }

        public bool IsReadInfAdicionalXml { get; set; }

        public string InformacoesFisco { get; set; }

        public string InformacoesAdicionais { get; set; }

        public string InformacoesComplementar { get; set; }

        public string InformacoesMensagemPromocional { get; set; }

        public DateTime? DataHoraEmissao { get; set; }

        public DateTime? DataSaidaEntrada { get; set; }

        public DateTime? DataHoraRecto { get; set; }

        public TimeSpan? HoraSaidaEntrada { get; set; }

        public EmpresaViewModel Emitente { get; set; }

        public EmpresaViewModel Destinatario { get; set; }

        public FormaEmissao TipoEmissao { get; set; }

        public string ProtocoloAutorizacao { get; set; }

        public List<DuplicataViewModel> Duplicatas { get; set; }

        public TransportadoraViewModel Transportadora { get; set; }

        public CalculoImpostoViewModel CalculoImposto { get; set; }

        public List<EventosViewModel> Eventos { get; set; }

        public List<ProdutoViewModel> Produtos { get; set; }

        public CalculoIssqnViewModel CalculoIssqn { get; set; }

        public List<PagamentoViewModel> Pagamentos { get; set; }

        public double valorTroco { get; set; }

        public string ChaveAcesso { get; set; }

        public string UrlConsultaChaveAcesso { get; set; }

        public string UrlConsultaQrCode { get; set; }

        public int? CodigoStatusReposta { get; set; }

        public string DescricaoStatusReposta { get; set; }

        public List<string> NotasFiscaisReferenciadas { get; set; }

        public string NotaEmpenho { get; set; }

        public string Pedido { get; set; }

        public string Contrato { get; set; }

        public bool ExibirIcmsInterestadual { get; set; }

        public bool ExibirPisConfins { get; set; }

        public DateTime? ContingenciaDataHora { get; set; }

        public string ContingenciaJustificativa { get; set; }

        /// <summary>
        /// Both tax display flags start as true and must be turned off explicitly. All string
        /// fields, including MensagemPromocional, start as null.
        /// </summary>
        public vm_NFCe()
        {
            CalculoImposto = new CalculoImpostoViewModel();
            Emitente = new EmpresaViewModel();
            Eventos = new List<EventosViewModel>();
            Destinatario = new EmpresaViewModel();
            Duplicatas = new List<DuplicataViewModel>();
            Produtos = new List<ProdutoViewModel>();
            Pagamentos = new List<PagamentoViewModel>();
            Transportadora = new TransportadoraViewModel();
            CalculoIssqn = new CalculoIssqnViewModel();
            NotasFiscaisReferenciadas = new List<string>();

            ExibirIcmsInterestadual = true;
            ExibirPisConfins = true;
        }

        /// <summary>
        /// For SVC-AN or SVC-RS contingency it builds a header such as "Contingência SVC-RS -
        /// &lt;date&gt; - &lt;reason&gt;." and then adds InformacoesFisco. For any other emission
        /// type the result is only InformacoesFisco. Every ';' in the final text, including any in
        /// the justification, becomes '\n'.
        /// </summary>
        public string TextoAdicionalFisco()
        {
            StringBuilder sb = new StringBuilder();
            if (this.TipoEmissao == FormaEmissao.ContingenciaSVCAN || this.TipoEmissao == FormaEmissao.ContingenciaSVCRS)
            {
                sb.Append("Contingência ");
                if (this.TipoEmissao == FormaEmissao.ContingenciaSVCAN)
                {
                    sb.Append("SVC-AN");
                }
                if (this.TipoEmissao == FormaEmissao.ContingenciaSVCRS)
                {
                    sb.Append("SVC-RS");
                }
                if (this.ContingenciaDataHora != null)
                {
                    sb.Append(" - " + this.ContingenciaDataHora.FormatarDataHora());
                }
                if (!string.IsNullOrWhiteSpace(this.ContingenciaJustificativa))
                {
                    sb.Append(" - " + this.ContingenciaJustificativa);
                }

                sb.Append(".");
            }
            // The newline separator is added only when a contingency header was written, so a
            // plain fiscal note does not start with a blank line.
            sb.Append((string.IsNullOrEmpty(sb.ToString()) ? "" : "\n") + InformacoesFisco);

            return sb.ToString()?.Replace(';', '\n');
        }

        /// <summary>
        /// Returns an empty string when there is no additional info, even if
        /// InformacoesComplementar has text. When IsReadInfAdicionalXml is set, the raw text is
        /// returned unchanged with its semicolons. Otherwise it drops each ';' entry that contains
        /// a filter key, appends the complementary info and converts ';' to CRLF.
        /// </summary>
        public string TextoAdicional(Orientacao orientacao, string sistema)
        {
            StringBuilder input = new StringBuilder();

            if (String.IsNullOrEmpty(this.InformacoesAdicionais))
            {
                return string.Empty;
            }

            if (IsReadInfAdicionalXml == true)
            {
                return InformacoesAdicionais;
            }

            // The keys are copied into a new list, so adding the promotional message below does
            // not change the shared Utils.keysSearchFieldAdt.
            List<string> listaRemover = new List<string>(Utils.keysSearchFieldAdt);

            // The message is uppercased before it is added, and Contains is case-sensitive. An
            // entry is only dropped if it contains that uppercase, normalized form.
            if (!string.IsNullOrEmpty(this.MensagemPromocional.RemoveSpecialChars().RemoveSymbolsDiacritics()))
            {
                listaRemover.Add(this.MensagemPromocional.ToUpper().RemoveSpecialChars().RemoveSymbolsDiacritics());
            }

            if (!string.IsNullOrEmpty(this.InformacoesAdicionais))
            {
                StringBuilder sbInformacoesAdicionais = new StringBuilder();

                foreach (var item in InformacoesAdicionais.Split(';'))
                {
                    // Empty entries, such as the one produced by a trailing ';', are skipped. An
                    // entry is kept only if it contains none of the keys.
                    if (!string.IsNullOrEmpty(item) && !listaRemover.Where(a => item.Contains(a)).ToList().Any())
                    {
                        sbInformacoesAdicionais.Append(sbInformacoesAdicionais.ToStringDelimiter(item, ';'));
                    }
                }
                
                input.Append(sbInformacoesAdicionais.ToStringDelimiter(sbInformacoesAdicionais, ';'));
            }

            input.Append(input.ToStringDelimiter(InformacoesComplementar, ';'));

            // The CRLF line breaks let CalculaSpace80mm split this text on '\n', though each line
            // then keeps a trailing '\r'.
            return input.ToString().Replace(";", "\r\n") ?? string.Empty;
        }

        public string TextoComplementar()
        {
            return InformacoesComplementar?.Replace(';', '\n');
        }

        /// <summary>
        /// Estimates the printed height of the receipt on an 80mm roll. It adds fixed amounts for
        /// the logo, header, footers and QR area to variable amounts that depend on the items,
        /// payments, recipient and note text. Sections that are absent contribute nothing.
        /// </summary>
        public float CalculaSpace80mm(Orientacao orientacao, string sistema)
        {
            //logo
            float total = 6;

            //Cabeçalho
            total += 21;
            total += 1.5f;
            total += 9;

            //Cabeçalho columns
            total += 2;
            total += 12;
            total += 1.5f;

            foreach (var item in Produtos)
            {
                // Product rows use a line height of 2.4724998. Integer division by 36 means that a
                // description returned at 35 characters or fewer gives 0 + 2 = 2 rows, which is
                // 4.945 in height.
                float alturaItem = 2.4724998f * (item.DescricaoCompleta.ToSubstringDelimiter(0, 35).Length / 36 + 2);

                // Items with EncInicial above zero get an extra line. For example, a 2-row item
                // with EncInicial > 0 comes to 4.945 + 2.2224998 + 0.25 + 1.05 ≈ 8.47.
                alturaItem += (item.EncInicial > 0 ? 2.2224998f : 0) + 0.25f;
                alturaItem += 1.05f;

                total += alturaItem;
            }

            //footer 1
            total += 9;

            // Discount and other charges each add one 3-unit row, and only when they are positive.
            if (this.CalculoImposto.Desconto > 0)
            {
                total += 3;
            }

            if (this.CalculoImposto.OutrasDespesas > 0)
            {
                total += 3;
            }

            total += 3;

            // Each payment entry adds one 3-unit row, whatever its amount.
            foreach (var item in Pagamentos)
            {
                total += 3;
            }

            total += 9;
            total += 18;

            //Observações
            total += 21;

            // With a recipient document number, the block adds 3, plus 3 for a name, plus 9 for a
            // street address. Without a document number, a fixed 9 is reserved.
            if (!string.IsNullOrEmpty(this.Destinatario.CnpjCpf))
            {
                total += 3;
                total += (!string.IsNullOrEmpty(this.Destinatario.RazaoSocial) ? 3 : 0);
                total += (!string.IsNullOrEmpty(this.Destinatario.EnderecoLogadrouro) ? 9 : 0);
            }
            else
            {
                total += 9;
            }

            var textoCompl = this.TextoComplementar();
            if (!string.IsNullOrEmpty(textoCompl))
            {
                total += 3;

                // Each line adds 3 per full 35 characters through integer division. A 34-character
                // line adds nothing beyond the 3-unit heading, while a 70-character line adds 6.
                foreach (var item in textoCompl?.Split('\n').Where(a => !string.IsNullOrEmpty(a)))
                {
                    // The whitespace check skips lines that hold only '\r' or spaces. Such lines
                    // survive the split because they are not empty strings.
                    if (!string.IsNullOrEmpty(item.Replace('\r', ' ').Replace('\n', ' ').Trim()))
                    {
                        total += 3 * (item.Length / 35);
                    }
                }
            }

            //Informações do Contribuinte - Fisco Bloco Y
            var textoExib = this.TextoAdicional(orientacao, sistema);
            if (!string.IsNullOrEmpty(textoExib))
            {
                total += 3;

                // Lines from TextoAdicional keep their trailing '\r', which counts toward Length.
                // A 35-character entry therefore measures 36 and adds 3.
                foreach (var item in textoExib?.Split('\n').Where(a => !string.IsNullOrEmpty(a)))
                {
                    if (!string.IsNullOrEmpty(item.Replace('\r', ' ').Replace('\n', ' ').Trim()))
                    {
                        total += 3 * (item.Length / 35);
                    }
                }
            }

            //Informações promocionais
            string informacoesPromocionais = this.MensagemPromocional.RemoveSpecialChars().RemoveSymbolsDiacritics();
            if (!string.IsNullOrEmpty(informacoesPromocionais))
            {
                total += 3;

                // Carriage returns are removed before splitting here, so only visible characters
                // count. Each full 35 characters adds one 2.2224998 row.
                foreach (var item in informacoesPromocionais.Replace("\r", string.Empty).Split(new char[] { '\n' }))
                {
                    total += 2.2224998f * (item.Length / 35);
                }
            }

            total += 3;

            total += 25;

            //Rodape
            total += 9;
            total += 1.5f;
            total += 7;

            return total;
        }
    }
}

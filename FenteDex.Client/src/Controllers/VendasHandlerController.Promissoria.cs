/*
 * Turns a sale payment into a printed promissory note by building one ESC/POS byte array and
 * sending it to the 80 mm printer held in printer80mm, and also answers a presence-check HTTP
 * request. Both print methods follow the same order: reset the printer, add the company header
 * from Header, the title, the sale lines, the Items list, the note text, signature area, customer
 * and vehicle data, then a footer, paper cut and a second reset. Only after the bytes are written
 * do they call UpdatePrintedPagamento with the sale and payment ids. AreYouThere is independent of
 * printing and returns the device fingerprint.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Windows.Forms;
using System.Xml.XPath;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.Proxy;
using FenteDex.Client.Helpers;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Epson;

namespace FenteDex.Client.Controllers
{
    public partial class VendasHandlerController : BasePrinterController
    {
        /// <summary>
        /// Prints qtdimpressao identical copies of the note, then marks the payment printed once.
        /// The default is one copy, and zero is also treated as one. Customer fields fall back to
        /// the current-account (CC) data when the client code or name is empty.
        /// </summary>
        private void PrintPromissoria(PagamentoInfoImpressao pagtoinfo, int qtdimpressao = 1)
        {
            // One command builder per receipt. Every formatting change below is a byte sequence
            // from this object, added to the same stream in print order.
            FenteDex.Helpers.EscPos.Epson.EpsonCommands commands = new FenteDex.Helpers.EscPos.Epson.EpsonCommands();

            // Starts from an empty array. Each AddBytes result is assigned back to bytes, so every
            // step appends to what came before.
            byte[] bytes = ASCIIEncoding.ASCII.GetBytes(string.Empty);

            // The ESC/POS initialize command clears modes left over from any earlier job, so this
            // receipt starts from the printer defaults.
            bytes = bytes.AddBytes(commands.Initialize());
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));
            // The company header goes first, while the bold mode set just above is active. Its
            // third argument is an empty string.
            bytes = bytes.AddBytes(Header(commands, pagtoinfo.EmpresaInfo, ""));

            #region titulo doc
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.CENTER));

            // The title prints bold and double height. Bold alone is restored right after, so the
            // lines that follow keep normal height.
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD_DOUBLE_TALL));

            bytes = bytes.AddBytes("NOTA PROMISSORIA");

            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));

            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));
            #endregion

            // Label rows use bold on for the label and bold off for the value. Every label here is
            // 13 characters, padded with dots, so the values all start in the same column.
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));
            #region info 
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Doc. Venda..:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            // The document number is the sale id and payment id joined by a hyphen, for example
            // 120 and 3 give "120-3".
            bytes = bytes.AddBytes(string.Format(" {0}-{1}\n", pagtoinfo.InformacaoId, pagtoinfo.PagamentoId));

            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("C/C.........:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes(string.Format(" {0}\n", pagtoinfo.CCCodigo));

            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Valor R$....:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            // "#,##0.00" uses the current culture's separators. 1234.5 prints as "1.234,50" under
            // pt-BR and as "1,234.50" under an invariant culture.
            bytes = bytes.AddBytes(string.Format(" {0:#,##0.00}\n", pagtoinfo.Valor));

            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Atendente...:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            // The attendant name is upper-cased, so VendedorNome must not be null here.
            bytes = bytes.AddBytes(string.Format(" {0}\n", pagtoinfo.VendedorNome.ToUpper()));

            // A 64-character rule followed by a printer line feed rather than "\n" closes the sale
            // header block.
            bytes = bytes.AddBytes(new string('-', 64));
            bytes = bytes.AddBytes(commands.PrintCommands.LineFeed());
            #endregion
            // The item list is added only when there are products. With no products the note goes
            // straight to the totals.
            if (pagtoinfo.Produtos != null)
            {
                bytes = bytes.AddBytes(Items(commands, pagtoinfo.Produtos));
            }

            // An unset due date (DateTime.MinValue) is replaced by the current moment on the
            // caller's object. The printed text then shows today's date as the due date.
            if (pagtoinfo.DataVencimento == DateTime.MinValue)
            {
                pagtoinfo.DataVencimento = DateTime.Now;
            }

            #region texto promissoria

            // The total line is right-aligned and bold, and bold is switched off again before the
            // paragraph.
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.RIGHT));
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes(string.Format("Total Documento: {0:#,##0.00}\n", pagtoinfo.Valor));
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());

            // Builds the note sentence from the amount in digits, the same amount in words passed
            // through RemoveSpecialChars, and the due date formatted as day/month/year.
            string doc = string.Format("Declaro que pagarei esta PROMISSORIA no valor de R$ {0:#,##0.00} ", pagtoinfo.Valor) +
                "(" +
                pagtoinfo.Valor.ToValueInWords().RemoveSpecialChars()
                + ") em moeda corrente desse país, " +
                string.Format("com vencimento no dia {0:dd/MM/yyyy}. ", pagtoinfo.DataVencimento) +
                "E para que este sirva como documento, firmo o mesmo.\n";

            // The paragraph prints in normal mode and left-aligned, so the printer wraps the long
            // sentence at the paper width.
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.NORMAL));
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));
            bytes = bytes.AddBytes(doc);


            bytes = bytes.AddBytes(commands.PrintCommands.LineFeed());
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.CENTER));
            // The place of payment is the company's city and state abbreviation. Every link in
            // EmpresaInfo.Endereco.Cidade.Estado must be non-null.
            bytes = bytes.AddBytes("Praça de pagamento: " + pagtoinfo.EmpresaInfo.Endereco.Cidade.Nome +
                " - " + pagtoinfo.EmpresaInfo.Endereco.Cidade.Estado.Sigla + ".\n");
            // The issue line uses the print time, not the due date. The "MMMM" format gives the
            // full month name in the current culture.
            bytes = bytes.AddBytes(string.Format("{0} - {1}, {2:dd MMMM yyyy}\n",
                pagtoinfo.EmpresaInfo.Endereco.Cidade.Nome,
                pagtoinfo.EmpresaInfo.Endereco.Cidade.Estado.Sigla,
                DateTime.Now
                ));

            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));

            #endregion

            // A 36-dash signature line, with the account description and code printed beneath it
            // as the signer's identification.
            bytes = bytes.AddBytes(new string('-', 36) + "\n");
            bytes = bytes.AddBytes(pagtoinfo.CCDescricao.ToUpper() + "\n");
            bytes = bytes.AddBytes(pagtoinfo.CCCodigo + "\n");

            // Bold mode plus three blank lines separate the signature from the customer data
            // block.
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));
            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(3));

            #region info
            // The customer identification block is left-aligned and uses the same label/value
            // pattern, with 18-character labels.
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));

            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("CPF/CNPJ.........:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());

            // The tax id is formatted from ClienteCodigo by ToCNPJorCPF. When ClienteCodigo is
            // empty, the raw CC code prints instead, without formatting.
            if (!string.IsNullOrEmpty(pagtoinfo.ClienteCodigo))
            {
                bytes = bytes.AddBytes(string.Format(" {0}\n", pagtoinfo.ClienteCodigo.ToCNPJorCPF()));
            }
            else
            {
                bytes = bytes.AddBytes(string.Format(" {0}\n", pagtoinfo.CCCodigo));
            }

            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Cliente..........:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            // The client name falls back to the account description, upper-cased, when ClienteNome
            // is empty.
            if (!string.IsNullOrEmpty(pagtoinfo.ClienteNome))
            {
                bytes = bytes.AddBytes(string.Format(" {0}\n", pagtoinfo.ClienteNome.ToUpper()));
            }
            else
            {
                bytes = bytes.AddBytes(string.Format(" {0}\n", pagtoinfo.CCDescricao.ToUpper()));
            }

            // Address and vehicle lines appear only for payments with a Nominal record. Without
            // one, the receipt goes straight to the footer.
            if (pagtoinfo.Nominal != null)
            {
                #region ender
                if (pagtoinfo.Nominal.Endereco != null)
                {
                    // The address line is street and number, followed by each non-empty part in a
                    // fixed order. For example, "Rua A, 10 - Qd: 5 - Lt: 7 - Fundos".
                    string edr = pagtoinfo.Nominal.Endereco.Logradouro + ", " + pagtoinfo.Nominal.Endereco.Numero;

                    if (!string.IsNullOrEmpty(pagtoinfo.Nominal.Endereco.Quadra))
                    {
                        edr = edr + " - Qd: " + pagtoinfo.Nominal.Endereco.Quadra;
                    }

                    if (!string.IsNullOrEmpty(pagtoinfo.Nominal.Endereco.Lote))
                    {
                        edr = edr + " - Lt: " + pagtoinfo.Nominal.Endereco.Lote;
                    }

                    if (!string.IsNullOrEmpty(pagtoinfo.Nominal.Endereco.Complemento))
                    {
                        edr = edr + " - " + pagtoinfo.Nominal.Endereco.Complemento;
                    }

                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Endereco.........:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(string.Format(" {0}\n", edr));

                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Bairro/Cidade/UF.:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    // Bairro, city and state are printed as-is, separated by " / ". Empty values
                    // leave gaps between the slashes.
                    bytes = bytes.AddBytes(string.Format(" {0} / {1} / {2}\n",
                        pagtoinfo.Nominal.Endereco.Bairro, pagtoinfo.Nominal.Endereco.CidadeNome, pagtoinfo.Nominal.Endereco.EstadoSigla));

                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("CEP..............:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(string.Format(" {0}\n", pagtoinfo.Nominal.Endereco.Cep));
                }
                #endregion

                #region nominal
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Carro/Placa/KM...:");
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                // Each missing vehicle field prints "NÃO INFORMADO". KM is nullable, so only a
                // missing value triggers the placeholder, and a value of 0 still prints.
                bytes = bytes.AddBytes(string.Format(" {0} / {1} / {2}\n",
                (!string.IsNullOrEmpty(pagtoinfo.Nominal.Carro) ? pagtoinfo.Nominal.Carro : "NÃO INFORMADO"),
                (!string.IsNullOrEmpty(pagtoinfo.Nominal.Placa) ? pagtoinfo.Nominal.Placa : "NÃO INFORMADO"),
                (pagtoinfo.Nominal.KM.HasValue ? pagtoinfo.Nominal.KM.ToString() : "NÃO INFORMADO")));

                // GetMediaConsumo receives the products and both odometer readings (previous and
                // current), and adds whatever lines it returns here.
                bytes = bytes.AddBytes(GetMediaConsumo(commands, pagtoinfo.Produtos, pagtoinfo.Nominal?.KMAnterior, pagtoinfo.Nominal?.KM));

                var motorista = pagtoinfo.Nominal.Motorista;
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Motorista........:");
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                // Driver and phone use the same placeholder rule as the vehicle fields: null or
                // empty becomes "NÃO INFORMADO".
                bytes = bytes.AddBytes(string.Format(" {0}\n", (!string.IsNullOrEmpty(motorista) ? motorista : "NÃO INFORMADO")));

                var telefone = pagtoinfo.Nominal.Telefone;
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Telefone.........:");
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(string.Format(" {0}\n", (!string.IsNullOrEmpty(telefone) ? telefone : "NÃO INFORMADO")));
                #endregion
            }
            #endregion

            #region ending
            // The footer is centered and bold, with two blank lines before a 64-character rule and
            // the site line.
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.CENTER));
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));

            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));

            bytes = bytes.AddBytes(new string('-', 64) + "\n");

            bytes = bytes.AddBytes("www.sistemas-pdv.example\n");

            // Cuts the paper after one feed, adds two more feed lines, then resets again. This
            // leaves the printer in its default state for whatever prints next.
            bytes = bytes.AddBytes(commands.PrintCommands.PartialCutAfterFeed(1));
            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));

            bytes = bytes.AddBytes(commands.Initialize());
            #endregion

            // A requested count of zero still prints one copy.
            if (qtdimpressao == 0)
            {
                qtdimpressao = 1;
            }

            // The same finished byte array is written each time, so all copies are byte-for-byte
            // identical.
            for (int i = 0; i < qtdimpressao; i++)
            {
                printer80mm.Write(bytes);
            }

            // The payment is marked printed only after every write returns. If a write throws,
            // this call is never reached.
            UpdatePrintedPagamento(pagtoinfo.InformacaoId, pagtoinfo.PagamentoId);
        }

        /// <summary>
        /// Single-copy layout built like PrintPromissoria, with these differences: no C/C row, no
        /// total line, and no due date in the text, so DataVencimento is not read or changed. It
        /// adds separate attendant and client signature lines. Client data comes only from Nominal,
        /// with no fallback to the account fields.
        /// </summary>
        private void PrintPromissoriaPDP(PagamentoInfoImpressao pagtoinfo)
        {
            FenteDex.Helpers.EscPos.Epson.EpsonCommands commands = new FenteDex.Helpers.EscPos.Epson.EpsonCommands();

            byte[] bytes = ASCIIEncoding.ASCII.GetBytes(string.Empty);

            bytes = bytes.AddBytes(commands.Initialize());
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));

            #region empresa
            bytes = bytes.AddBytes(Header(commands, pagtoinfo.EmpresaInfo, ""));

            #endregion

            #region titulo doc
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.CENTER));

            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD_DOUBLE_TALL));

            bytes = bytes.AddBytes("NOTA PROMISSORIA");

            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));

            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));
            #endregion

            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));
            #region info 
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Doc. Venda..:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            // String concatenation gives the same "id-pagamento" form as the formatted version in
            // PrintPromissoria.
            bytes = bytes.AddBytes(" " + pagtoinfo.InformacaoId + "-" + pagtoinfo.PagamentoId + "\n");

            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Valor R$....:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes(string.Format(" {0:#,##0.00}\n", pagtoinfo.Valor));

            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Atendente...:");
            bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes(" " + pagtoinfo.VendedorNome.ToUpper() + "\n");

            bytes = bytes.AddBytes(new string('-', 64));
            bytes = bytes.AddBytes(commands.PrintCommands.LineFeed());
            #endregion
            if (pagtoinfo.Produtos != null)
            {
                bytes = bytes.AddBytes(Items(commands, pagtoinfo.Produtos));
            }

            #region texto promissoria
            // This sentence has no due-date clause. It goes straight from the currency phrase to
            // the closing statement.
            string doc = string.Format("Declaro que pagarei esta PROMISSORIA no valor de R$ {0:#,##0.00} ", pagtoinfo.Valor) +
                "(" +
                pagtoinfo.Valor.ToValueInWords().RemoveSpecialChars()
                + ") em moeda corrente desse país. E para que este sirva como documento, firmo o mesmo.\n";

            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.NORMAL));
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));
            bytes = bytes.AddBytes(doc);


            bytes = bytes.AddBytes(commands.PrintCommands.LineFeed());
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.CENTER));
            // Place and date lines match PrintPromissoria, except there are no spaces around the
            // hyphen between city and state.
            bytes = bytes.AddBytes("Praça de pagamento: " + pagtoinfo.EmpresaInfo.Endereco.Cidade.Nome +
                "-" + pagtoinfo.EmpresaInfo.Endereco.Cidade.Estado.Sigla + ".\n");
            bytes = bytes.AddBytes(string.Format("{0}-{1}, {2:dd MMMM yyyy}\n",
                pagtoinfo.EmpresaInfo.Endereco.Cidade.Nome,
                pagtoinfo.EmpresaInfo.Endereco.Cidade.Estado.Sigla,
                DateTime.Now
                ));

            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));

            #endregion

            // Two 48-dash signature lines, labeled for the attendant and the client, each followed
            // by three blank lines of writing space.
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));
            bytes = bytes.AddBytes(new string('-', 48) + "\n");

            bytes = bytes.AddBytes("Atendente\n");
            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(3));

            bytes = bytes.AddBytes(new string('-', 48) + "\n");
            bytes = bytes.AddBytes("Cliente\n");

            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(3));

            #region info
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.LEFT));
            // Tax id and name print only when Nominal exists. Codigo and Nome are used directly,
            // so both must be non-null here.
            if (pagtoinfo.Nominal != null)
            {
                #region nominal
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("CPF/CNPJ.........:");
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(" " + pagtoinfo.Nominal.Codigo.ToCNPJorCPF() + "\n");

                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Cliente..........:");
                bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(" " + pagtoinfo.Nominal.Nome.ToUpper() + "\n");
                #endregion

                #region ender
                if (pagtoinfo.Nominal.Endereco != null)
                {
                    // Same address assembly as in PrintPromissoria: street and number, then
                    // quadra, lote and complemento when each is present.
                    string edr = pagtoinfo.Nominal.Endereco.Logradouro + ", " + pagtoinfo.Nominal.Endereco.Numero;

                    if (!string.IsNullOrEmpty(pagtoinfo.Nominal.Endereco.Quadra))
                    {
                        edr = edr + " - Qd: " + pagtoinfo.Nominal.Endereco.Quadra;
                    }

                    if (!string.IsNullOrEmpty(pagtoinfo.Nominal.Endereco.Lote))
                    {
                        edr = edr + " - Lt: " + pagtoinfo.Nominal.Endereco.Lote;
                    }

                    if (!string.IsNullOrEmpty(pagtoinfo.Nominal.Endereco.Complemento))
                    {
                        edr = edr + " - " + pagtoinfo.Nominal.Endereco.Complemento;
                    }

                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Endereco.........:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + edr + "\n");

                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Bairro/Cidade/UF.:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + pagtoinfo.Nominal.Endereco.Bairro + " / " + pagtoinfo.Nominal.Endereco.CidadeNome + " / " + pagtoinfo.Nominal.Endereco.EstadoSigla + "\n");

                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("CEP..............:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + pagtoinfo.Nominal.Endereco.Cep + "\n");
                }
                #endregion

                #region nominal
                if (pagtoinfo.Nominal != null)
                {
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Carro/Placa/KM...:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    // Vehicle fields use the "NÃO INFORMADO" placeholder. For KM, only a missing
                    // value gets it.
                    bytes = bytes.AddBytes(" " + (!string.IsNullOrEmpty(pagtoinfo.Nominal.Carro) ? pagtoinfo.Nominal.Carro : "NÃO INFORMADO") + " / "
                        + (!string.IsNullOrEmpty(pagtoinfo.Nominal.Placa) ? pagtoinfo.Nominal.Placa : "NÃO INFORMADO") + " / " + (pagtoinfo.Nominal.KM.HasValue ? pagtoinfo.Nominal.KM.ToString() : "NÃO INFORMADO") + "\n");

                    // Consumption lines come from GetMediaConsumo with the same arguments as in
                    // PrintPromissoria.
                    bytes = bytes.AddBytes(GetMediaConsumo(commands, pagtoinfo.Produtos, pagtoinfo.Nominal?.KMAnterior, pagtoinfo.Nominal?.KM));


                    var motorista = pagtoinfo.Nominal.Motorista;
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Motorista........:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + (!string.IsNullOrEmpty(motorista) ? motorista : "NÃO INFORMADO") + "\n");

                    var telefone = pagtoinfo.Nominal.Telefone;
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Telefone.........:");
                    bytes = bytes.AddBytes(commands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + (!string.IsNullOrEmpty(telefone) ? telefone : "NÃO INFORMADO") + "\n");
                }
                #endregion
            }
            #endregion

            #region ending
            // Same footer, cut and reset sequence as in PrintPromissoria.
            bytes = bytes.AddBytes(commands.CharacterCommands.SetAlignment(Alignment.CENTER));
            bytes = bytes.AddBytes(commands.CharacterCommands.PrintMode(PrintModeType.BOLD));

            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));

            bytes = bytes.AddBytes(new string('-', 64) + "\n");

            bytes = bytes.AddBytes("www.sistemas-pdv.example\n");

            bytes = bytes.AddBytes(commands.PrintCommands.PartialCutAfterFeed(1));
            bytes = bytes.AddBytes(commands.PrintCommands.PrintFeedLines(2));

            bytes = bytes.AddBytes(commands.Initialize());
            #endregion

            // Exactly one copy is written, and the payment is marked printed only after that write
            // returns.
            printer80mm.Write(bytes);

            UpdatePrintedPagamento(pagtoinfo.InformacaoId, pagtoinfo.PagamentoId);
        }

        /// <summary>
        /// A GET endpoint that returns the device fingerprint value with status 200. Any exception
        /// while computing it becomes a 500 response carrying only the exception message.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage AreYouThere()
        {
            try
            {
                var result = FenteDex.Library.Helpers.Security.GetDeviceFingerPrint();
                return Request.CreateResponse<string>(HttpStatusCode.OK, result.Value);
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }
    }
}

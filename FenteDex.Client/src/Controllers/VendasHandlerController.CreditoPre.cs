/*
 * Builds ESC/POS byte sequences for pre-paid credit receipts. Each builder looks up
 * account-movement data (GetMovimentoCCInfo or GetMovimentosCCInfo) and wraps the slip in the
 * shared Header, and for the deposit receipt also Footer. It then appends commands and text in
 * print order, reassigning bytes with each AddBytes result. The credit receipt and the deposit
 * receipt return their bytes to the caller. The change receipt instead writes one slip per
 * movement straight to printer80mm. Every slip starts with Initialize and print mode 9, and ends
 * with a partial cut.
 */
using System;
using System.Linq;
using System.Text;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Helpers.EscPos.Interfaces.Commands;
using FenteDex.Library.Extensions;

namespace FenteDex.Client.Controllers
{
    #region Impressão de Vendas

    public partial class VendasHandlerController : BasePrinterController
    {
        #region Crédito Pré

        /// <summary>
        /// Builds the credit receipt for a cash-register entry. It prints the account, client, sale
        /// document, attendant and one line per payment method. After that comes either the balance
        /// block or an offline notice. On the client copy, it then appends one extra barcode slip
        /// per split value.
        /// </summary>
        private byte[] GetCreditoPreReceipt(ICommands cmd, CaixaVendaLancamento lancamento, EmpresaInfo empresaInfo,
           bool viaEstabelecimento = false, bool sistemaOffline = false)
        {
            // The entry id is turned into text and looked up as a "DEP" movement; every later
            // field except the document number and attendant comes from this info.
            var info = GetMovimentoCCInfo(lancamento.Id.ToString(), "DEP");

            // An empty array is the starting point, so every following step can append to it
            // uniformly.
            byte[] bytes = Encoding.ASCII.GetBytes(string.Empty);

            bytes = bytes.AddBytes(cmd.Initialize());
            bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
            bytes = bytes.AddBytes(Header(cmd, empresaInfo));
            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
            // The same method serves both copies; only this title suffix and the later split-slip
            // decision depend on viaEstabelecimento.
            bytes = bytes.AddBytes("CREDITO PRE-PAGO" + (viaEstabelecimento ? " - VIA ESTABELECIMENTO" : " - VIA CLIENTE"));
            bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

            // Codes that validate as CPF or CNPJ are shown formatted under a CPF/CNPJ label; any
            // other code is printed as-is under Conta.
            if (info.ContaCodigo.IsCpf() || info.ContaCodigo.IsCnpj())
            {
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("CPF/CNPJ.........:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(" " + info?.ContaCodigo.ToCNPJorCPF() + "\n");
            }
            else
            {
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Conta............:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(" " + info?.ContaCodigo + "\n");
            }

            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Cliente..........:");
            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes(" " + info?.ContaDescricao.ToUpper() + "\n");
            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Doc. Venda.......:");
            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes($" {lancamento.Id}-{lancamento.CaixaId}\n");
            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes("Atendente........:");
            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes(" " + lancamento.OperadorNome.ToUpper() + "\n");

            // The 64-dash rule matches the item-line width below: 25 + 25 + 14 columns = 64.
            bytes = bytes.AddBytes(new string('-', 64));
            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

            foreach (var negociacao in info.Negociacao)
            {
                // Date left-aligned in 25 columns, document name left-aligned in 25, value
                // right-aligned in 14 with grouping and two decimals. The separators follow the
                // current culture, so 1234.5 prints as 1.234,50 under pt-BR or 1,234.50 under
                // en-US. Names longer than 25 characters are not truncated and push the value
                // column right.
                bytes = bytes.AddBytes($"{info.Data,-25:dd/MM/yyyy}{negociacao.DocumentoFinanceiroNome,-25}{negociacao.Valor,14:#,##0.00}\n");
            }

            // When offline, the balance block is replaced by a fixed notice, since the balance
            // cannot be shown reliably without the network.
            if (!sistemaOffline)
            {
                // The balance after this deposit is the previous balance plus the movement value.
                // For example, a previous balance of 50.00 plus a deposit of 30.00 gives 80.00.
                var saldoAtual = info.ContaSaldoAnterior + info.Valor;

                bytes = bytes.AddBytes(new string('-', 64));
                bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.RIGHT));

                // Label padded to 25 and value to 10 give 35-column lines, which the printer
                // right-aligns. With a saldo of 80.00 and a limit of 100.00, the available line
                // shows 180.00.
                bytes = bytes.AddBytes($"{"Saldo Atual R$",25}{saldoAtual,10:#,##0.00}\n");
                bytes = bytes.AddBytes($"{"Limite R$",25}{info.ContaLimite,10:#,##0.00}\n");
                bytes = bytes.AddBytes($"{"Saldo Disp. R$",25}{saldoAtual + info.ContaLimite,10:#,##0.00}\n");

                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(1));
            }
            else
            {
                const string textoOffline =
                    "Sistema em modo off-line. Devido à indisponibilidade momentânea de rede, o saldo não pode " +
                    "ser exibido no ticket, e será atualizado em sua conta assim que a conexão for reestabelecida.\n\n";

                bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                bytes = bytes.AddBytes(textoOffline);
            }

            // Print mode 9 is reapplied after both branches, so the footer looks the same whether
            // or not the offline text was printed.
            bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
            bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(1));
            bytes = bytes.AddBytes(new string('-', 64) + "\n");
            bytes = bytes.AddBytes("www.loja-virtual.example\n");
            // The partial cut ends the main slip; any split slips below are cut separately.
            bytes = bytes.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));

            // Split slips go only on the client copy and only when there are split values. This
            // early return also skips the closing Initialize at the end of the method.
            if (viaEstabelecimento || !info.ValoresDivisao.Any()) return bytes;

            // Each split value gets a full slip of its own: header, client, amount and a CODE128
            // barcode of its Ticket. The label is always CPF/CNPJ here, whatever form the account
            // code has.
            foreach (var item in info.ValoresDivisao)
            {
                bytes = bytes.AddBytes(Header(cmd, empresaInfo));
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                bytes = bytes.AddBytes("CREDITO PRE-PAGO - VIA CLIENTE");
                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("CPF/CNPJ.........:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes($" {info?.ContaCodigo.ToCNPJorCPF()}\n");

                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Nome.............:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes($" {info?.ContaDescricao}\n");

                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Valor............:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                // Only the split item's own value is printed, not the total of the movement.
                bytes = bytes.AddBytes($" {item.Valor,14:#,##0.00}\n");
                bytes = bytes.AddBytes(new string('-', 64));

                bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(1));

                // Barcode width, height and readable-text position are set before SetData, which
                // carries the ticket content.
                bytes = bytes.AddBytes(cmd.BarCodeCommands.SetWidht(BarCodeWidth.THICK));
                bytes = bytes.AddBytes(cmd.BarCodeCommands.SetHeight(100));
                bytes = bytes.AddBytes(cmd.BarCodeCommands.SetPosition(BarCodeHri.TOP));
                bytes = bytes.AddBytes(cmd.BarCodeCommands.SetData(BarCodeType.CODE128, item.Ticket));
                bytes = bytes.AddBytes(cmd.BarCodeCommands.SetFont(BarCodeHriFont.FONTB));

                // The ticket string is printed again as text under the barcode in a different
                // print mode; print mode 9 is restored right after it.
                bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(20));
                bytes = bytes.AddBytes(item.Ticket);
                bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(1));

                bytes = bytes.AddBytes(new string('-', 64) + "\n");
                bytes = bytes.AddBytes("www.loja-virtual.example\n");
                bytes = bytes.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));
            }

            // Resets the printer once the last split slip has been cut, so later jobs do not
            // inherit barcode or character settings.
            bytes = bytes.AddBytes(cmd.Initialize());

            return bytes;
        }
        /// <summary>
        /// Prints pre-paid credit slips for change from a sale. Unlike the other builders, it
        /// returns nothing and sends each slip to printer80mm itself.
        /// </summary>
        private void GetCreditoPreTrocoReceipt(ICommands cmd, DVInformacao venda, EmpresaInfo empresaInfo,
            bool viaEstabelecimento = false, bool parcelas = false, int idxParcela = 0)
        {
            // The first change record's OrigemId is preferred as the lookup key; if there are no
            // change records, or that value is null, the sale id is used instead.
            var id = venda.Trocos.FirstOrDefault()?.OrigemId ?? venda.Id.ToString();

            // One movement is fetched per credit, and each one produces a separate slip with its
            // own initialize, cut and write.
            var movimentos = GetMovimentosCCInfo(id, null, true);

            foreach (var info in movimentos)
            {
                // A fresh buffer per movement keeps each slip independent of the previous one's
                // bytes.
                byte[] bytes = Encoding.ASCII.GetBytes(string.Empty);

                bytes = bytes.AddBytes(cmd.Initialize());
                bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
                bytes = bytes.AddBytes(Header(cmd, empresaInfo));

                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                // For instalment printing (parcelas true), the copy suffix is left off the title
                // entirely.
                bytes = bytes.AddBytes("CREDITO PRE-PAGO (TROCO)" + (parcelas ? "" : (viaEstabelecimento ? " - VIA ESTABELECIMENTO" : " - VIA CLIENTE")));

                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                if (info.ContaCodigo.IsCpf() || info.ContaCodigo.IsCnpj())
                {
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("CPF/CNPJ.........:");
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + info?.ContaCodigo.ToCNPJorCPF() + "\n");
                }
                else
                {
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Conta............:");
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + info?.ContaCodigo + "\n");
                }

                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Cliente..........:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(" " + info?.ContaDescricao.ToUpper() + "\n");
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Doc. Venda.......:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                // The document number and attendant come from the sale, not from the movement
                // info.
                bytes = bytes.AddBytes($" {venda.Id}-{venda.CaixaId}\n");
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("Atendente........:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(" " + venda.VendedorNome.ToUpper() + "\n");

                bytes = bytes.AddBytes(new string('-', 64));
                bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                // Each slip shows a single fixed-label line for the movement's own value, using
                // the same 25/25/14 column layout. No balance block is printed for change.
                bytes = bytes.AddBytes($"{info.Data,-25:dd/MM/yyyy}{"CRÉDITO PRÉ-PAGO (TROCO)",-25}{info.Valor,14:#,##0.00}\n");
                bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                // The barcode and ticket text appear only on the client copy; the establishment
                // copy carries just the value line.
                if (!viaEstabelecimento)
                {
                    bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(1));
                    bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));

                    bytes = bytes.AddBytes(cmd.BarCodeCommands.SetWidht(BarCodeWidth.THICK));
                    bytes = bytes.AddBytes(cmd.BarCodeCommands.SetHeight(100));
                    bytes = bytes.AddBytes(cmd.BarCodeCommands.SetPosition(BarCodeHri.TOP));
                    bytes = bytes.AddBytes(cmd.BarCodeCommands.SetData(BarCodeType.CODE128, info.Ticket));
                    bytes = bytes.AddBytes(cmd.BarCodeCommands.SetFont(BarCodeHriFont.FONTB));

                    bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(20));
                    bytes = bytes.AddBytes(info.Ticket);
                }

                bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(1));

                bytes = bytes.AddBytes(new string('-', 64) + "\n");

                // This footer is centered, unlike the credit receipt, whose footer keeps the
                // alignment left over from earlier in the slip.
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                bytes = bytes.AddBytes("www.loja-virtual.example\n");
                bytes = bytes.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));

                bytes = bytes.AddBytes(cmd.Initialize());

                // Each movement's slip is written as soon as it is built, so N movements produce N
                // separate writes to the printer.
                printer80mm.Write(bytes);
            }
        }
        /// <summary>
        /// Builds a deposit receipt for a movement id and returns its bytes. It has no copy
        /// variants and no barcode; the company info and attendant come from the movement itself.
        /// </summary>
        private byte[] GetDepositReceipt(ICommands cmd, string id, bool sistemaOffline = false)
        {
            var info = GetMovimentoCCInfo(id, "DEP");

            byte[] bytes = Encoding.ASCII.GetBytes(string.Empty);

            var titulo = "RECIBO DE DEPOSITO";
            bytes = bytes.AddBytes(cmd.Initialize());
            bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
            // The header takes the company from the movement info and a fixed title, rather than a
            // company passed in by the caller.
            bytes = bytes.AddBytes(Header(cmd, info.EmpresaInfo, titulo));

            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
            // Font, size and bold are changed only for the account name line. The Initialize that
            // follows clears them, so print mode 9 has to be set again.
            bytes = bytes.AddBytes(cmd.CharacterCommands.SelectFont(6));
            bytes = bytes.AddBytes(cmd.CharacterCommands.Size(9));
            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes(info.ContaDescricao + " (" + info.ContaCodigo + ")" + "\n");
            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

            bytes = bytes.AddBytes(cmd.Initialize());
            bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
            bytes = bytes.AddBytes(new string('-', 64));
            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));

            // Payment lines use the same 25/25/14 layout as the credit receipt, but centered.
            foreach (var negociacao in info.Negociacao)
            {
                bytes = bytes.AddBytes($"{info.Data,-25:dd/MM/yyyy}{negociacao.DocumentoFinanceiroNome,-25}{negociacao.Valor,14:#,##0.00}\n");
            }

            if (!sistemaOffline)
            {
                bytes = bytes.AddBytes(new string('-', 64));
                bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.RIGHT));

                // The balance shown is ContaSaldoAnterior exactly as stored. The available amount
                // is that value plus the limit; for example, 80.00 and 100.00 give 180.00.
                bytes = bytes.AddBytes($"{"Saldo Atual R$",25}{info.ContaSaldoAnterior,10:#,##0.00}\n");
                bytes = bytes.AddBytes($"{"Limite R$",25}{info.ContaLimite,10:#,##0.00}\n");
                bytes = bytes.AddBytes($"{"Saldo Disp. R$",25}{info.ContaSaldoAnterior + info.ContaLimite,10:#,##0.00}\n");
                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            }
            else
            {
                const string textoOffline =
                    "Sistema em modo off-line. Devido à indisponibilidade momentânea de rede, o saldo não pode " +
                    "ser exibido no ticket, e será atualizado em sua conta assim que a conexão for reestabelecida.\n\n";

                bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));   // PRINT MODE 9: COMPACTO +. E BOLD
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                bytes = bytes.AddBytes(textoOffline);
            }

            // The footer receives the attendant and the same id used for the lookup.
            bytes = bytes.AddBytes(Footer(cmd, info.AtendenteNome, id));
            // The cut comes before the two feed lines and the final Initialize. Those trailing
            // bytes still reach the printer after the cut.
            bytes = bytes.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));
            bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            bytes = bytes.AddBytes(cmd.Initialize());

            return bytes;
        }

        #endregion Crédito Pré
    }
    #endregion Impressão de Vendas
}

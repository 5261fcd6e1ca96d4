/*
 * Builds ESC/POS byte sequences for the tickets this sales controller prints: an address block, a
 * vehicle and driver block, and a footer for kitchen tickets, plus a complete prepaid-credit
 * receipt. Each builder starts from an empty byte array and appends printer commands from the
 * given ICommands and plain text through AddBytes. Because every result is reassigned to the same
 * variable, bytes come out in exactly the order of the calls. The builders only return bytes and
 * print nothing themselves. The constructor opens a kitchen RawPrinter when a kitchen printer is
 * configured in ClientSettings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Http;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.Proxy;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Estoques;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Helpers.EscPos.Printers;
using FenteDex.Library.Extensions;

namespace FenteDex.Client.Controllers
{
    public partial class VendasHandlerController : BasePrinterController
    {
        /// <summary>
        /// Fixed placeholder shaped like a formatted amount, with the digits replaced by asterisks.
        /// </summary>
        private const string Const_MaskValueHide = "*.***,**";

        /// <summary>
        /// Stays null when ClientSettings.PrintKitchen is null or empty, so any code that uses it
        /// must check for null first.
        /// </summary>
        protected BasePrinter printerKitchen;

        public VendasHandlerController()
        {
            if (!string.IsNullOrEmpty(ClientSettings.PrintKitchen))
            {
                this.printerKitchen = new RawPrinter(ClientSettings.PrintKitchen);
            }
        }

        #region Ticket Kitchen

        /// <summary>
        /// Returns an empty array for a null address, so callers can append the result without
        /// checking. Otherwise it returns centred street, block/lot, district and complement lines,
        /// followed by a reset and a 64-dash separator.
        /// </summary>
        private byte[] Address(ICommands cmd, NominalEndereco endereco)
        {
            byte[] headerReceipt = Encoding.ASCII.GetBytes(string.Empty);
            if (endereco == null)
            {
                return headerReceipt;
            }

            // Alignment and the two print-mode changes must come before the text so that the whole
            // address block prints in that style.
            headerReceipt = headerReceipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            headerReceipt = headerReceipt.AddBytes(cmd.CharacterCommands.PrintMode(32));
            headerReceipt = headerReceipt.AddBytes(cmd.CharacterCommands.PrintMode(48));

            // For Numero "12b" this yields ", 12B\n". For a null Numero it yields only "\n", so
            // the street line still ends. Logradouro itself is dereferenced with ToUpper and must
            // not be null.
            string numero = endereco.Numero != null ? ", " + endereco.Numero.ToUpper() + "\n" : "\n";
            headerReceipt = headerReceipt.AddBytes(endereco.Logradouro.ToUpper() + numero.ToUpper());

            // Both values must be present; when only one of Quadra or Lote is filled, neither is
            // printed.
            if (!string.IsNullOrEmpty(endereco.Quadra) && !string.IsNullOrEmpty(endereco.Lote))
            {
                headerReceipt = headerReceipt.AddBytes("Quadra " + endereco.Quadra + " ");
                headerReceipt = headerReceipt.AddBytes("Lote " + endereco.Lote + "\n");
            }

            // A null Bairro or Complemento still produces "\n", which prints an empty line rather
            // than skipping it.
            headerReceipt = headerReceipt.AddBytes(endereco.Bairro?.ToUpper() + "\n");
            headerReceipt = headerReceipt.AddBytes(endereco.Complemento?.ToUpper() + "\n");

            // Initialize drops the centred and enlarged style before the separator, so the
            // separator and anything appended after the block use the plain mode.
            headerReceipt = headerReceipt.AddBytes(cmd.Initialize());
            headerReceipt = headerReceipt.AddBytes(cmd.CharacterCommands.PrintMode(9));
            headerReceipt = headerReceipt.AddBytes(new string('-', 64));
            headerReceipt = headerReceipt.AddBytes(cmd.PrintCommands.LineFeed());
            return headerReceipt;
        }

        /// <summary>
        /// Unlike Address, this returns null rather than an empty array when there is no recipient.
        /// It prints bold, dot-padded labels, each followed by the value or "NÃO INFORMADO" when
        /// the value is missing.
        /// </summary>
        private byte[] Destinatario(ICommands cmd, Nominal destinatario, ICollection<DVProduto> produtos)
        {
            if (destinatario == null)
                return null;

            var dest = Encoding.ASCII.GetBytes(string.Empty);
            dest = dest.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            dest = dest.AddBytes(cmd.CharacterCommands.BoldOn());
            dest = dest.AddBytes("Carro/Placa/KM...:");
            dest = dest.AddBytes(cmd.CharacterCommands.BoldOff());
            // Carro and Placa count as missing when null or empty, while KM counts as missing only
            // when null. For example, Carro "GOL", no Placa and KM 5000 print " GOL / NÃO
            // INFORMADO / 5000".
            dest = dest.AddBytes(" " +
                                 (!string.IsNullOrEmpty(destinatario.Carro)
                                     ? destinatario.Carro
                                     : "NÃO INFORMADO") + " / " +
                                 (!string.IsNullOrEmpty(destinatario.Placa)
                                     ? destinatario.Placa
                                     : "NÃO INFORMADO") + " / " +
                                 (destinatario?.KM == null
                                     ? "NÃO INFORMADO"
                                     : destinatario.KM.ToString()) + "\n");

            // The bytes from GetMediaConsumo go between the vehicle line and the driver line,
            // built from the products and the previous and current KM readings.
            dest = dest.AddBytes(GetMediaConsumo(cmd, produtos, destinatario?.KMAnterior, destinatario?.KM));

            var motorista = destinatario.Motorista;
            dest = dest.AddBytes(cmd.CharacterCommands.BoldOn());
            dest = dest.AddBytes("Motorista........:");
            dest = dest.AddBytes(cmd.CharacterCommands.BoldOff());
            dest = dest.AddBytes(" " + (!string.IsNullOrEmpty(motorista) ? motorista : "NÃO INFORMADO") + "\n");

            var telefone = destinatario.Telefone;
            dest = dest.AddBytes(cmd.CharacterCommands.BoldOn());
            dest = dest.AddBytes("Telefone.........:");
            dest = dest.AddBytes(cmd.CharacterCommands.BoldOff());
            dest = dest.AddBytes(" " + (!string.IsNullOrEmpty(telefone) ? telefone : "NÃO INFORMADO") + "\n");

            return dest;
        }

        /// <summary>
        /// The codigo and atendente values are upper-cased and must not be null. The optional date
        /// adds a "Tempo:" line only when supplied.
        /// </summary>
        private byte[] Footer(ICommands cmd, string atendente, string codigo, DateTime? data = null)
        {
            byte[] footerReceipt = Encoding.ASCII.GetBytes(string.Empty);
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.SelectFont(48));
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.Size(9));
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            // The code line is printed with the font and size set just above. Initialize then
            // resets them, so the notice that follows uses the standard mode.
            footerReceipt = footerReceipt.AddBytes("*** " + codigo.ToUpper() + " ***\n");
            footerReceipt = footerReceipt.AddBytes(cmd.Initialize());
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.PrintMode(9));
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            footerReceipt = footerReceipt.AddBytes(cmd.PrintCommands.LineFeed());
            footerReceipt = footerReceipt.AddBytes("*** NAO E DOCUMENTO FISCAL ***");
            footerReceipt = footerReceipt.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            // Another Initialize follows the left alignment here, and PrintMode(9) is applied
            // afresh after it, so the attendant line starts from a known printer state.
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            footerReceipt = footerReceipt.AddBytes(cmd.Initialize());
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.PrintMode(9));
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.BoldOn());
            footerReceipt = footerReceipt.AddBytes("Atendente:");
            footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.BoldOff());
            footerReceipt = footerReceipt.AddBytes(" " + atendente.ToUpper() + "\n");


            if (data != null)
            {
                footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.BoldOn());
                footerReceipt = footerReceipt.AddBytes("Tempo:");
                footerReceipt = footerReceipt.AddBytes(cmd.CharacterCommands.BoldOff());
                // ToDateAgo turns the timestamp into elapsed-time text.
                footerReceipt = footerReceipt.AddBytes(" " + data.Value.ToDateAgo() + "\n");
            }

            footerReceipt = footerReceipt.AddBytes(cmd.PrintCommands.LineFeed());
            return footerReceipt;
        }
        #endregion

        /// <summary>
        /// Builds one copy of the prepaid-credit receipt. The viaEstabelecimento flag chooses the
        /// establishment or customer caption. The sistemaOffline flag replaces the balance lines
        /// with an off-line notice. The receipt ends with a signature area and a partial cut.
        /// </summary>
        private byte[] GetCreditoPrePagoTicket(ICommands cmd, PagamentoInfoImpressao pagtoInfo, Boolean viaEstabelecimento = true, Boolean sistemaOffline = false)
        {
            byte[] receipt = Encoding.ASCII.GetBytes(string.Empty);
            receipt = receipt.AddBytes(cmd.Initialize());
            receipt = receipt.AddBytes(cmd.CharacterCommands.PrintMode(9));
            // Header is given an empty string as its third argument, and the caption follows it in
            // the centre.
            receipt = receipt.AddBytes(this.Header(cmd, pagtoInfo.EmpresaInfo, ""));
            receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            receipt = receipt.AddBytes("CREDITO PRÉ-PAGO - " + (viaEstabelecimento ? "VIA ESTABELECIMENTO" : "VIA CLIENTE"));
            receipt = receipt.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            
            // When CCCodigo passes the CPF or CNPJ check, it is printed formatted under CPF/CNPJ;
            // any other value causes ClienteCodigo to be shown as the account instead.
            if (pagtoInfo.CCCodigo.IsCpf() || pagtoInfo.CCCodigo.IsCnpj())
            {
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
                receipt = receipt.AddBytes("CPF/CNPJ.........:");
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
                receipt = receipt.AddBytes(" " + pagtoInfo.CCCodigo.ToCNPJorCPF() + "\n");
            }
            else
            {
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
                receipt = receipt.AddBytes("Conta............:");
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
                receipt = receipt.AddBytes(" " + pagtoInfo.ClienteCodigo + "\n");
            }

            receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
            receipt = receipt.AddBytes("Cliente..........:");
            receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
            // The ?? operator falls back to ClienteNome only when CCDescricao is null; an empty
            // description is printed as empty.
            receipt = receipt.AddBytes(" " + (pagtoInfo.CCDescricao ?? pagtoInfo.ClienteNome) + "\n");

            receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
            receipt = receipt.AddBytes("Doc. Venda.......:");
            receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
            // The document reference joins the two ids with a dash, for example 123 and 4 give
            // "123-4".
            receipt = receipt.AddBytes(" " + pagtoInfo.InformacaoId + "-" + pagtoInfo.PagamentoId + "\n");

            // Balances are printed only while online, using the current culture's separators. For
            // a CCSaldoAtual of 150.00 and a Valor of 40.00, the lines read 150.00, 40.00 and
            // 110.00.
            if (!sistemaOffline)
            {
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
                receipt = receipt.AddBytes("Saldo Anterior R$:");
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
                receipt = receipt.AddBytes(string.Format(" {0:#,##0.00}\n", pagtoInfo.CCSaldoAtual));

                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
                receipt = receipt.AddBytes("Valor Debitado R$:");
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
                receipt = receipt.AddBytes(string.Format(" {0:#,##0.00}\n", pagtoInfo.Valor));

                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
                receipt = receipt.AddBytes("Saldo Atual R$...:");
                receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
                // The new balance is computed here rather than read from pagtoInfo, so it assumes
                // that CCSaldoAtual is still the balance from before the debit.
                receipt = receipt.AddBytes(string.Format(" {0:#,##0.00}\n", pagtoInfo.CCSaldoAtual - pagtoInfo.Valor));
            }

            receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOn());
            receipt = receipt.AddBytes("Atendente........:");
            receipt = receipt.AddBytes(cmd.CharacterCommands.BoldOff());
            // VendedorNome is upper-cased and must not be null.
            receipt = receipt.AddBytes(" " + pagtoInfo.VendedorNome.ToUpper() + "\n");

            receipt = receipt.AddBytes(new string('-', 64));
            receipt = receipt.AddBytes(cmd.PrintCommands.LineFeed());

            // The off-line notice goes after the separator and before the standard text,
            // explaining why the balance lines are absent.
            if (sistemaOffline)
            {
                String txt1 = "Sistema em modo off-line. Devido à indisponibilidade momentânea de rede, o saldo não pode ser exibido no ticket, e será atualizado em sua conta assim que a conexão for reestabelecida.\n\n";
                receipt = receipt.AddBytes(cmd.CharacterCommands.PrintMode(9));
                receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
                receipt = receipt.AddBytes(txt1);
            }

            var txt = "GUARDE BEM este recibo ele sera necessario para utilizar o valor destacado acima.\n\nPor ser verdade, firmo o presente para que o mesmo sirva como documento.";
            receipt = receipt.AddBytes(cmd.CharacterCommands.PrintMode(9));
            receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            receipt = receipt.AddBytes(txt);

            receipt = receipt.AddBytes(cmd.PrintCommands.LineFeed());
            receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            // The place and date line reads the company's city and state through a chain of
            // properties that must all be non-null. The date uses DateTime.Now, and the month name
            // follows the current culture.
            receipt = receipt.AddBytes(string.Format("{0}-{1}, {2:dd MMMM yyyy}\n", pagtoInfo.EmpresaInfo.Endereco.Cidade.Nome, pagtoInfo.EmpresaInfo.Endereco.Cidade.Estado.Sigla, DateTime.Now));
            
            receipt = receipt.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            // A 36-dash line serves as the signature line, with the company name and formatted
            // document code printed beneath it.
            receipt = receipt.AddBytes(new string('-', 36) + "\n");
            receipt = receipt.AddBytes(pagtoInfo.EmpresaInfo.Nome.ToUpper() + "\n");
            receipt = receipt.AddBytes(pagtoInfo.EmpresaInfo.Codigo.ToCNPJorCPF() + "\n");

            receipt = receipt.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            receipt = receipt.AddBytes(cmd.CharacterCommands.PrintMode(9));
            receipt = receipt.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            receipt = receipt.AddBytes(new string('-', 64) + "\n");
            receipt = receipt.AddBytes("www.loja-software.example\n");
            // The partial cut comes after a feed, and the final Initialize resets printer state so
            // the next job does not inherit this receipt's modes.
            receipt = receipt.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1)); //Codigo do corte parcial
            receipt = receipt.AddBytes(cmd.Initialize());

            return receipt;
        }
    }
}

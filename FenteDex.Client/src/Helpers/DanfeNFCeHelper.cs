/*
 * Builds the ESC/POS byte stream for a consumer fiscal receipt printout, with one section per
 * extension method on ICommands: an issuer header with an optional logo, the item table, totals,
 * payments, and a footer with the access key, a QR code or barcode, and consumer and authorization
 * data. Each method starts from an empty array and reassigns the result of every AddBytes call, so
 * text and printer commands are appended in print order and returned as one buffer. The methods
 * share no fields, but printer state such as page mode, alignment and bold is left set by one
 * section's bytes and carries into whatever is sent next. Rows and separators are sized to 64
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenteDex.BaseModels.DocumentosFiscais.Lists;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.Helpers.EscPos;
using FenteDex.Library.Extensions;

namespace FenteDex.Client.Helpers
{
        public static class DanfeNFCeHelper
        {
            /// <summary>
            /// Emits the issuer block. With a non-empty base64 logo, the logo is decoded by
            /// ToImageFromBase64 and buffered in page mode, and the page area is then reconfigured
            /// with different values before the issuer text is added. Without a logo, standard mode
            /// and centered alignment are used instead. PrintDataPM is sent on both paths.
            /// </summary>
            public static Byte[] Header(this FenteDex.Helpers.EscPos.Interfaces.ICommands cmd, emit emit, String logo )
            {
                // Starts as a zero-length array, and every later step appends to it.
                Byte[] cmdPrt = Encoding.ASCII.GetBytes(String.Empty);

                if (!String.IsNullOrEmpty(logo))
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.SetPageMode());
                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.ConfigurePage(0, 0, 0, 0, 1, 1, 180, 1));
                    cmdPrt = cmdPrt.AddBytes(cmd.LineSpacing.SetLineSpace(46));
                    cmdPrt = cmdPrt.AddBytes(cmd.ImageCommands.BufferImage2(logo.ToImageFromBase64(),true));
                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.ConfigurePage(210, 0, 0, 0, 144, 1, 180, 1));
                }
                else
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.SetStandardMode());
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Center));
                }
;
               
                // Runs on both branches and restores default spacing, replacing the value of 46
                // set on the logo path.
                cmdPrt = cmdPrt.AddBytes(cmd.LineSpacing.DefaultSpace());
                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.LineFeed());
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"{emit.xNome.ToUpper()}\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"CNPJ:");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                // CNPJ is formatted through ToCNPJorCPF, while IE is printed as stored.
                cmdPrt = cmdPrt.AddBytes($" {emit.CNPJ.ToCNPJorCPF()} - ");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"IE:");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                cmdPrt = cmdPrt.AddBytes($"{emit.IE}\n");
                // Address fields are printed as stored, so an empty xCpl leaves two spaces before
                // the dash.
                cmdPrt = cmdPrt.AddBytes($"{emit.enderEmit.xLgr}, {emit.enderEmit.nro} {emit.enderEmit.xCpl} - {emit.enderEmit.xBairro}\n");
                cmdPrt = cmdPrt.AddBytes($"CEP: {emit.enderEmit.CEP.ToCEP()} {emit.enderEmit.xMun}-{emit.enderEmit.UF}\n");
                cmdPrt = cmdPrt.AddBytes($"FONE: {emit.enderEmit.fone}\n");
                // Prints what was buffered in page mode, then leaves page mode so the title below
                // is centered in standard mode.
                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.PrintDataPM());
                cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.SetStandardMode());
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Center));
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes("Documento Auxiliar de Nota Fiscal\nde Consumidor Eletronica\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());

                // The separator width matches the 64-column layout used by the other sections.
                cmdPrt = cmdPrt.AddBytes(new String('-', 64));
                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.LineFeed());

                return cmdPrt;
            }

            /// <summary>
            /// Prints the product table with column widths computed once from the longest code
            /// after LeadZeros, with a minimum of 6, so all rows line up. The description gets what
            /// remains of 35. For example, if the longest code has 4 characters, the code width is
            /// 6 and the description width is 29, so the header is 7+29+7+10+10 = 63 characters. An
            /// empty list makes Max throw InvalidOperationException.
            /// </summary>
            public static Byte[] Items(this FenteDex.Helpers.EscPos.Interfaces.ICommands cmd, List<det> items) 
            {
                Byte[] cmdPrt = Encoding.ASCII.GetBytes(String.Empty);

                var codeMaxLength = items.Max(x => x.prod.cProd.LeadZeros().Length);
                codeMaxLength = codeMaxLength > 6 ? codeMaxLength : 6;

                var descMaxLenth = (35 - codeMaxLength);

                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"{"Codigo".PadRight(codeMaxLength+1)}" +
                    $"{"Descrição".PadRight(descMaxLenth)}" +
                    $"{"Qtde",-7}" +
                    $"{"Vl Unit",10}" +
                    $"{"Vl Total",10}" +
                    $"\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                foreach (var item in items) 
                {
                    // Each code is left-padded with zeros to the shared width. The description is
                    // cut to one character less than its column and then padded, so at least one
                    // space separates it from the quantity. Quantity and unit share a 7-wide
                    // left-aligned field that is not truncated, so longer values push the price
                    // columns to the right. Numbers use current-culture separators.
                    cmdPrt = cmdPrt.AddBytes($"{item.prod.cProd.LeadZeros().PadLeft(codeMaxLength,'0')}" +
                        $" {item.prod.xProd.Left(descMaxLenth-1).PadRight(descMaxLenth).ToUpper()}" +
                        $"{$"{item.prod.qCom.ToDecimal():#,##0.###}{item.prod.uCom}",-7}".ToUpper() +
                        $"{item.prod.vUnCom.ToDecimal(),10:#,##0.00#}" +
                        $"{item.prod.vProd.ToDecimal(),10:#,##0.00}\n");

                // Items whose comb has an encerrante get an extra right-aligned line with nBomba,
                // nBico, vEncIni and vEncFin. The null-conditional skips items without comb.
                if (item.prod.comb?.encerrante!=null)
                {
                    var itemcomb = item.prod.comb;
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Right));
                    cmdPrt = cmdPrt.AddBytes(
                        $"Bomba: {itemcomb.encerrante.nBomba:00} " +
                        $"Bico: {itemcomb.encerrante.nBico:000} " +
                        $"E.I.: {itemcomb.encerrante.vEncIni.ToDecimal():#,##0.00} " +
                        $"E.F.: {itemcomb.encerrante.vEncFin.ToDecimal():#,##0.00}\n");
                }
                }

                cmdPrt = cmdPrt.AddBytes(new String('-', 64));
                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.LineFeed());

                return cmdPrt;
            }
            /// <summary>
            /// Lists each payment with its name left-aligned in 32 columns and its amount
            /// right-aligned in 32. When any card entries exist, it adds a centered title and one
            /// line per card. Pagamentos and CartoesInfo are enumerated directly, so both must be
            /// non-null. The sale id line and the Funcionario block are both gated on CodigoVenda
            /// being non-empty.
            /// </summary>
            public static Byte[] Payments(this FenteDex.Helpers.EscPos.Interfaces.ICommands cmd, DFVendaInfo vendainfo)
            {
                Byte[] cmdPrt = Encoding.ASCII.GetBytes(String.Empty);

                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Left));
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"{"FORMA PAGAMENTO",-32}{"VALOR PAGO R$",32}\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());

                foreach (var pg in vendainfo.Pagamentos)
                    cmdPrt = cmdPrt.AddBytes($"{pg.NomePagamento,-32}{pg.Valor,32:#,##0.00}\n");

                if (vendainfo.CartoesInfo.Any())
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Center));
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                    cmdPrt = cmdPrt.AddBytes($"*** RELACAO DE CARTOES ***\n");
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Left));

                    // The widths add up to 64: name 24, "Parc.: " plus 2 is 9, "Aut.: " plus 10 is
                    // 16, and "Vl.: " plus 10 is 15. Longer names or authorizations are not cut
                    // and shift the rest of the line.
                    foreach (var cardInfo in vendainfo.CartoesInfo)
                        cmdPrt = cmdPrt.AddBytes($"{cardInfo.Nome.ToUpper(),-24}" +
                            $"Parc.: {cardInfo.Parcela,-2}" +
                            $"Aut.: {cardInfo.Autorizacao,-10}" +
                            $"Vl.: {cardInfo.Valor.ToDecimal(),10:#,##0.00}\n");
                }

                if (!String.IsNullOrEmpty(vendainfo.CodigoVenda))
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Right));
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                    cmdPrt = cmdPrt.AddBytes($"Id. Venda: {vendainfo.CodigoVenda}\n");
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                }

                if (!String.IsNullOrEmpty(vendainfo.CodigoVenda))
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Left));
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                    cmdPrt = cmdPrt.AddBytes($"Funcionario:\n");
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                    cmdPrt = cmdPrt.AddBytes($"{vendainfo.Funcionario}\n");
                }

                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.LineFeed());
                return cmdPrt;
            }

            /// <summary>
            /// Resets bold and leaves page mode first, so totals print in standard mode with right
            /// alignment regardless of what the previous section left set. Labels are right-aligned
            /// in 25 columns and values in 10. The discount and surcharge lines appear only when
            /// their amount is above zero. qtditems comes from the caller and is not counted here.
            /// </summary>
            public static Byte[] Totals(this FenteDex.Helpers.EscPos.Interfaces.ICommands cmd, Int32 qtditems, total total)
            {
                Byte[] cmdPrt = Encoding.ASCII.GetBytes(String.Empty);
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.SetStandardMode());
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Right));
                cmdPrt = cmdPrt.AddBytes($"{"Qtde. total de itens",25}{qtditems, 10}\n");
                cmdPrt = cmdPrt.AddBytes($"{"Valor total R$"            ,25}{total.ICMSTot.vProd , 10:#,##0.00}\n");
                if (total.ICMSTot.vDesc.ToDecimal() > 0m) cmdPrt = cmdPrt.AddBytes($"{"Desconto R$"                 ,25}{total.ICMSTot.vDesc,10:#,##0.00}\n");
                if (total.ICMSTot.vOutro.ToDecimal() > 0m) cmdPrt = cmdPrt.AddBytes($"{"Acréscimo R$"                  ,25}{total.ICMSTot.vOutro,10:#,##0.00}\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"{"Valor a pagar R$"          ,25}{total.ICMSTot.vNF   ,10:#,##0.00}\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                cmdPrt = cmdPrt.AddBytes(new String('-', 64));

                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.LineFeed());

                return cmdPrt;
            }

            /// <summary>
            /// Prints the access key, then either a QR code in page mode for model 65 or, for other
            /// models, a Code128 barcode of infprot.chNFe when one exists. It follows with
            /// consumer, number, series, emission and authorization lines. dest is optional. A null
            /// infprot skips the barcode and the authorization lines.
            /// </summary>
            public static Byte[] Footer(this FenteDex.Helpers.EscPos.Interfaces.ICommands cmd, String chnfce, String qrcode, ide ide, infProt infprot, dest dest = null)
            {
                Byte[] cmdPrt = Encoding.ASCII.GetBytes(String.Empty);

                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.SetAlignment(FenteDex.Helpers.EscPos.Enums.Alignment.Center));
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"Consulte pela Chave de Acesso em:\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                // Skips the first three characters and splits the next 44 into groups of 2, 4, 14,
                // 2, 3, 9, 1 and 9. A key shorter than 47 characters makes Substring throw
                // ArgumentOutOfRangeException.
                cmdPrt = cmdPrt.AddBytes($"{chnfce.Substring(3, 2)} {chnfce.Substring(5, 4)} {chnfce.Substring(9, 14)} {chnfce.Substring(23, 2)} {chnfce.Substring(25, 3)} {chnfce.Substring(28, 9)} {chnfce.Substring(37, 1)} {chnfce.Substring(38, 9)}");
                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.LineFeed());

                if (ide.mod == "65")
                {

                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.SetPageMode());
                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.PrintDirection(0));
                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.ConfigurePage(0, 0, 0, 0, 1, 1, 180, 1));
                    // An empty qrcode skips the QR commands, but page mode stays active for the
                    // lines below.
                    if (!String.IsNullOrEmpty(qrcode))
                    {
                        cmdPrt = cmdPrt.AddBytes(cmd.QrCodeCommands.SetModel(1 + 49));
                        cmdPrt = cmdPrt.AddBytes(cmd.QrCodeCommands.SetSize(4));
                        cmdPrt = cmdPrt.AddBytes(cmd.QrCodeCommands.SetErroLevel(48 + 0));
                        cmdPrt = cmdPrt.AddBytes(cmd.QrCodeCommands.SetData(qrcode));
                        cmdPrt = cmdPrt.AddBytes(cmd.QrCodeCommands.PrintBuffer());
                    }

                    cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.ConfigurePage(180, 0, 0, 0, 144, 1, 180, 1));
                }
                else
                {
                    // The barcode data is infprot.chNFe, not chnfce. The null-conditional keeps a
                    // null infprot from throwing here.
                    if (!String.IsNullOrEmpty(infprot?.chNFe))
                    {

                        cmdPrt = cmdPrt.AddBytes(cmd.BarCodeCommands.SetWidht(FenteDex.Helpers.EscPos.Interfaces.Commands.BarCodeWidth.w304pt));
                        cmdPrt = cmdPrt.AddBytes(cmd.BarCodeCommands.SetHeight(100));
                        cmdPrt = cmdPrt.AddBytes(cmd.BarCodeCommands.SetPosition(FenteDex.Helpers.EscPos.Interfaces.Commands.BarCodeHri.NotPrinted));
                        cmdPrt = cmdPrt.AddBytes(cmd.BarCodeCommands.SetData(FenteDex.Helpers.EscPos.Interfaces.Commands.BarCodeType.Code128, infprot.chNFe));
                        cmdPrt = cmdPrt.AddBytes(cmd.BarCodeCommands.SetFont(FenteDex.Helpers.EscPos.Interfaces.Commands.BarCodeHriFont.Font_B_9x17));
                    }
                }

                if (dest == null)
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                    cmdPrt = cmdPrt.AddBytes($"CONSUMIDOR NÃO IDENTIFICADO\n");
                }
                else
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                    cmdPrt = cmdPrt.AddBytes($"CONSUMIDOR\n");
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                    // CNPJ is used when present, otherwise CPF. When xNome equals "Nota Legal",
                    // the name is not printed.
                    cmdPrt = cmdPrt.AddBytes($"{(dest.CNPJ??dest.CPF).ToCNPJorCPF()}");
                    if (dest.xNome != "Nota Legal") cmdPrt = cmdPrt.AddBytes($" - {dest.xNome}\n");
                }
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"Número: ");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                cmdPrt = cmdPrt.AddBytes($"{ide.nNF,-9}");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"Série: ");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                cmdPrt = cmdPrt.AddBytes($"{ide.serie,-4}\n");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                cmdPrt = cmdPrt.AddBytes($"Emissão: ");
                cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                cmdPrt = cmdPrt.AddBytes($"{ide.dhEmi.ToDateString("dd/MM/yyyy HH:mm")}\n");

                // Authorization number and date are printed only when infprot is present.
                if (infprot != null)
                {
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                    cmdPrt = cmdPrt.AddBytes($"Aut.: ");
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                    cmdPrt = cmdPrt.AddBytes($"{infprot.nProt}\n");
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOn());
                    cmdPrt = cmdPrt.AddBytes($"Dt aut.: ");
                    cmdPrt = cmdPrt.AddBytes(cmd.CharacterCommands.BoldOff());
                    cmdPrt = cmdPrt.AddBytes($"{infprot.dhRecbto.ToDateString("dd/MM/yyyy HH:mm")}");
                }

                // Sent for every model. After the model 65 branch it prints the page-mode content
                // before standard mode is restored.
                cmdPrt = cmdPrt.AddBytes(cmd.PrintCommands.PrintDataPM());
                cmdPrt = cmdPrt.AddBytes(cmd.PostionCommands.SetStandardMode());

                return cmdPrt;
            }
        }
    }

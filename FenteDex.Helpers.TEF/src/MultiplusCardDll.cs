/*
 * Implements ITef by calling functions exported from the native Resources\TefClientmc.dll. Each
 * call takes the company and partner identifiers from TefData and returns a text reply marshalled
 * from an ANSI BSTR. Venda picks the debit, credit or cash-credit export, parses the
 * semicolon-separated reply lines into the TefData and then confirms. SolicitaDadosAdicionais
 * requests a CPF, confirms and condenses the reply with HandleRetornoTEF. Operations with no
 * native call here throw NotSupportedException, and every call made passes 0 for the coupon and
 * reader numbers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FenteDex.Helpers.TEF;
using FenteDex.Helpers.Tef.DataObjects;
using FenteDex.Helpers.Tef.Interfaces;
using FenteDex.Helpers.TEF.DataObjects;
using FenteDex.Helpers.TEF.Enums;

namespace FenteDex.Helpers.TEF
{
    public class MultiplusCardDll : ITef
    {
        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string VendeCredito(string sCNPJCliente, string sCNPJParceiro, double dValor, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string VendeCreditoVista(string sCNPJCliente, string sCNPJParceiro, double dValor, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string VendeCreditoParcLoja(string sCNPJCliente, string sCNPJParceiro, int iParcelas, double dValor, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string VendeCreditoParcAdm(string sCNPJCliente, string sCNPJParceiro, int iParcelas, double dValor, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string VendeDebito(string sCNPJCliente, string sCNPJParceiro, double dValor, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string Confirmar(string sCNPJCliente, string sCNPJParceiro, int iNumeroCupom);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string Cancelar(string sCNPJCliente, string sCNPJParceiro, double dValor, int iCupom, string sControle, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string Adm(string sCNPJCliente, string sCNPJParceiro, double dValor, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string Atv(string sCNPJCliente, string sCNPJParceiro, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string Relatorio(string sCNPJCliente, string sCNPJParceiro, int iNumeroCupom, int iLeitor);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string Desfazimento(string sCNPJCliente, string sCNPJParceiro, int iNumeroCupom);

        [DllImport(@"Resources\TefClientmc.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.AnsiBStr)]
        private static extern string SolicitarCPF(string sCNPJCliente, string sCNPJParceiro, int iNumeroCupom);

        public bool Administrativo(ref TefData data)
        {
            throw new NotSupportedException();
        }

        public bool AtualizaPrecos()
        {
            throw new NotSupportedException();
        }

        public bool AtualizaTabela()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Cancels using the stored IdControle as the control value, with coupon and reader 0; the
        /// DLL reply is kept unparsed in data.Retorno.
        /// </summary>
        public bool Cancelar_ConfirmadaTef(ref TefData data)
        {
            try
            {
                data.Retorno = MultiplusCardDll.Cancelar(data.CnpjEmpresa, data.IdParceiro, data.ValorTransacionado, 0, data.IdControle, 0);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool Cancelar_NaoConfirmadaTef(ref TefData data)
        {
            throw new NotSupportedException();
        }

        public bool Comprovante(ref List<string> espelho, ref int linhaRecorte)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The native reply is discarded and the coupon number is 0, so true here means only that
        /// the call returned without throwing.
        /// </summary>
        public bool Confirmar(ref TefData data)
        {
            try
            {
                MultiplusCardDll.Confirmar(data.CnpjEmpresa, data.IdParceiro, 0);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool ConsultaCheque(ref TefData data)
        {
            throw new NotSupportedException();
        }

        public bool Venda(ref TefData data)
        {
            try
            {
                // CDT with more than one installment goes to VendeCredito, while 0 or 1
                // installments go to VendeCreditoVista.
                switch (data.CartaoTipo)
                {
                    case "DBT":
                        data.Retorno = MultiplusCardDll.VendeDebito(data.CnpjEmpresa, data.IdParceiro, data.ValorTransacionado, 0, 0);
                        break;
                    case "CDT":
                        if (data.Parcelas > 1)
                            data.Retorno = MultiplusCardDll.VendeCredito(data.CnpjEmpresa, data.IdParceiro, data.ValorTransacionado, 0, 0);
                        else data.Retorno = MultiplusCardDll.VendeCreditoVista(data.CnpjEmpresa, data.IdParceiro, data.ValorTransacionado, 0, 0);
                        break;
                    default:
                        // Any other CartaoTipo, for example CFC, throws before the DLL is called.
                        throw new InvalidOperationException($"Tipo de venda desconhecido: {data.CartaoTipo}");
                }

                // The reply is upper-cased here, so the text checks below compare against
                // upper-case text.
                data.Retorno = data.Retorno.ToUpper();
                // For an operator cancellation, the third ';' field of the reply becomes
                // MessageError and the method returns true without confirming.
                if (data.Retorno.ToUpper().Contains("CANCELADO PELO OPERADOR"))
                {
                    data.MessageError = data.Retorno.Split(';')[2];
                }
                else if (!string.IsNullOrEmpty(data.Retorno))
                {
                    // A success reply needs at least two lines. The second line, split on ';',
                    // supplies the card name at index 3, authorization at 5, NSU at 6 and control
                    // id at 9. MessageUser is the third ';' field counted across the whole text.
                    var retornoVenda = data.Retorno.Split('\n')[1]?.Split(';');
                    data.Aut = retornoVenda[5];
                    data.IdControle = retornoVenda[9];
                    data.MessageUser = data.Retorno.Split(';')[2];
                    data.Nsu = retornoVenda[6];
                    data.NomeCartao = retornoVenda[3];
                    // The timestamp is the last ';' field of the last line with backslashes
                    // removed; if DateTime.TryParse rejects it under the current culture, the
                    // local clock is used instead.
                    var dataStr = data.Retorno.Split('\n').LastOrDefault()?.Split(';').LastOrDefault();
                    dataStr = dataStr.Replace("\\", "");
                    if (DateTime.TryParse(dataStr, out DateTime dataTemp))
                    {
                        data.DataHora = dataTemp;
                    }
                    else data.DataHora = DateTime.Now;

                
                    // Confirmation follows every parsed sale, and its result is not checked.
                    this.Confirmar(ref data);
                }
                else
                {
                    // An empty reply returns false, leaving data unchanged apart from Retorno.
                    return false;
                }


                return true;
            }
            catch
            {
                throw;
            }
        }

        public bool SolicitaDadosAdicionais(ref TefData data)
        {
            try
            {
                // The CPF is requested and confirmed before the reply is parsed. HandleRetornoTEF
                // may return null, which the ?. carries through into Retorno; otherwise the text
                // is upper-cased with every \n removed.
                data.Retorno = MultiplusCardDll.SolicitarCPF(data.CnpjEmpresa, data.IdParceiro, 0);
                MultiplusCardDll.Confirmar(data.CnpjEmpresa, data.IdParceiro, 0);
                data.Retorno = HandleRetornoTEF(data.Retorno);
                data.Retorno = data.Retorno?.ToUpper().Replace("\n", "");
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Handle the return. Gets the last error message and all information
        /// </summary>
        /// <param name="retorno">Return from TEF</param>
        /// <returns></returns>
        private string HandleRetornoTEF(string retorno)
        {
            // Error holds the message of the most recent S line, and Info collects I-line texts,
            // each followed by Environment.NewLine.
            string Info = string.Empty;
            string Error = string.Empty;
            // Each Environment.NewLine is replaced by one '¬' so a two-character break splits as a
            // single separator; a bare \n that differs from Environment.NewLine stays inside its
            // line.
            List<string> linhas = retorno.Replace(Environment.NewLine, "¬").Split('¬').ToList();
            foreach (string s in linhas)
            {
                var checkType = s.Split(';').ToList();
                // An S line needs at least three fields. Status 0 returns its message at once,
                // ignoring later lines and any gathered info; any other status only records the
                // message and scanning continues.
                if (checkType[0] == "S")
                {
                    var status = checkType[1];
                    Error = checkType[2];
                    if (status == "0") return Error;
                    continue;
                }

                //Check if is Information
                if (checkType[0] == "I")
                {
                    // Lines starting with anything other than S or I, including empty lines, are
                    // skipped.
                    Info += checkType[1] + Environment.NewLine;
                }
            }

            // Returns null when there is neither an S message nor non-blank info; otherwise, for
            // example, lines "I;A" and "S;1;B" give "B\nA" followed by Environment.NewLine.
            if (string.IsNullOrEmpty(Error) && string.IsNullOrWhiteSpace(Info)) return null;
            return Error + "\n" +  Info ;
        }
    }
}

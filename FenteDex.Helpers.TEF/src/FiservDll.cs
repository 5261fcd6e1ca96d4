/*
 * Runs card operations through a modal pinpad dialog and maps each result back onto the caller's
 * TefData. Each operation builds a fresh IntPosData request with an identification in Unix seconds
 * and date and time strings, lets SetTipoCartao set the card function and product lists where it
 * is called, wraps the request in a ViewFiserv and shows frmTef over it. After the dialog closes
 * it passes ViewFiserv.IntPos to GetData. The Proxy_Setting held in mSettings goes to every view
 * and also selects the IsHomologacao branch in SetTipoCartao. Exceptions are logged and rethrown,
 * so a returned true says nothing about the transaction status, which is found only in TefData.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenteDex.Helpers.Tef.DataObjects;
using FenteDex.Helpers.Tef.Interfaces;
using FenteDex.Helpers.Tef.View;
using FenteDex.Helpers.TEF.DataObjects;
using FenteDex.Helpers.TEF.Enums;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.Tef
{
    public class FiservDll : ITef
    {
        private FiservData.Proxy_Setting mSettings;

        private readonly Logger Logger;

        /// <summary>
        /// The logger is named after the runtime type's full name, so a subclass logs under its own
        /// name.
        /// </summary>
        public FiservDll(FiservData.Proxy_Setting setting)
        {
            this.mSettings = setting;
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        public bool Administrativo(ref TefData data)
        {
            try
            {
                // Only Administrativo fills in a missing DataHora; the other operations send null
                // date and time strings when DataHora is unset.
                if (!data.DataHora.HasValue)
                    data.DataHora = DateTime.Now;

                var pinpadData = new IntPosData()
                {
                    _000_Header = TipoOperacao.Administrativo
                    , _001_Identificacao = GetTimeStamp()
                    , _022_DataTransacao = data.DataHora?.ToString("dd/MM/yyyy")
                    , _023_HoraTransacao = data.DataHora?.ToString("HH:mm")
                    , _716_EmpresaAutomacao = TipoOperacao.EmpresaAutomacao

                };

                // GetData runs inside the using block, so IntPos is read before the view is
                // disposed.
                using (var oViewFiserv = new ViewFiserv(mSettings, pinpadData))
                {
                    var frmTef = new frmTef(oViewFiserv);
                    // ShowDialog blocks until the form closes; its DialogResult is ignored, so
                    // GetData runs however the dialog was closed.
                    frmTef.ShowDialog();

                    this.GetData(ref data, oViewFiserv.IntPos);
                }


                // true only means no exception escaped; the outcome is in data.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        public bool AtualizaPrecos()
        {
            throw new NotImplementedException();
        }

        public bool AtualizaTabela()
        {
            throw new NotImplementedException();
        }

        public bool Cancelar_ConfirmadaTef(ref TefData data)
        {
            try
            {
                var pinpadData = new IntPosData()
                {
                    _000_Header = TipoOperacao.Cancelamento
                    , _001_Identificacao = GetTimeStamp()
                    , _013_AUT = data.Aut
                    , _012_NSU = data.Nsu
                    , _022_DataTransacao = data.DataHora?.ToString("dd/MM/yyyy")
                    , _023_HoraTransacao = data.DataHora?.ToString("HH:mm")
                    , _003_ValorTotal = data.ValorTransacionado
                };

                // Called after _003_ValorTotal is set, which SetTipoCartao needs when it builds
                // the fixed CFC product list.
                this.SetTipoCartao(ref data, pinpadData);

                using (var oViewFiserv = new ViewFiserv(mSettings, pinpadData))
                {
                    var frmTef = new frmTef(oViewFiserv);
                    frmTef.ShowDialog();

                    this.GetData(ref data, oViewFiserv.IntPos);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        public bool Cancelar_NaoConfirmadaTef(ref TefData data)
        {
            try
            {
                var pinpadData = new IntPosData()
                {
                    _000_Header = TipoOperacao.NaoConfirmacao
                    , _001_Identificacao = GetTimeStamp()
                    , _013_AUT = data.Aut
                    , _012_NSU = data.Nsu
                    , _022_DataTransacao = data.DataHora?.ToString("dd/MM/yyyy")
                    , _023_HoraTransacao = data.DataHora?.ToString("HH:mm")
                    , _003_ValorTotal = data.ValorTransacionado
                };

                this.SetTipoCartao(ref data, pinpadData);

                using (var oViewFiserv = new ViewFiserv(mSettings, pinpadData))
                {
                    var frmTef = new frmTef(oViewFiserv);
                    frmTef.ShowDialog();

                    this.GetData(ref data, oViewFiserv.IntPos);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        public bool Comprovante(ref List<string> espelho, ref int linhaRecorte)
        {
            throw new NotImplementedException();
        }

        public bool Confirmar(ref TefData data)
        {
            try
            {
                // Confirmation does not call SetTipoCartao, so no card function code is sent.
                var pinpadData = new IntPosData()
                {
                    _000_Header = TipoOperacao.Confirmacao
                    , _001_Identificacao = GetTimeStamp()
                    , _013_AUT = data.Aut
                    , _012_NSU = data.Nsu
                    , _022_DataTransacao = data.DataHora?.ToString("dd/MM/yyyy")
                    , _023_HoraTransacao = data.DataHora?.ToString("HH:mm")
                    , _003_ValorTotal = data.ValorTransacionado
                };

                using (var oViewFiserv = new ViewFiserv(mSettings, pinpadData))
                {
                    var frmTef = new frmTef(oViewFiserv);
                    frmTef.ShowDialog();

                    this.GetData(ref data, oViewFiserv.IntPos);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        public bool ConsultaCheque(ref TefData data)
        {
            throw new NotImplementedException();
        }

        public bool Venda(ref TefData data)
        {
            try
            {
                // The product fields take TefData's list instances themselves; if those are null,
                // the request fields become null too.
                var pinpadData = new IntPosData()
                {
                    _000_Header = TipoOperacao.Transacao
                    , _001_Identificacao = GetTimeStamp()
                    , _013_AUT = data.Aut
                    , _012_NSU = data.Nsu
                    , _022_DataTransacao = data.DataHora?.ToString("dd/MM/yyyy")
                    , _023_HoraTransacao = data.DataHora?.ToString("HH:mm")
                    , _003_ValorTotal = data.ValorTransacionado
                    , _515_Produto_EAN = data.ProdEAN
                    , _524_Produto_ValorVenda = data.ProdTotalItem
                    , _534_Produto_Qtde = data.ProdQtde
                    , _537_Produto_Descricao = data.ProdDescricao
                };

                // May overwrite or empty the product lists assigned above, depending on CartaoTipo
                // and mSettings.IsHomologacao.
                this.SetTipoCartao(ref data, pinpadData);

                using (var oViewFiserv = new ViewFiserv(mSettings, pinpadData))
                {
                    var frmTef = new frmTef(oViewFiserv);
                    frmTef.ShowDialog();

                    GetData(ref data, oViewFiserv.IntPos);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        public bool SolicitaDadosAdicionais(ref TefData data)
        {
            try
            {

                // No header or amount is set here, and DataHora is not defaulted, so a missing
                // DataHora sends null date and time.
                var pinpadData = new IntPosData()
                {
                    _001_Identificacao = GetTimeStamp()
                    , _007_DocumentoPessoa = data.IdNumeroDocumento
                    , _022_DataTransacao = data.DataHora?.ToString("dd/MM/yyyy")
                    , _023_HoraTransacao = data.DataHora?.ToString("HH:mm")

                };


                using (var oViewFiserv = new ViewFiserv(mSettings, pinpadData))
                {
                    var frmTef = new frmTef(oViewFiserv);
                    frmTef.ShowDialog();

                    this.GetData(ref data, oViewFiserv.IntPos);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Whole seconds since the Unix epoch, computed from UtcNow and truncated; two calls in the
        /// same second return the same identification.
        /// </summary>
        private string GetTimeStamp() => ((long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds).ToString();

        /// <summary>
        /// Stores the response in data.oRetorno, inserts the break marker into the response's own
        /// receipt list, then copies receipt, identifiers, messages, amounts and date and time onto
        /// data.
        /// </summary>
        private void GetData(ref TefData data, IntPosData intposData)
        {
            try
            {
                data.oRetorno = intposData;

                if (data.oRetorno._029_ComprovanteCompleto != null)
                {
                    // The break index must be non-negative and below Count; a negative value makes
                    // Insert throw, and the exception is logged and rethrown.
                    if (data.oRetorno._028_001_QuebraLinhaComprovante.HasValue)
                        if (data.oRetorno._028_001_QuebraLinhaComprovante < data.oRetorno._029_ComprovanteCompleto.Count)
                            data.oRetorno._029_ComprovanteCompleto.Insert((int)data.oRetorno._028_001_QuebraLinhaComprovante, "<break>");

                    data.Retorno = string.Join("\n", data.oRetorno._029_ComprovanteCompleto);
                }

                data.NomeCartao = data.oRetorno._010_000_NomeProduto;
                data.Nsu = data.oRetorno._012_NSU;
                data.Aut = data.oRetorno._013_AUT;
                data.IdControle = data.oRetorno._001_Identificacao;

                // On a failed status ValorTransacionado and ValorDesconto keep their request
                // values, and neither message field is cleared from an earlier call.
                if (data.oRetorno._009_StatusTransacao != "0")
                {
                    data.MessageError = data.oRetorno._030_TextoOperador;
                }
                else
                {
                    data.MessageUser = data.oRetorno._030_TextoOperador;

                    if (data.oRetorno._003_ValorTotal.HasValue)
                        data.ValorTransacionado = data.oRetorno._003_ValorTotal.Value;

                    if (data.oRetorno._709_ValorDesconto != null)
                        data.ValorDesconto = data.oRetorno._709_ValorDesconto.Value;

                }

                // Slashes are stripped, then "/" is inserted at index 4 and afterwards at index 2,
                // so the first insert does not shift the second position; ddMMyyyy and dd/MM/yyyy
                // both end as dd/MM/yyyy, and strings of three characters or fewer pass through
                // unchanged.
                var dt = data.oRetorno?._022_DataTransacao ?? string.Empty;
                if (!string.IsNullOrEmpty(dt) && dt.Length > 3)
                {
                    dt = dt.Replace("/", "");
                    dt = dt.Insert(4, "/").Insert(2, "/");
                }

                // Colons are stripped, then four digits become HH:mm (1430 gives 14:30) and six
                // become HH:mm:ss (143005 gives 14:30:05); any other length is left without
                // separators.
                var hr = data.oRetorno?._023_HoraTransacao ?? string.Empty;
                if (!string.IsNullOrEmpty(hr) && hr.Length > 3)
                {
                    hr = hr.Replace(":", "");
                    if (hr.Length == 4)
                        hr = hr.Insert(2, ":");
                    else if (hr.Length == 6)
                        hr = hr.Insert(4, ":").Insert(2, ":");
                }

                // DataHora is replaced only when both date and time are non-empty, using the
                // ToDateTime extension on the combined string.
                if (!string.IsNullOrEmpty(dt) && !string.IsNullOrEmpty(hr))
                    data.DataHora = (dt + " " + hr).ToDateTime();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps TefData.CartaoTipo to the request's card function code, then adjusts the product
        /// lists for the two fleet types; a null or unlisted card type leaves the code null.
        /// </summary>
        private void SetTipoCartao(ref TefData data, IntPosData intposData)
        {
            switch (data.CartaoTipo)
            {
                case ("DBT"): { intposData._000_004_Tef_funcao = 2; break; } // Débito      
                case ("CDT"): { intposData._000_004_Tef_funcao = 3; break; } // Crédito     
                // CFC and CFS share one function code and differ only in the product-list handling
                // below.
                case ("CFC"): { intposData._000_004_Tef_funcao = 7; break; } // Frota Contabilizado
                case ("CFS"): { intposData._000_004_Tef_funcao = 7; break; } // Frota Sem Pinpad
                case ("CTD"): { intposData._000_004_Tef_funcao = 122; break; } // Pré-Pagamento 
                case ("VCH"): { intposData._000_004_Tef_funcao = 1000; break; } // Voucher
            }

            // With IsHomologacao set, a CFC request gets a fixed one-item product list priced at
            // the full amount, replacing whatever Venda copied in; reading _003_ValorTotal.Value
            // relies on every caller having set the amount first.
            if (mSettings.IsHomologacao && data.CartaoTipo == "CFC")
            {
                intposData._515_Produto_EAN = new List<string>() { "00000000000001" };
                intposData._524_Produto_ValorVenda = new List<double>() { intposData._003_ValorTotal.Value };
                intposData._534_Produto_Qtde = new List<double>() { 1.51 };
                intposData._537_Produto_Descricao = new List<string>() { "GASOLINA C COMUM" };
                return;
            }
            else
            {
                // The ?. guards cover lists that Venda set to null; because Venda assigns
                // TefData's own lists, clearing them here also empties the caller's ProdEAN,
                // ProdTotalItem, ProdQtde and ProdDescricao.
                if (data.CartaoTipo == "CFS")
                {
                    intposData._515_Produto_EAN?.Clear();
                    intposData._524_Produto_ValorVenda?.Clear();
                    intposData._534_Produto_Qtde?.Clear();
                    intposData._537_Produto_Descricao?.Clear();
                }
            }
        }
    }
}

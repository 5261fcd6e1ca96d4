/*
 * Runs TEF operations by exchanging request and response files through one IntPos instance. Each
 * supported operation first calls CheckGP, which writes an ATV request and waits for its response.
 * It then fills an IntPosData taken from a TipoOperacao header and passes it to GetWaitFile. That
 * method writes the request, waits for the reply, stores it in data.oRetorno and, when asked,
 * copies receipt, card, NSU, amount and date fields into the TefData. Sales and both cancellations
 * follow an approved reply (status "0") with a CNF request sent on a clone of the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using NLog;
using static FenteDex.Helpers.Tef.DataObjects.FiservData;
using FenteDex.Helpers.Tef.Interfaces;
using FenteDex.Helpers.TEF.DataObjects;
using FenteDex.Helpers.TEF.Enums;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.TEF
{
    public class TrocaArquivos : ITef
    {
        /// <summary>
        /// Shared by every call: each exchange sets its ObjFile before writing, so it holds
        /// whichever request was written last.
        /// </summary>
        private IntPos intPos;
        private readonly Logger Logger;

        /// <summary>
        /// sReq, sResp and sGP go straight to IntPos together with setting.IsSaveLogCmd; a null
        /// setting throws here, before any file work.
        /// </summary>
        public TrocaArquivos(string sReq, string sResp, string sGP, Proxy_Setting setting)
        {
            this.intPos = new IntPos(sReq, sResp, sGP, setting.IsSaveLogCmd);
            this.Logger = LogManager.GetLogger(this.GetType().FullName);
        }

        public bool Administrativo(ref TefData data)
        {
            try
            {
                // The fuel button is enabled only for card types CFC and CFS. The reply is mapped
                // into data because GetWaitFile is called with IsGetData true.
                this.CheckGP();
                var operacao = TipoOperacao.Administrativo.Data;
                operacao._001_Identificacao = this.GetTimeStamp();
                operacao._507_HabilitaBotaoCombustivel = new[] { "CFC", "CFS" }.Contains(data.CartaoTipo);
                operacao._706_CapacidadeAutomacao = data.TipoComunicacao.CapacidadeAutomacao;
                operacao._716_EmpresaAutomacao = TipoOperacao.EmpresaAutomacao;

                this.GetWaitFile(ref data, operacao, true);
                return true;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                throw;
            }
        }

        public bool AtualizaPrecos()
        {
            throw new NotSupportedException();
        }

        public bool AtualizaTabela()
        {
            throw new NotSupportedException();
        }

        public bool Cancelar_ConfirmadaTef(ref TefData data)
        {
            try
            {
                this.CheckGP();
                // Identifies the transaction by amount, NSU and date in ddMMyyyy form; a null
                // DataHora leaves the date field null.
                var operacao = TipoOperacao.Cancelamento.Data;
                operacao._001_Identificacao = this.GetTimeStamp();
                operacao._003_ValorTotal = data.ValorTransacionado;
                operacao._012_NSU = data.Nsu;
                operacao._022_DataTransacao = data.DataHora?.ToString("ddMMyyyy");

                this.GetTipoCartao(data, operacao);

                this.GetWaitFile(ref data, operacao, true);

                // Only an approved reply is confirmed. The CNF is sent with a clone, which
                // receives the confirmation reply and is not read afterwards.
                if (data.oRetorno._009_StatusTransacao == "0")
                {
                    this.Logger.Info($"Confirmando cancelamento confirmada");
                    var dataConfirmacao = (TefData)data.Clone();
                    this.Confirmar(ref dataConfirmacao);
                    this.Logger.Info($"Cancelamento cancelamento confirmada");
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                throw;
            }
        }

        public bool Cancelar_NaoConfirmadaTef(ref TefData data)
        {
            try
            {
                this.CheckGP();
                // Same request shape as Cancelar_ConfirmadaTef except for the NCN header.
                var operacao = TipoOperacao.NaoConfirmacao.Data;
                operacao._001_Identificacao = this.GetTimeStamp();
                operacao._003_ValorTotal = data.ValorTransacionado;
                operacao._012_NSU = data.Nsu;
                operacao._022_DataTransacao = data.DataHora?.ToString("ddMMyyyy");

                this.GetTipoCartao(data, operacao);

                this.GetWaitFile(ref data, operacao, true);

                if (data.oRetorno._009_StatusTransacao == "0")
                {
                    this.Logger.Info($"Confirmando cancelamento não confirmada");
                    var dataConfirmacao = (TefData)data.Clone();
                    this.Confirmar(ref dataConfirmacao);
                    this.Logger.Info($"Cancelamento cancelamento não confirmada");
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                throw;
            }
        }

        public bool Comprovante(ref List<string> espelho, ref int linhaRecorte)
        {
            throw new NotSupportedException();
        }

        public bool Confirmar(ref TefData data)
        {
            try
            {

                this.CheckGP();
                // Builds the CNF from the previous reply, so data.oRetorno must already hold one
                // or the property reads throw. The NSU field gets data.IdControle, which
                // GetWaitFile sets from the reply's _001_Identificacao.
                var operacao = TipoOperacao.Confirmacao.Data;
                operacao._001_Identificacao = this.GetTimeStamp();
                operacao._002_DocumentoFiscalVinculado = data.IdNumeroDocumento;
                operacao._010_000_NomeProduto = data.oRetorno._010_000_NomeProduto;
                operacao._012_NSU = data.IdControle;
                operacao._027_Finalizacao = data.oRetorno._027_Finalizacao;

                // With IsGetData false, only data.oRetorno is replaced; no receipt, card or amount
                // fields are copied.
                this.GetWaitFile(ref data, operacao, false, true);
                return true;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                throw;
            }
        }

        public bool ConsultaCheque(ref TefData data)
        {
            try
            {
                this.CheckGP();
                // Person and cheque fields are sent empty. Because IsGetData defaults to false,
                // the reply lands only in data.oRetorno.
                var operacao = TipoOperacao.Cheque.Data;
                operacao._001_Identificacao = this.GetTimeStamp();
                operacao._002_DocumentoFiscalVinculado = data.IdNumeroDocumento;
                operacao._003_ValorTotal = data.ValorTransacionado;
                operacao._006_TipoPessoa = "";
                operacao._007_DocumentoPessoa = "";
                operacao._008_DataCheque = "";
                operacao._033_Banco = "";
                operacao._034_Agencia = "";
                operacao._036_Conta = "";
                operacao._037_ContaDV = "";
                operacao._038_NumeroCheque = "";

                this.GetWaitFile(ref data, operacao);

                return true;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                throw;
            }
        }

        public bool SolicitaDadosAdicionais(ref TefData data)
        {
            try
            {

                this.CheckGP();
                // Built directly rather than through TipoOperacao.Data, so no header or trailer is
                // assigned here.
                var operacao = new IntPosData();

                this.GetWaitFile(ref data, operacao);

                return true;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                throw;
            }
        }

        public bool Venda(ref TefData data)
        {
            try
            {
                this.Logger.Info("Gerando venda", data);
                this.CheckGP();
                this.Logger.Info("Venda gerada", data);
                var operacao = TipoOperacao.Transacao.Data;
                operacao._001_Identificacao = this.GetTimeStamp();
                operacao._002_DocumentoFiscalVinculado = data.IdNumeroDocumento;
                operacao._003_ValorTotal = data.ValorTransacionado;
                operacao._004_Moeda = 0;
                operacao._204_NumeroCupomFiscal = data.IdNumeroDocumento;
                operacao._210_084_NomeSoftwareHouse = TipoOperacao.SoftwareHouse;
                // CFC and CFS both enable the fuel button and total-value update; only CFC also
                // sends the product EAN, value, quantity and description lists.
                operacao._507_HabilitaBotaoCombustivel = new[] { "CFC", "CFS" }.Contains(data.CartaoTipo);
                operacao._701_022_HabilitaAtualizacaoValorTotal = new[] { "CFC", "CFS" }.Contains(data.CartaoTipo);
                operacao._706_CapacidadeAutomacao = data.TipoComunicacao.CapacidadeAutomacao;
                operacao._716_EmpresaAutomacao = TipoOperacao.EmpresaAutomacao;

                if (data.CartaoTipo == "CFC")
                {
                    operacao._515_Produto_EAN = data.ProdEAN;
                    operacao._524_Produto_ValorVenda = data.ProdTotalItem;
                    operacao._534_Produto_Qtde = data.ProdQtde;
                    operacao._537_Produto_Descricao = data.ProdDescricao;
                }

                this.GetTipoCartao(data, operacao);
                this.Logger.Info("Aguardando retorno");
                this.GetWaitFile(ref data, operacao, true);
                this.Logger.Info("Retorno recebido");
                // On approval, the reply amount is read before confirming and written back
                // afterwards. An approved reply without _003_ValorTotal throws
                // InvalidOperationException at .Value.
                if (data.oRetorno._009_StatusTransacao == "0")
                {
                    var valor = data.oRetorno._003_ValorTotal.Value;
                    this.Logger.Info($"Confirmando venda");
                    var dataConfirmacao = (TefData)data.Clone();
                    this.Confirmar(ref dataConfirmacao);
                    this.Logger.Info($"Venda confirmada");
                    data.ValorTransacionado = valor;
                }
                return true;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the whole seconds since the Unix epoch in UTC as a decimal string, used as the
        /// request identification; two calls within the same second give the same value.
        /// </summary>
        private string GetTimeStamp()
        {

            var origin = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            return origin.ToString();
        }

        /// <summary>
        /// Writes an ATV request and waits on the response path with IsSts true. The response is
        /// not inspected, so this step only waits; any exception from Write or WaitAsync is logged
        /// and rethrown, which aborts the calling operation.
        /// </summary>
        private void CheckGP()
        {
            try
            {
                var ativo = TipoOperacao.GerenciadorPadraoAtivo.Data;
                ativo._001_Identificacao = this.GetTimeStamp();
                intPos.ObjFile = ativo;
                this.intPos.Write(TipoPath.Req, true);
                var resp = this.intPos.WaitAsync(TipoPath.Resp, true);
            }
            catch (Exception e)
            {
                this.Logger.Error(e);
                throw;
            }
        }

        private void GetTipoCartao(TefData data, IntPosData intposData)
        {
            // Dedicated file exchange marks one position in an 80-digit string, while dial file
            // exchange sets _011_TipoTransacao to "10" for CDT or "20" for DBT. Other
            // communication types change nothing in this part.
            if (TipoComunicacao.TrocaArquivosDedicado.Value == data.TipoComunicacao.Value)
            {
                var listCartoes = Enumerable.Repeat(0, 80).ToList();
                switch (data.CartaoTipo)
                {
                    case "CDT":
                        // The position is 1-based, hence the - 1. For example, CDT on a CRT
                        // request sets index 4, giving 80 digits with '1' as the fifth character;
                        // any other header uses position 7.
                        listCartoes[(intposData._000_Header == TipoOperacao.Transacao ? 5 : 7) - 1] = 1;
                        break;
                    case "DBT":
                        listCartoes[(intposData._000_Header == TipoOperacao.Transacao ? 11 : 14) - 1] = 1;
                        break;
                }

                // Card types other than CDT and DBT leave every digit 0, and then _501 is not
                // assigned.
                if (listCartoes.Any(a => a == 1))
                    intposData._501_Controle_TransacaoHabilitada = string.Join(string.Empty, listCartoes);
            }
            else if (TipoComunicacao.TrocaArquivosDial.Value == data.TipoComunicacao.Value)
            {
                switch (data.CartaoTipo)
                {
                    case "CDT":
                        intposData._011_TipoTransacao = "10";
                        break;
                    case "DBT":
                        intposData._011_TipoTransacao = "20";
                        break;
                }
            }

            // Only while a debugger is attached, CFC requests whose product lists are null or
            // empty get fixed sample values.
            if (System.Diagnostics.Debugger.IsAttached && data.CartaoTipo == "CFC")
            {
                if (intposData._515_Produto_EAN?.Any() != true)
                    intposData._515_Produto_EAN = new List<string>() { "00000000000001" };

                if (intposData._524_Produto_ValorVenda?.Any() != true)
                    intposData._524_Produto_ValorVenda = new List<double>() { 8 };

                if (intposData._534_Produto_Qtde?.Any() != true)
                    intposData._534_Produto_Qtde = new List<double>() { 1.51 };

                if (intposData._537_Produto_Descricao?.Any() != true)
                    intposData._537_Produto_Descricao = new List<string>() { "GASOLINA C COMUM" };
            }
        }

        /// <summary>
        /// Writes intposData as the request, blocks on the response through WaitAsync with IsSts
        /// passed through, and stores the reply in data.oRetorno. IsGetData additionally maps the
        /// reply onto data.
        /// </summary>
        private void GetWaitFile(ref TefData data, IntPosData intposData, bool IsGetData = false, bool IsSts = false)
        {
            try
            {
                intPos.ObjFile = intposData;
                intPos.Write(TipoPath.Req, false);
                this.Logger.Info("Iniciando espera");
                data.oRetorno = intPos.WaitAsync(TipoPath.Resp, IsSts);
                this.Logger.Info("Espera finalizada");

                if (IsGetData)
                {
                    if (data.oRetorno._029_ComprovanteCompleto != null)
                    {
                        // "<break>" is inserted only when _028_001 is below the line count; for
                        // example, 3 with 10 lines places it before the fourth line. The receipt
                        // is then joined with \n into data.Retorno.
                        if (data.oRetorno._028_001_QuebraLinhaComprovante != null)
                            if (data.oRetorno._028_001_QuebraLinhaComprovante < data.oRetorno._029_ComprovanteCompleto.Count)
                                data.oRetorno._029_ComprovanteCompleto.Insert(data.oRetorno._028_001_QuebraLinhaComprovante.Value, "<break>");

                        data.Retorno = string.Join("\n", data.oRetorno._029_ComprovanteCompleto);
                    }

                    // Card name priority: a 5-digit numeric brand code looked up in BandeiraPadrao
                    // with "00000" as the second argument, then the product name, then the
                    // administrator name; if none applies, NomeCartao is kept.
                    if (!string.IsNullOrEmpty(data.oRetorno._010_003_CodigoBandeira) &&
                        data.oRetorno._010_003_CodigoBandeira.IsNumeric() &&
                        data.oRetorno._010_003_CodigoBandeira.Length == 5)
                    {
                        var bandeira = new BandeiraPadrao().FirstOrDefault(data.oRetorno._010_003_CodigoBandeira, "00000");
                        if (bandeira != null)
                        {
                            data.NomeCartao = bandeira.Nome;
                        }
                    }
                    else if (!string.IsNullOrEmpty(data.oRetorno._010_000_NomeProduto))
                    {
                        data.NomeCartao = data.oRetorno._010_000_NomeProduto;
                    }
                    else if (!string.IsNullOrEmpty(data.oRetorno._040_NomeAdministradora))
                    {
                        data.NomeCartao = data.oRetorno._040_NomeAdministradora;
                    }

                    data.Nsu = data.oRetorno._012_NSU;
                    data.Aut = data.oRetorno._013_AUT;
                    data.IdControle = data.oRetorno._001_Identificacao;
                    // A missing installment count becomes 1.
                    data.Parcelas = data.oRetorno._018_QuantidadeParcelas ?? 1;
                    // A status other than "0" puts the operator text in MessageError and keeps the
                    // request amount. Approval puts the text in MessageUser and overwrites amount
                    // and discount only when the reply carries them.
                    if (data.oRetorno._009_StatusTransacao != "0")
                    {
                        data.MessageError = data.oRetorno._030_TextoOperador;
                    }
                    else
                    {
                        data.MessageUser = data.oRetorno._030_TextoOperador;
                        if (data.oRetorno._003_ValorTotal.HasValue)
                        {
                            data.ValorTransacionado = data.oRetorno._003_ValorTotal.Value;
                        }
                        
                        if (data.oRetorno._709_ValorDesconto.HasValue)
                        {
                            data.ValorDesconto = data.oRetorno._709_ValorDesconto.Value;
                        }
                    }

                    // A ddMMyyyy date gets "/" at index 4 and then at index 2. Inserting at the
                    // later index first keeps the earlier index valid, giving dd/MM/yyyy; HHmmss
                    // becomes HH:mm:ss the same way. Values of 3 characters or fewer stay as they
                    // are.
                    var dt = data.oRetorno?._022_DataTransacao ?? string.Empty;
                    if (!String.IsNullOrEmpty(dt) && dt.Length > 3)
                    {
                        dt = dt.Insert(4, "/").Insert(2, "/");
                    }
                    var hr = data.oRetorno?._023_HoraTransacao ?? string.Empty;
                    if (!String.IsNullOrEmpty(hr) && hr.Length > 3)
                    {
                        hr = hr.Insert(4, ":").Insert(2, ":");
                    }

                    // DataHora is replaced only when both the date and time parts are present.
                    if (!string.IsNullOrEmpty(dt) && !string.IsNullOrEmpty(hr))
                    {
                        data.DataHora = $"{dt} {hr}".ToDateTime();
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);
                // Both the request and response paths are cleared before the exception is
                // rethrown.
                this.intPos.DeleteAll(TipoPath.Req);
                this.intPos.DeleteAll(TipoPath.Resp);
                throw;
            }
        }
    }
}

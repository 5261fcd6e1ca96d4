/*
 * Exposes Web API GET endpoints that run card-payment (TEF) operations: the administrative
 * function, a sale, a cancellation and a request for additional data. Every parameter is read from
 * request headers. Each endpoint fills a TefData and calls GetTef. GetTef fetches the TEF network
 * record from the server with the client token, extracts the needed native DLLs from embedded
 * resources and builds an ITef through the communication type's factory. The endpoint then runs
 * one ITef operation on the same TefData, passed by ref, and returns the result with HTTP 200; a
 * TefRepostaException becomes a 500 carrying its message, and other exceptions a 500 with a
 * generic message.
 */
using NLog;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Helpers.Tef.Interfaces;
using FenteDex.Helpers.TEF.Enums;
using FenteDex.Helpers.TEF.DataObjects;
using static FenteDex.Helpers.Tef.DataObjects.FiservData;
using FenteDex.Helpers.TEF;
using FenteDex.BaseModels;
using FenteDex.Library.Converters;
using FenteDex.Library;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Client.Controllers
{
    public class TefController : BasePrinterController
    {
        private readonly Logger Logger;

        public TefController()
        {
            // The logger is named after the runtime type's full name, so a derived controller logs
            // under its own name.
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        /// <summary>
        /// Builds the ITef for a single call. data is ref, so the caller's TefData keeps the
        /// TipoComunicacao and GerenciadorPadrao set here. TipoComunicacao must be assigned before
        /// GeraDLL, which checks it, and before Factory is called on it. A missing token or network
        /// record throws, and the calling endpoint turns that into the generic 500 response.
        /// </summary>
        private ITef GetTef(int pdvid, int tefid, ref TefData data)
        {
            try
            {
                // The server lookup runs only after GetToken returns true, because the token is
                // sent with that request.
                if (GetToken())
                {
                    // The request goes to apibaseurl plus "getredetef/", with TEFId and TerminalId
                    // sent as key-value pairs.
                    string apibaseurl = "/api/auxiliares/";

                    //Recupera os parametros da rede TEF
                    RedeTEF redetef = RestHelper.DoRequest<RedeTEF>(ClientSettings.CaminhoServidor,
                                                          apibaseurl,
                                                          "getredetef/",
                                                          null, token,
                                                          false,
                                                          new KeyValuePair<string, string>("TEFId", tefid.ToString()),
                                                          new KeyValuePair<string, string>("TerminalId", pdvid.ToString()));
                    // A null server response stops here, before any of the redetef fields below
                    // are read.
                    if(redetef == null)
                        throw new Exception("Não encontrado Rede Tef!!!");

                    data.TipoComunicacao = TipoComunicacao.FromValue(redetef.TipoComunicacaoTef);
                    data.GerenciadorPadrao = redetef.Caminho_GerenciadorPadrao;

                    //Padroniza em um parametro Fixo
                    Proxy_Setting setting = new Proxy_Setting
                    {
                        IsSaveLogCmd      = ClientSettings.IsTefSaveLog,
                        CodigoEmpresa     = ClientSettings.TefCodigoEmpresa,
                        Ip                = ClientSettings.TefIpServidor,
                        IsHomologacao     = ClientSettings.IsTefHomologacao,
                        IsPinPadQrCode    = ClientSettings.IsTefApresentarQrCode,
                        IsPinPadVerificar = ClientSettings.IsTefVerificarPinPad,
                        IsTLS             = ClientSettings.IsTefTLS,
                        Mensagem          = ClientSettings.TefMensagem,
                        NomeVpnServico    = ClientSettings.TefServicoVPN,
                        PinpadPorta       = ClientSettings.TefPinpadPort,
                        ProxyTLS          = ClientSettings.TefProxyTLS,
                        Terminal          = ClientSettings.TefTerminal,
                        TokenRegistroTLS  = ClientSettings.TefTokenTLS
                    };


                    // The flag is the inverse of the homologation setting, so GeraDLL always
                    // receives a non-null value here. It picks the p-prefixed library unless
                    // homologation is on.
                    GeraDLL(data, !setting.IsHomologacao);

                    // The request and response paths and the manager path come from the server
                    // record, and the remaining options come from local settings. Which ITef is
                    // returned depends on the TipoComunicacao just assigned.
                    return data.TipoComunicacao.Factory(redetef.Caminho_Req, redetef.Caminho_Resp, redetef.Caminho_GerenciadorPadrao,setting);
                }
                else throw new Exception("Não foi possível obter o token de autênticação");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes sure the native TEF libraries are on disk beside the executable, and does so only
        /// for the Fiserv type. Once TEF_DLL.dll exists nothing is extracted again, so a later
        /// switch between production and homologation keeps whichever library was written first. A
        /// null flag follows the homologation branch.
        /// </summary>
        private void GeraDLL(TefData data, bool? isDLLProduction = null)
        {
            string pathFileDll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEF_DLL.dll");

            // Other communication types skip all extraction.
            if (data.TipoComunicacao == TipoComunicacao.Fiserv)
            {
                string existeDllNaRaiz = String.Empty;
                // The presence of TEF_DLL.dll is the only sign of an earlier extraction; the other
                // support DLLs are not checked.
                bool isCopy = !File.Exists(pathFileDll);

                string bitProcess = (Environment.Is64BitProcess ? "64" : "32");
                // Example: a 64-bit process in production searches for "pCliSiTef64I.dll", while a
                // 32-bit process in homologation searches for "hCliSiTef32I.dll".
                string dllSearch = $"CliSiTef{bitProcess}I.dll";
                if (isDLLProduction == true)
                    dllSearch = "p" + dllSearch;
                else
                {
                    dllSearch = $"h{dllSearch}";
                    existeDllNaRaiz = $@"D:\Projetos\evnobex\backend\helpers\Tef\DLLs\{bitProcess}B\{dllSearch}";
                }


                //Se ainda não copiou a dll solicidata, realiza as copias do resource
                if (isCopy)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    //Lista todos os nomes de recurso da DLL
                    string[] arrayNomesDLL = assembly.GetManifestResourceNames();

                    //Realiza a cópia das dlls necessárias
                    foreach (string nomeDLLResource in arrayNomesDLL.Where(a => a.EndsWith(".dll") && a.Contains("_" + bitProcess + "B")))
                    {
                        // Only resources ending in .dll and tagged with the process bitness
                        // ("_64B" or "_32B") reach this point. Support DLLs are written under
                        // their short name. Among the CliSiTef resources, only the one matching
                        // dllSearch is written, as TEF_DLL.dll, and the other variants are
                        // skipped.
                        if (!nomeDLLResource.Contains("CliSiTef"))
                        {
                            List<string> split = nomeDLLResource.ToFirstName().Split(".").ToList();
                            // Keeps the last two dot-separated segments of ToFirstName's result,
                            // so a value ending in "Lib.dll" is written as "Lib.dll". A value
                            // without a dot makes split.Count - 2 negative and throws.
                            string dllName = split[split.Count - 2] + "." + split[split.Count - 1];

                            CopyResource(assembly, nomeDLLResource, dllName);
                        }
                        else if (nomeDLLResource.Contains(dllSearch))
                        {
                            // Passes dllSearch rather than the full resource name. CopyResource
                            // then takes the first resource containing it, and the p or h prefix
                            // keeps the production and homologation variants apart.
                            this.CopyResource(assembly, dllSearch, "TEF_DLL.dll");
                        }
                    }

                    if (File.Exists(existeDllNaRaiz))
                    {
                        // Only outside production, and only on a fresh extraction, the file at
                        // this fixed local path replaces the TEF_DLL.dll written from resources.
                        // If that file is absent, the TEF_DLL.dll written from resources is kept.
                        File.Copy(existeDllNaRaiz, pathFileDll, true);
                    }
                }
            }
        }

        /// <summary>
        /// Copiar Resource da DLL pra BaseDirectory
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="nomeFileSearch"></param>
        /// <param name="nomeFileCopy"></param>
        private void CopyResource(Assembly assembly, string nomeFileSearch, string nomeFileCopy = "")
        {
            // Uses a substring match and takes the first manifest resource whose name contains the
            // search text. If none matches, nothing is written.
            string nomeArquivo = assembly.GetManifestResourceNames().FirstOrDefault(a => a.Contains(nomeFileSearch));
            if (!String.IsNullOrEmpty(nomeArquivo))
            {
                using (var memoryStream = new MemoryStream())
                {
                    //Pegar o stream
                    Stream stream = assembly.GetManifestResourceStream(nomeArquivo);

                    //Copiar o arquivo para o memoryStream
                    stream.CopyTo(memoryStream);

                    //Escrever no caminho
                    string caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, !String.IsNullOrEmpty(nomeFileCopy) ? nomeFileCopy : nomeFileSearch);
                    try
                    {
                        // An existing file is deleted before writing. Exceptions from the delete
                        // or the write are ignored, and the method returns normally in either
                        // case.
                        if (File.Exists(caminho))
                            File.Delete(caminho);
                        File.WriteAllBytes(caminho, memoryStream.ToArray());
                    }
                    catch
                    {

                    }
                }
            }
        }

        
#region Metodos de requisicao - /api/tef/

        /// <summary>
        /// Recupera Teste Adm
        /// </summary>
        [HttpGet]
        public HttpResponseMessage RequestAdm()
        {
            // Opens the TEF administrative function. It reads only the company code and id plus
            // the TEFId and TerminalId headers. A false return from Administrativo becomes a
            // TefRepostaException, and its message reaches the client.
            try
            {
                //Recupera os parametros para chamar o TEF
                TefData data = new TefData
                {
                    CnpjEmpresa       = Request.Headers.TryGetValue<string>("EmpresaCodigo"),
                    IdEmpresa         = Request.Headers.TryGetValue<string>("EmpresaId")
                };

                // GetTef takes the terminal id first and the TEF id second, the reverse of the
                // order in which they are read here.
                int iTEFId        = Request.Headers.TryGetValue<int>("TEFId"),
                    iTerminalId   = Request.Headers.TryGetValue<int>("TerminalId");

                //Recuperar objeto de comunicação
                ITef comunicador = GetTef(iTerminalId, iTEFId, ref data);
                if (!comunicador.Administrativo(ref data))
                    throw new TefRepostaException("Chamada Adm não realizada!");

                // Copies a fixed set of fields that the ITef filled in; Valor comes from
                // ValorTransacionado.
                TefDataResponse responseData = new TefDataResponse {
                    Administradora   = data.Administradora,
                    Aut              = data.Aut,
                    CartaoTipo       = data.CartaoTipo,
                    DataHora         = data.DataHora,
                    IdControle       = data.IdControle,
                    MessageError     = data.MessageError,
                    MessageUser      = data.MessageUser,
                    Nsu              = data.Nsu,
                    Parcelas         = data.Parcelas,
                    Rede             = data.Rede,
                    Retorno          = data.Retorno,
                    TamanhoLinha     = data.TamanhoLinha,
                    Valor            = data.ValorTransacionado,
                    ValorDesconto    = data.ValorDesconto
                };

                return Request.CreateResponse(HttpStatusCode.OK, responseData);
            }
            catch (TefRepostaException ex)
            {
                Logger.Error(ex, "TefController[RequestAdm]");
                // Only a TefRepostaException passes its message to the client. Anything else gets
                // a generic text and appears only in the log.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "TefController[RequestAdm]");
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Ocorreu um erro, consulte o log");
            }
        }

        /// <summary>
        ///  Request Cancelamento
        /// </summary>
        [HttpGet]
        public HttpResponseMessage RequestCancelamento()
        {
            // Cancels a confirmed transaction identified by Aut, Nsu, CodigoControle, DataHora and
            // the sale value. Here the card type comes from the "Tipo" header, not "CartaoTipo" as
            // in RequestVenda.
            try
            {
                //Recupera os parametros para chamar o TEF
                TefData data = new TefData()
                {
                    CartaoTipo        = Request.Headers.TryGetValue<string>("Tipo"),
                    CnpjEmpresa       = Request.Headers.TryGetValue<string>("EmpresaCodigo"),
                    IdEmpresa         = Request.Headers.TryGetValue<string>("EmpresaId"),
                    IdParceiro        = Request.Headers.TryGetValue<string>("ParceiroCodigo"),
                    ValorTransacionado = Request.Headers.TryGetValue<double>("ValorVenda"),
                    IdControle        = Request.Headers.TryGetValue<string>("CodigoControle"),
                    Aut               = Request.Headers.TryGetValue<string>("Aut"),
                    Nsu               = Request.Headers.TryGetValue<string>("Nsu"),
                    DataHora          = Request.Headers.TryGetValue<DateTime>("DataHora")
                };

                int iTEFId = Request.Headers.TryGetValue<int>("TEFId"),
                    iTerminalId = Request.Headers.TryGetValue<int>("TerminalId");

                //Recuperar objeto de comunicação
                ITef comunicador = GetTef(iTerminalId, iTEFId, ref data);
                if (!comunicador.Cancelar_ConfirmadaTef(ref data))
                    throw new TefRepostaException("Transação não realizada!");

                TefDataResponse responseData = new TefDataResponse
                {
                    Administradora   = data.Administradora,
                    Aut              = data.Aut,
                    CartaoTipo       = data.CartaoTipo,
                    DataHora         = data.DataHora,
                    IdControle       = data.IdControle,
                    MessageError     = data.MessageError,
                    MessageUser      = data.MessageUser,
                    Nsu              = data.Nsu,
                    Parcelas         = data.Parcelas,
                    Rede             = data.Rede,
                    Retorno          = data.Retorno,
                    TamanhoLinha     = data.TamanhoLinha,
                    Valor            = data.ValorTransacionado,
                    ValorDesconto    = data.ValorDesconto
                };

                return Request.CreateResponse(HttpStatusCode.OK, responseData);
            }
            catch (TefRepostaException ex)
            {
                // Unlike the other endpoints, a TefRepostaException here is returned without being
                // logged.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "TefController[RequestCancelamento]");
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Ocorreu um erro, consulte o log");
            }
        }

        /// <summary>
        /// Request Venda
        /// </summary>
        [HttpGet]
        public HttpResponseMessage RequestVenda() 
        {
            // Runs a sale for ValorVenda, which may be only part of TotalVenda. The optional item
            // list is rescaled to that part before the ITef is built.
            try
            {
                //Recupera os parametros para chamar o TEF
                TefData data = new TefData()
                {
                    CartaoTipo         = Request.Headers.TryGetValue<string>("CartaoTipo"),
                    CnpjEmpresa        = Request.Headers.TryGetValue<string>("EmpresaCodigo"),
                    IdEmpresa          = Request.Headers.TryGetValue<string>("EmpresaId"),
                    IdParceiro         = Request.Headers.TryGetValue<string>("ParceiroCodigo"),
                    Parcelas           = Request.Headers.TryGetValue<int>("Parcelas"),
                    TotalDaVenda       = Request.Headers.TryGetValue<double>("TotalVenda"),
                    ValorTransacionado = Request.Headers.TryGetValue<double>("ValorVenda")
                };

                // The TEF id is read from "TEFIdRede" here, while the other endpoints read
                // "TEFId".
                int iTEFId      = Request.Headers.TryGetValue<int>("TEFIdRede"),
                    iTerminalId = Request.Headers.TryGetValue<int>("TerminalId");

                // ProdutosTEF holds four '|'-separated blocks: descriptions, EAN codes, quantities
                // and item totals. Each block is a ';'-separated list in the same item order.
                // Fewer than four blocks, or an item-total list shorter than the quantity list,
                // throws an index error that ends in the generic 500.
                string produtosTEF  = Request.Headers.TryGetValue<string>("ProdutosTEF");
                if(!String.IsNullOrEmpty(produtosTEF))
                {
                    string[] listaProd = produtosTEF.Split('|');
                    data.ProdDescricao = listaProd[0].Split(";").ToList();
                    data.ProdEAN       = listaProd[1].Split(";").ToList();
                    data.ProdQtde      = listaProd[2].Split(";").Select(x => x.ToDouble()).ToList();
                    data.ProdTotalItem = listaProd[3].Split(";").Select(x => x.ToDouble()).ToList();

                    // Scales each item to the share of the sale paid by this transaction while
                    // keeping its unit price. Example: TotalVenda 100, ValorVenda 40, and an item
                    // with total 25 and quantity 5 give unit price 5 and share 0.25, so the new
                    // total is 10 and the new quantity 2. The values are doubles, so a zero
                    // quantity or a zero TotalVenda yields infinity or NaN instead of an
                    // exception.
                    for (int i = 0; i < data.ProdQtde.Count; i++)
                    {
                        double precoUnitario = data.ProdTotalItem[i] / data.ProdQtde[i];
                        double percTotalProd = data.ProdTotalItem[i] / data.TotalDaVenda;

                        data.ProdTotalItem[i] = data.ValorTransacionado * percTotalProd;
                        data.ProdQtde[i]      = (data.ProdTotalItem[i] / precoUnitario);
                    }
                }

                //Recuperar objeto de comunicação
                ITef comunicador = GetTef(iTerminalId, iTEFId, ref data);
                if (!comunicador.Venda(ref data))
                    throw new TefRepostaException("Transação não realizada!");

                // Uses the same mapping as the other endpoints, plus NomeCartao.
                TefDataResponse responseData = new TefDataResponse
                {
                    Administradora   = data.Administradora,
                    Aut              = data.Aut,
                    CartaoTipo       = data.CartaoTipo,
                    DataHora         = data.DataHora,
                    IdControle       = data.IdControle,
                    MessageError     = data.MessageError,
                    MessageUser      = data.MessageUser,
                    NomeCartao       = data.NomeCartao,
                    Nsu              = data.Nsu,
                    Parcelas         = data.Parcelas,
                    Rede             = data.Rede,
                    Retorno          = data.Retorno,
                    TamanhoLinha     = data.TamanhoLinha,
                    Valor            = data.ValorTransacionado,
                    ValorDesconto    = data.ValorDesconto
                };

                // Both the object returned by the TEF and the response are logged at Info level,
                // and only after a successful sale.
                Logger.Info($"Objeto IntPos:\n{data.oRetorno.SerializeJson(true)}");
                Logger.Info($"Reposta TEF:\n{responseData.SerializeJson(true)}");
                return Request.CreateResponse(HttpStatusCode.OK, responseData);
            }
            catch(TefRepostaException ex)
            {
                Logger.Error(ex, "TefController[RequestVenda]");
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "TefController[RequestVenda]");
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Ocorreu um erro, consulte o log");
            }
        }

        /// <summary>
        /// Asks the TEF for additional data through SolicitaDadosAdicionais. It returns the whole
        /// TefData rather than a TefDataResponse, so every field of that object is serialized to
        /// the client.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage SolicitaCPF()
        {
            try
            {
                //Recupera os parametros para chamar o TEF
                TefData data = new TefData()
                {
                    CnpjEmpresa        = Request.Headers.TryGetValue<string>("EmpresaCodigo"),
                    IdEmpresa          = Request.Headers.TryGetValue<string>("EmpresaId"),
                    IdParceiro         = Request.Headers.TryGetValue<string>("ParceiroCodigo"),

                };

                int iTEFId = Request.Headers.TryGetValue<int>("TEFId"),
                    iTerminalId = Request.Headers.TryGetValue<int>("TerminalId");

                //Recuperar objeto de comunicação
                ITef comunicador = GetTef(iTerminalId, iTEFId, ref data);
                if (!comunicador.SolicitaDadosAdicionais(ref data))
                    throw new TefRepostaException("Transação não realizada!");

                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (TefRepostaException ex)
            {
                Logger.Error(ex, "TefController[SolicitaCPF]");
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "TefController[SolicitaCPF]");
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Ocorreu um erro, consulte o log");
            }
        }

#endregion

    }
}

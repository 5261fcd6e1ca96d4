/*
 * Holds the Hangfire job bodies that a background server runs for fiscal documents (DF-e), cash
 * registers, financial titles, transactions, messages, user sessions and temporary files. Some
 * jobs run in a loop: they sleep and then requeue their own job id, so each pass starts a new run.
 * Examples are the DataTrack upload, the pending DF-e authorization, the DF-e search and the
 * session check. Other jobs are schedulers that register or refresh daily recurring jobs pointing
 * back at methods of this class, and then trigger them at once. Every job catches and logs its own
 * errors. It also carries Attempts = 0, so Hangfire does not retry a failed run.
 */
using Hangfire;
using Hangfire.Server;
using Hangfire.Throttling;
using Newtonsoft.Json;
using NLog;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Transactions;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using FenteDex.Helpers.DFe.Servicos;
using FenteDex.Helpers.EvolutionHelper.DFe;
using FenteDex.Helpers.EvolutionHelper.Models;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Library.Interfaces;
using FenteDex.Repository.CentralMensagens;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.DocumentosVendas;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Financeiro;
using FenteDex.Repository.Seguranca;
using FenteDex.Repository.Sistema;
using static FenteDex.Helpers.DFe.Enumeradores;

namespace FenteDex.Controllers
{
    #region HangFireServices
    /// <summary>
    /// Job bodies invoked by Hangfire. Shared settings come through the SystemInfo property, and
    /// the test-mode flag comes through the injected session info.
    /// </summary>
    public class HangFireServices
    {

        #region Campos
        /// <summary>
        /// Supplies the bearer token that SendPayload uses for the cloud API.
        /// </summary>
        private readonly IApiTokenService _apiTokenService;
        /// <summary>
        /// The logger is named after the runtime type's full name. Every job reports its caught
        /// exceptions here.
        /// </summary>
        private readonly NLog.Logger _logger;
        /// <summary>
        /// Only used to read AppConfig.ModoTeste, which turns the DF-e monitoring and search jobs
        /// into no-ops.
        /// </summary>
        private readonly ISessionInfo _sessionInfo;

        #endregion

        #region Construtor
        public HangFireServices(IApiTokenService apitokenservice, ISessionInfo sessioninfo)
        {
            _apiTokenService = apitokenservice;
            _logger = LogManager.GetLogger(GetType().FullName);
            _sessionInfo = sessioninfo;
        }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Uploads one pending record to the cloud API. It compresses the payload to Base64 and
        /// posts it to {CloudApi}/api/{controller}/recievepayload. It returns true only on a
        /// success status code. A missing token, a missing URL, a failed request or a non-success
        /// status is logged and yields false, so callers can stop their loop without handling
        /// exceptions.
        /// </summary>
        private bool SendPayload(string controller, string destino, string payload, string id, string logadt)
        {
            try
            {
                // A null token becomes an exception here, so it ends in the catch below and the
                // method returns false.
                var token = _apiTokenService.GetAcessToken("api_off") ?? throw new Exception("Falha ao obter token de acesso para envio de payload para o DataTrack!");
                if (token != null)
                {
                    using (var http = new HttpClient())
                    {
                        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                        var url = SystemInfo.CloudApi;
                        if (string.IsNullOrEmpty(url))
                        {
                            throw new Exception("URL da API para envio de payload para o DataTrack não configurada!");
                        }
                        // Destino joins the route code and record id, for example "SIS03" and id
                        // "42" give "SIS03:42". DataCriacao uses local time.
                        var pres = new PayloadMessage
                        {
                            Dados = payload.CompressToBase64(),
                            DataCriacao = DateTime.Now,
                            Destino = destino + ":" + id,
                            Direcao = "IN",
                            WhoId = SystemInfo.DTK_SubscriberId,
                        };
                        // The post is awaited synchronously via Result, so the job thread blocks
                        // until the API answers.
                        var r = http.PostAsJsonAsync($"{url}/api/{controller}/recievepayload", pres).Result;
                        if (r.IsSuccessStatusCode)
                        {
                            return true;
                        }
                        throw new Exception($"Falha ao enviar payload {logadt} para API CLOUD! (Controler: {controller}/{destino} PayloadId: {id})");
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
            return false;
        }

        /// <summary>
        /// Each access reads the settings through the repository singleton, so every check in a job
        /// run uses whatever that instance currently holds.
        /// </summary>
        private InformacoesDoSistema SystemInfo => Repository.Sistema.SistemaRepository.Instance.SystemInfo;
        #endregion

        #region Métodos públicos

        /// <summary>
        /// Returns the status of one company, or null when the repository finds none. When a status
        /// exists, it is first pushed to the hub listeners and then sent out as a DataInfo summary.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public EmpresaStatus GetEmpresaStatus(string id)
        {
            using (var rep = new EmpresaRepository())
            {
                // Nothing is broadcast or sent when the status is null; the null is still returned
                // to the caller.
                var st = rep.GetStatus(id);
                if (st != null)
                {
                    // Envia status para as máquinas que estão monitorando.
                    Services.Hub.SystemHubListener.Instance.SetStatusEmpresa(st);

                    // Envia informações da TsData.
                    var data = new DataInfo
                    {
                        Build = SystemInfo.VersaoSistema,
                        CRT = st.CRT,
                        Certificado_DataExpiracao = st.Cetificado_ExpiraEm,
                        CpfCnpj = st.Codigo,
                        DFe_DataHora = st.DFeDataHora,
                        DFe_QtdePendencias = st.NFeCountPendencia + st.NFeCountContingencia + st.NFeCountFalha + st.NFCeCountPendencia + st.NFCeCountContingencia + st.NFCeCountFalha,
                        ProvedorEmail = st.ProvedorEmail
                    };
                    // DFe_QtdePendencias above sums the pending, contingency and failed counts of
                    // NF-e and NFC-e. For example, 2+1+0 for NF-e and 3+0+1 for NFC-e give 7.
                    UpdateCommonsHelper.InfoTs_Data(data, _logger);
                }
                return st;
            }
        }

        /// <summary>
        /// Sends every record the repositories mark as pending for DataTrack, in a fixed order:
        /// clients, cash registers, sales documents, authorized DF-e, referenced DF-e, then
        /// cancelled DF-e. It then requeues itself. Within a section, the first failed send stops
        /// that section. That id stays unstamped and is picked up again on the next pass, while
        /// later sections still run.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void DktStartMonitoring(PerformContext context)
        {
            /* Clientes pendentes no Datatrack */
            using (var rep = new ClientRepository())
            {
                var clids = rep.DtkGetPendingPayloadIds();
                foreach (var cid in clids)
                {
                    // For every section below, the id is stamped only after SendPayload returns
                    // true. This is what keeps a rejected or unsent record pending for the next
                    // pass.
                    var pay = rep.DtkGetPendingPayload(cid);
                    if (!SendPayload("clientesapi", "SIS03", pay, cid, "Client PDV"))
                    {
                        break;
                    }
                    rep.DtkStampId(cid);
                }
            }

            /* Caixas Pendentes no Datatrack */
            using (var rep = new CaixasVendasRepository())
            {
                var cxids = rep.DtkGetPendingPayloadIds();
                foreach(var cxid in cxids)
                {
                    var pay = rep.DtkGetPendingPayload(cxid);
                    if (!SendPayload("caixasvendas", "FIN05",  pay, cxid, "Caixa"))
                    {
                        break;
                    }
                    rep.DtkStampId(cxid);
                }
            }

            /* Notas Pendentes no Datatrack (DocumentosVendas)*/
            using (var rep = new DocumentosVendasRepository())
            {
                var ids = rep.DtkGetPendingPayloadIds();
                foreach (var f in ids)
                {
                    var pay = rep.DtkGetPendingPayload(f);
                    if (!SendPayload("documentosvendas", "DVS01", pay, f, "Documento de Venda"))
                    {
                        break;
                    }
                    rep.DtkStampId(f);
                }
            }

            /* Nota Pendentes no Datatrack (DF-e) */
            using (var rep = new DocumentosFiscaisRepository())
            {
                // The false argument selects the authorized-document list. The cancelled list is
                // fetched further down with true, and both use the same DFE01 route.
                var ids = rep.DtkGetPendingPayloads(false);
                foreach (var f in ids)
                {
                    var pay = rep.DtkGetPendingPayload(f);
                    if (!SendPayload("documentosfiscais", "DFE01", pay, f, "DF-e AUTORIZADA"))
                    {
                        break;
                    }
                    rep.DtkStampId(f);
                }
            }

            /* Notas de ajuste/referenciada pendentes no Datatrack (DF-e) */
            using (var rep = new DocumentosFiscaisRepository())
            {
                // The referenced documents come from their own list, but they reuse the same
                // payload builder and stamping call as the authorized ones.
                var ids = rep.DtkGetPendingRefPayloads();
                foreach (var f in ids)
                {
                    var pay = rep.DtkGetPendingPayload(f);
                    if (!SendPayload("documentosfiscais", "DFE01", pay, f, "DF-e REFERENCIADA"))
                    {
                        break;
                    }
                    rep.DtkStampId(f);
                }
            }

            /* Nota Força do cancelamento no Datatrack (DF-e) */
            using (var rep = new DocumentosFiscaisRepository())
            {
                var ids = rep.DtkGetPendingPayloads(true);
                foreach (var f in ids)
                {
                    var pay = rep.DtkGetPendingPayload(f);
                    if (!SendPayload("documentosfiscais", "DFE01", pay, f, "CANCELADA"))
                    {
                        break;
                    }
                    rep.DtkStampId(f);
                }
            }
            try
            {
                // Waits 10 seconds, then puts this job's own id back in the queue so the monitor
                // runs again. A failure here is logged and ends the loop until something else
                // enqueues the job.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(10));
                BackgroundJob.Requeue(context.BackgroundJob.Id);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao reagendar JOB DTK_MNT!");
            }
        }
        /// <summary>
        /// Sends the cash report for one company and register over WhatsApp. It does this only when
        /// the Evolution API is enabled and both its key and URL are non-empty. Otherwise it
        /// returns without sending. The early returns still dispose the helper, because they happen
        /// inside the using block.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        public void EncaminharRelatorioCaixa(string empresaId, string id)
        {
            try
            {
                using (var eesh = new EvolutionSendHelper())
                {
                    if (!SystemInfo.EvolutionApiConfigurada)
                    {
                        return;
                    }
                    var k = SystemInfo.EvolutionApiKey;
                    var u = SystemInfo.EvolutionApiUrl;
                    if (string.IsNullOrEmpty(k) || string.IsNullOrEmpty(u))
                    {
                        return;
                    }
                    eesh.GerarDadosWhatsApp(WhatsAppEnvioContextoEnum.RelatorioCaixa, empresaId, id, k, u);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (EncaminharRelatorioCaixa)");
            }
        }

        /// <summary>
        /// Authorization loop for one company. It first runs the previous-month pending check, then
        /// sends an authorization request for each pending DF-e, then requeues itself. The pause
        /// before the next pass is 5 seconds while there was work. It is 30 seconds when the
        /// pending list was empty.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void AuthDocumentosPendentes(PerformContext context, string empresaid)
        {
            // This stays at 5 when an exception is thrown before the list is read, so after an
            // error the retry comes quickly.
            int tempo = 5;
            try
            {
                using (var rep = new DocumentosFiscaisRepository())
                {
                    using(var sendAuth = new AutorizacaoService(rep.UserToken))
                    {
                        // This runs before GetDocumentosPendentes, so whatever it changes for the
                        // previous month is already reflected in the list read next.
                        rep.VerificaDocumentosPendentesMesAnterior(empresaid);
                        var pendencias = rep.GetDocumentosPendentes(empresaid, false);
                        if (pendencias.Any())
                        {
                            foreach (var c in pendencias)
                            {
                                try
                                {
                                    // Each document has its own try, so one failed request is
                                    // logged with its id and the remaining documents are still
                                    // sent.
                                    sendAuth.SendAuthRequest(c, true);
                                }
                                catch (Exception e)
                                {
                                    _logger.Error(e, $"Erro ao tentar autorizar DF-e pendente! JOB DFE_PDE: (EmpresaId: {empresaid}, DFE_id: {c})");
                                }
                            }
                        }
                        else
                        {
                            tempo = 30;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Erro ao executar o JOB DFE_PDE: (EmpresaId: {empresaid})");
            }
            try
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(tempo));
                BackgroundJob.Requeue(context.BackgroundJob.Id);
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Erro ao reagendar JOB DFE_PDE : (EmpresaId: {empresaid})!");
            }
        }

        /// <summary>
        /// Skipped when DTK_Modo is "S". Otherwise it registers or refreshes the DELFILESTEMP
        /// recurring job, which runs CleanOldNFeExports daily at 00:01 local time. It also triggers
        /// that job immediately, so cleanup does not wait for the next midnight.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        public void CheckTemporaryDownloads(PerformContext context)
        {
            if (SystemInfo.DTK_Modo == "S")
            {
                // Não deve ser feito rotina de limpeza no modo escavo do DTK
                return;
            }
            try
            {
                RecurringJob.AddOrUpdate("DELFILESTEMP", () => CleanOldNFeExports(), Cron.Daily(0, 1), new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });
                RecurringJob.TriggerJob("DELFILESTEMP");
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (DELFILESTEMP)");
            }
        }

        /// <summary>
        /// Sends a financial-conference event for each event id tied to origemId. The event type is
        /// the cancellation variant when isCancelamento is true. An empty id list does nothing, and
        /// a failing id is logged while the rest continue.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        public void EventoEconf(PerformContext context, long sis18id, Guid empresaId, string origemId, string origem, bool isCancelamento)
        {
            try
            {
                using (var rep = new DocumentosFiscaisRepository())
                {
                    using (var sendAuth = new AutorizacaoService(rep.UserToken))
                    {
                        var pendencias = rep.GetEventosEconfIds(origemId);
                        if (pendencias.Any())
                        {
                            foreach (var c in pendencias)
                            {
                                try
                                {
                                    sendAuth.SendEventoRequest(c, origemId, isCancelamento ? SefazEventoEnum.ConferenciaFinanceiraCancelamento : SefazEventoEnum.ConferenciaFinanceira);
                                }
                                catch (Exception e)
                                {
                                    _logger.Error(e, $"Erro ao tentar autorizar DF-e pendente! JOB DFE-ECONF: (EmpresaId: {empresaId}, DFE_id: {c})");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Erro ao executar o JOB (DFE-ECONF)");
            }
        }

        /// <summary>
        /// Dispatcher: for each company active for DF-e, it enqueues an authorization job. Unless
        /// DTK_Modo is "S", it also enqueues a search job. The null context is a placeholder,
        /// because Hangfire supplies the real PerformContext when the enqueued job runs.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        public void MonitoringDocumentosPendentes(PerformContext context)
        {
            try
            {
                if(_sessionInfo.AppConfig.ModoTeste) {
                    // Não deve pesquisar e autorizar DF-e em computadores com o modo teste.
                    return;
                }
                using (var rep = new EmpresaRepository())
                {
                    foreach (var id in rep.GetEmpresasAtivasDFe())
                    {
                        var empresaId = id;
                        BackgroundJob.Enqueue(() => AuthDocumentosPendentes(null, empresaId));
                        if (SystemInfo.DTK_Modo != "S")
                        {
                            BackgroundJob.Enqueue(() => StartSearch(null, empresaId));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB DFE_MDP");
            }
        }

        /// <summary>
        /// DF-e distribution search for one company. It runs a general query first, then one query
        /// per document pending download, then sleeps and requeues itself. The delay depends on how
        /// the pass ended. An expired certificate ends the job without requeue. Rejection code
        /// "656" waits one hour. A search-time exception waits until its NextQuery. Anything else
        /// waits 5 seconds.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void StartSearch(PerformContext context, string empresaid)
        {
            if (_sessionInfo.AppConfig.ModoTeste)
            {
                // Não deve pesquisar e autorizar DF-e em computadores com o modo teste.
                return;
            }
            DateTime? next = null;
            try
            {
                using (var rep = new DFsDestinadosRepository())
                {
                    using (var serv = new DistribuicaoNFeService(rep.UserToken))
                    {
                        // The empty document argument makes this the general query. Per the
                        // existing note, it also refreshes the manifestation indicator before the
                        // pending downloads are read.
                        serv.QueryDocumentos(empresaid, ""); // atualizar indicativo de manifestação!
                        rep.GetDocumentosPendentesDownload(empresaid);
                        foreach (var doc in rep.GetDocumentosPendentesDownload(empresaid))
                        {
                            serv.QueryDocumentos(empresaid, doc);
                        }
                    }
                }
            }
            catch (X509ExpiredException e)
            {
                _logger.Error(e, $"Erro ao executar o JOB DFE_SCH: Certificado digital expirado! (EmpresaId: {empresaid}), pesquisa abortada!");
                // Returning here skips the requeue block, so searches for this company stop until
                // the job is enqueued again.
                return;
            }
            catch (DFeRejeicaoException e)
            {
                // Other rejection codes leave next empty, so the job retries after the default 5
                // seconds without logging.
                if (e.cStat == "656")
                {
                    next = DateTime.Now.AddHours(1);
                }
            }
            catch (DFeSearchTimeException e)
            {
                next = e.NextQuery;
                _logger.Warn(e, $"Aviso ao executar o JOB DFE_SCH: (EmpresaId: {empresaid})");
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Erro ao executar o JOB DFE_SCH: (EmpresaId: {empresaid})");
            }
            try
            {
                if (next.HasValue)
                {
                    // Example: NextQuery at 10:30 while it is now 10:20 gives a 10-minute sleep. A
                    // time already past is clamped to zero, so the requeue happens at once.
                    var s = next.Value - DateTime.Now;
                    if (s < TimeSpan.Zero)
                    {
                        s = TimeSpan.Zero;
                    }
                    System.Threading.Thread.Sleep(s);
                }
                else
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
                }
                BackgroundJob.Requeue(context.BackgroundJob.Id);
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Erro ao reagendar JOB DFE_SCH: (EmpresaId: {empresaid})");
            }
        }

        /// <summary>
        /// Forwards the DF-e of a sale. The e-mail is always attempted first. WhatsApp is sent only
        /// when the Evolution API is enabled and its key and URL are set. Any exception, including
        /// one from the e-mail step, is logged and skips the rest.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        public void EncaminharDFe(PerformContext context, long sis18id, Guid empresaId, string vendaId)
        {
            try
            {
                using (var rep = new DocumentosVendasRepository())
                {
                    rep.EncaminharEmailDFe(empresaId, vendaId);
                }

                using (var eesh = new EvolutionSendHelper())
                {
                    if (!SystemInfo.EvolutionApiConfigurada)
                    {
                        return;
                    }
                    var k = SystemInfo.EvolutionApiKey;
                    var u = SystemInfo.EvolutionApiUrl;
                    if(string.IsNullOrEmpty(k) || string.IsNullOrEmpty(u))
                    {
                        return;
                    }
                    eesh.GerarDadosWhatsApp(WhatsAppEnvioContextoEnum.DFe, empresaId.ToString(), vendaId, k, u);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (DFE_EMAIL)");
            }
            
        }

        /// <summary>
        /// Skipped when DTK_Modo is "S". For each company active for DF-e, it registers a daily
        /// 00:01 job with the id "FIN-VCD-" plus the company value. That job runs
        /// VerificacaoTitulosVencidos, and it is also triggered right away. AddOrUpdate keys on the
        /// id, so repeated runs replace the schedule instead of adding copies.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void AgendarVerificacaoTitulosVencidos(PerformContext context)
        {
            if (SystemInfo.DTK_Modo == "S")
            {
                // Não deve ser feito a verificação no modo escavo do DTK
                return;
            }
            try
            {
                using (var rep = new EmpresaRepository())
                {
                    foreach (var empresa in rep.GetEmpresasAtivasDFe())
                    {
                        // The context captured here becomes one of the recurring job's stored
                        // arguments, together with the company value.
                        RecurringJob.AddOrUpdate("FIN-VCD-" + empresa, () => VerificacaoTitulosVencidos(context, empresa), Cron.Daily(0, 1), new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });
                        RecurringJob.TriggerJob("FIN-VCD-" + empresa);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB FIN-VCD");
            }
        }

        /// <summary>
        /// Same scheduling pattern as AgendarVerificacaoTitulosVencidos, but over configured
        /// companies. Only those with AberFechAutoCaixaTesouraria set get a daily cash/treasury
        /// open-close job, and it is triggered immediately.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void AgendarCaixaTesourariaAberFech(PerformContext context)
        {
            if (SystemInfo.DTK_Modo == "S")
            {
                // Não deve ser feito a verificação no modo escavo do DTK
                return;
            }
            try
            {
                using (var rep = new EmpresaRepository())
                {
                    foreach (var empresa in rep.GetEmpresasConfiguradas())
                    {
                        if (empresa.AberFechAutoCaixaTesouraria)
                        {
                            RecurringJob.AddOrUpdate($"FIN-TES1-{empresa}", () => VerificacaoCaixaTesourariaAberFech(context, empresa.Id.ToString()), Cron.Daily(0, 1), new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });
                            RecurringJob.TriggerJob($"FIN-TES1-{empresa}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB FIN-TES1");
            }
        }

        /// <summary>
        /// Thin job wrapper that hands the transaction, origin and reversal flag to the repository.
        /// Exceptions are only logged.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void MovimentaPC(PerformContext context, long sis18id, string transacaoid, string origem, string origemid, bool estorno = false)
        {
            try
            {
                using (var rep = new MovimentacoesPCRepository())
                {
                    rep.MovimentaPC(transacaoid, origem, origemid, estorno);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (FIN_DRE)");
            }
        }

        /// <summary>
        /// Processes one transaction through HandleTransacao, passing the reversal flag and the
        /// three force flags for cost, stock and financials. Failures are only logged.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void ProcessamentoTransacao(PerformContext context, long sis18id, string transacaoId, string origemId, string usuario, bool estorno, bool enqueue = false, bool forcarCusto = false, bool forcarEstoque = false, bool forcarFinanceiro = false)
        {
            try
            {
                using (var rep = new TransacoesRepository())
                {
                    rep.HandleTransacao(transacaoId, origemId, usuario, estorno, forcarCusto, forcarEstoque, forcarFinanceiro, false);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (TRS-PROCESSAR)");
            }
        }

        /// <summary>
        /// Splits transacoes on ';' and processes each id for the given period. For example, "A;B"
        /// gives two calls and an empty string gives one call with "". The try surrounds the whole
        /// loop, so the first failing id stops the remaining ones.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void ProcessamentoTransacaoPeriodo(PerformContext context, long sis18id, string empresaId, string transacoes, string periodo, string usuario, bool estorno, bool forcarCusto = false, bool forcarEstoque = false, bool forcarFinanceiro = false)
        {
            try
            {
                using (var rep = new TransacoesRepository())
                {
                    var transacoesArray = transacoes.Split(";");
                    foreach(var transacaoId in transacoesArray)
                    {
                        rep.HandleTransacaoByPeriodo(empresaId, transacaoId, periodo, usuario, estorno, forcarCusto, forcarEstoque, forcarFinanceiro);
                    }   
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (TRS-PROCESSAR-PERIODO)");
            }
        }

        /// <summary>
        /// Job body that the FIN-TES1 schedule points to. It delegates to the cash register
        /// repository and only logs failures.
        /// </summary>
        public void VerificacaoCaixaTesourariaAberFech(PerformContext context, string empresaid)
        {
            try
            {

                using (var rep = new CaixasVendasRepository())
                {
                    rep.VerificacaoCaixaTesourariaAberFech(context, empresaid);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (FIN-TES1)");
            }
        }
        /// <summary>
        /// Skipped when DTK_Modo is "S". It registers the daily 00:01 CM01-AGD-MSG job that runs
        /// VerificaHistoricoMensagens, and triggers it immediately.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void AgendaVerificacaoHistoricoMensagens(PerformContext context)
        {
            if (SystemInfo.DTK_Modo == "S")
            {
                // Não deve ser feito a verificação no modo escavo do DTK
                return;
            }
            try
            {
                RecurringJob.AddOrUpdate("CM01-AGD-MSG", () => VerificaHistoricoMensagens(context), Cron.Daily(0, 1), new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });
                RecurringJob.TriggerJob("CM01-AGD-MSG");
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (CM01-AGD-MSG)");
            }
        }
        /// <summary>
        /// Delegates the message history check to the repository. Errors are only logged.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void VerificaHistoricoMensagens(PerformContext context)
        {
            try
            {


                using (var rep = new CentralMensagemRepository())
                {
                    rep.VerificaHistoricoMensagens();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (CM01-HSTMSG)");
            }
        }


        /// <summary>
        /// Job body that each FIN-VCD-&lt;company&gt; schedule points to. It checks overdue titles
        /// for one company.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void VerificacaoTitulosVencidos(PerformContext context, string empresaid)
        {
            try
            {
                using (var rep = new TitulosFinanceirosRepository())
                {
                    rep.VerificacaoTitulosVencidos(context, empresaid);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB (FIN-VCD)");
            }
        }

        /// <summary>
        /// Session watchdog, skipped when DTK_Modo is "S". A session the hub does not report as
        /// active gets one more missed heartbeat. On the third miss (count above 2) it is logged
        /// off as "sys"; before that the raised count is saved. Sessions the hub confirms are left
        /// unchanged. The job then cleans up abandoned sessions and requeues itself every 5
        /// seconds.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void VerificaSessoesAtivas(PerformContext context)
        {
            if(SystemInfo.DTK_Modo == "S")
            {
                // Não deve ser feito a verificação das sessões no modo escravo do DTK
                return;  
            }
            try
            {
                using (var rep = new SecurityRepository())
                {
                    var sessoes = rep.GetSessoesAtivas();
                    if(sessoes != null)
                    {
                        foreach(var s in sessoes)
                        {
                            // The hub check is awaited synchronously, so each inactive-session
                            // probe blocks this job in turn.
                            if(!Services.Hub.SystemHubListener.Instance.SessaoAtiva(s.Id).Result)
                            {
                              s.HeartbeatTryCount++;
                                // Example: a stored count of 2 becomes 3 here, which exceeds 2 and
                                // logs the session off. A count of 0 becomes 1 and is only saved.
                                if (s.HeartbeatTryCount > 2) {
                                    rep.Logoff(s.Id, "sys");
                                } else {
                                    rep.UpdateSessao(s);
                                }
                                
                            } 
                        }
                    }
                    // Tratar também sessões abandonadas
                    rep.DoSessionCleanUp();
                  
                }
            }
            catch (Exception e)
            {
                _logger.Error<Exception>("Erro ao verificar sessões ativas", e);
            }
            try
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
                BackgroundJob.Requeue(context.BackgroundJob.Id);
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Erro ao reagendar JOB VerificaSessoesAtivas()!");
            }
        }
        /// <summary>
        /// Delegates creation of pending jobs to the Hangfire jobs repository. Errors are only
        /// logged.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        [Throttling(StrictMode = true)]
        public void CreatePendingJobs(PerformContext context)
        {
            try
            {
                using (var rep = new HangfireJobsRepository())
                {
                    rep.CreatePendingJobs();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Erro ao executar o JOB HFR_PEN");
            }
        }
        /// <summary>
        /// Body of the DELFILESTEMP job. It deletes NFe_*.zip files in the system temp folder whose
        /// last write, in UTC, is more than 6 hours old. For example, a file written 7 hours ago is
        /// removed and one written 5 hours ago is kept.
        /// </summary>
        public void CleanOldNFeExports()
        {
            try
            {
                var tempDir = new DirectoryInfo(Path.GetTempPath());
                var staleFiles = tempDir.GetFiles("NFe_*.zip")
                    .Where(f => f.LastWriteTimeUtc < DateTime.UtcNow.AddHours(-6))
                    .ToList();

                if (!staleFiles.Any()) return;

                foreach (var file in staleFiles)
                {
                    // Only IOException is skipped per file. Any other error, such as a permission
                    // failure, reaches the outer catch and ends the loop for this run.
                    try { file.Delete(); }
                    catch (IOException) { /* arquivo em uso — próxima execução tratará */ }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Erro ao executar o JOB DELFILESTEMP");
            }
        }
        #endregion
    }
    #endregion
}

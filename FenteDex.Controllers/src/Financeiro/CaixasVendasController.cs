/*
 * Exposes HTTP endpoints for sales and treasury cash registers, their entries, fuel readings,
 * pending payments and reconciliation. Most actions read their inputs from request headers, reject
 * missing or zero identifiers by throwing, and pass the values to the inherited Repository,
 * returning its result as a 200 response. Every exception, including the controller's own
 * validation errors, is caught and turned into a 500 response carrying either
 * FullMessageException() or only the message. The Post override also queries
 * MonitoresCombustivelRepository and hands a tank-measurement schedule to the
 * MonitorCombustiveisHubListener singleton before the inherited Post saves the entity.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.BaseModels.Financeiro.Proxy;


using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.Extensions;
using Evnobex.BaseModels.Financeiro.Proxy;
using FenteDex.Controllers.Services.Hub;
using FenteDex.Repository.Combustiveis;

#endregion

namespace FenteDex.Controllers.Financeiro
{
    /// <summary>
    /// Classe para comunicação com os dados do Controle de Caixa de Vendas
    /// </summary>
    public class CaixasVendasController : BaseController<CaixaVenda, Repository.Financeiro.CaixasVendasRepository>
    {
        /// <summary>
        /// Método para inserir o status de um caixa
        /// </summary>
        /// <param name="entity">Entidade do Caixa</param>
        /// <returns>Envia ao FrontEnd</returns>
        public override HttpResponseMessage Post([FromBody] CaixaVenda entity)
        {
            // This try wraps only the tank-measurement scheduling, so a failure there is logged
            // and the register is still saved by base.Post below.
            try
            {
              
                // The repository returns the last register date as text. If TryParse fails,
                // ultimoCaixa becomes DateTime.MinValue, which is earlier than any opening date,
                // so a register with no parsable previous date still qualifies for scheduling.
                DateTime.TryParse(Repository.GetDataUltimoCaixa(entity.TipoCaixa, entity.PDVId), out DateTime ultimoCaixa);
                // Scheduling happens only for a sales register ("V") that is not being edited, and
                // only when the last register falls before midnight of the new opening day. If the
                // last register parsed to 14:00 on the same day the new one opens, 14:00 is not
                // earlier than that day's midnight, so nothing is scheduled. If it was the
                // previous day, scheduling runs.
                if (ultimoCaixa < entity.DataAbertura.Date && entity.TipoCaixa == "V" && !entity.EmEdicao)
                {
                    // The using block disposes the fuel-monitor repository as soon as the schedule
                    // has been read.
                    using (var mRepository = new MonitoresCombustivelRepository())
                    {
                        // EmpresaId is converted to text because GetAgendamentoTanque is called
                        // with a string identifier.
                        var AgendamentoMedicaoTanques = mRepository.GetAgendamentoTanque(Convert.ToString(entity.EmpresaId));
                        // The schedule goes to the shared singleton listener, so it runs before
                        // the register itself is saved. A schedule can therefore be created even
                        // if base.Post later fails.
                        MonitorCombustiveisHubListener.Instance.CriaAgendamentoTnq(AgendamentoMedicaoTanques);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the date lookup, the repository or the hub are only logged. None of
                // them reaches the caller.
                Logger.Error(ex);
            }
            // Runs on every path through the try, so the inherited save always follows the
            // scheduling attempt.
            return base.Post(entity);
        }

        /// <summary>
        /// Returns how much an adjustment changed an entry: the new Valor minus ValorOriginal. For
        /// example, Valor 30 and ValorOriginal 50 give -20, and Valor 0 with ValorOriginal 50 gives
        /// -50.
        /// </summary>
        private decimal CalcularDiferencaAjuste(CaixaVendaLancamentoAjuste dto)
        {
            //ou deixou o valor em 0 ou estava 0 e colocou
            if (dto.Valor == 0)
            {
                // A value cleared to zero counts as removing the whole original amount.
                return -dto.ValorOriginal;
            }
            if (dto.ValorOriginal == 0)
            {
                // An entry that started at zero counts entirely as new value. Both early returns
                // give the same number the final subtraction would.
                return dto.Valor;
            }

            return dto.Valor - dto.ValorOriginal;
        }

        /// <summary>
        ///     Remove o lançamento do caixa de vendas
        /// </summary>
        /// <returns>Retorna se o lançamento foi removido com sucesso</returns>
        [Authorize]
        [HttpDelete]
        public HttpResponseMessage DeleteLancamentoCaixa()
        {
            try
            {
                // Both inputs come from request headers, not the body or the query string. The
                // justification text is passed on to the repository unchecked.
                var justificativa = this.Request.Headers.TryGetValue<string>("Justificativa");
                var lancamentoId = this.Request.Headers.TryGetValue<long>("LancamentoId");

                // Identifiers of zero or below are rejected by throwing. The catch below turns
                // that into a 500 response, not a 400.
                if (lancamentoId <= 0) throw new Exception("Não foi possível obter o identificador do LANÇAMENTO!");

                // Whatever DeleteLancamentoCaixa returns is sent back as the response body.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.DeleteLancamentoCaixa(lancamentoId, justificativa));
            }
            catch (Exception ex)
            {
                // This action logs its failures before answering. Most other actions here only
                // return the error.
                Logger.Error(ex);
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    ex.FullMessageException());
            }
        }

        /// <summary>
        /// Desfaz uma operação do caixa de vendas
        /// </summary>
        /// <param name="caixa">Dados do caixa a ser desfeito a operação</param>
        /// <returns>Retorna a confirmação da operação</returns>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage DesfazerOperacao([FromBody] CaixasVendasList caixa)
        {
            try
            {
                // A missing or undeserializable body arrives as null and is rejected before it
                // reaches the repository.
                if (caixa == null)
                    throw new Exception("O caixa não foi informado corretamente!");

                // The whole CaixasVendasList from the body goes to the repository. No individual
                // field is checked here.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.DesfazerOperacao(caixa));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Desmembra caixas para reabertura
        /// </summary>
        /// <param name="caixa">Caixa principal a ser desmembrado</param>
        /// <returns>Retorna a confirmação da operação</returns>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage DesmembrarCaixas([FromBody] CaixasVendasList caixa)
        {
            try
            {
                // Same null guard as DesfazerOperacao. The repository receives the main register
                // to split.
                if (caixa == null)
                    throw new Exception("O caixa não foi informado corretamente!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.DesmembrarCaixas(caixa));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }

        }

        /// <summary>
        ///     Consulta a existencia de caixa aberto
        /// </summary>
        /// <returns>Retorna uma confirmação da existência de caixa aberto</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ExisteCaixaAberto()
        {
            try
            {
                // EmpresaId is required, but TipoCaixa is optional and is passed on as read, which
                // may be null or empty.
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var tipoCaixa = this.Request.Headers.TryGetValue<string>("TipoCaixa");

                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("Não foi possível identificar a empresa ativa!");

                // The response body is whatever ExisteCaixaAberto returns for that company and
                // register type.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.ExisteCaixaAberto(empresaId, tipoCaixa));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Consulta a existencia de caixa conciliado
        /// </summary>
        /// <returns>Retorna se existe um caixa sendo conciliato no momento</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ExisteCaixaConciliado()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                // DataPosterior is read as a boolean and is not validated. It is passed to the
                // repository as a third argument.
                var dataPosterior = this.Request.Headers.TryGetValue<bool>("DataPosterior");

                // Only the register identifier and the company are required. The register is
                // checked first, so a request missing both reports the register message.
                if (caixaId == 0)
                    throw new Exception("Caixa não informado");
                if (String.IsNullOrEmpty(empresaId))
                    throw new Exception("Empresa ativa não informada");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.ExisteCaixaConciliado(empresaId, caixaId, dataPosterior));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera as aferições por operador
        /// </summary>
        /// <returns>Lista com as aferições realizadas</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetAfericoesRealizadasPorOperador()
        {
            try
            {
                // Unlike most actions, both identifiers here stay as strings and are checked only
                // for being null or empty, not parsed as numbers.
                var caixaId = this.Request.Headers.TryGetValue<string>("CaixaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");

                if (String.IsNullOrEmpty(caixaId))
                    throw new Exception("Caixa não informado");
                if (String.IsNullOrEmpty(operadorId))
                    throw new Exception("Operador não informado");

                var abastecimentos = this.Repository.GetAfericoesRealizadasPorOperador(caixaId, operadorId);
                return this.Request.CreateResponse(HttpStatusCode.OK, abastecimentos);
            }
            catch (Exception e)
            {
                // This action returns only e.Message, not the fuller text from
                // FullMessageException used elsewhere.
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }


        /// <summary>
        /// Creates a new register from the assistant data in the body. A null body is rejected, and
        /// everything else is validated by GerarNovoCaixa.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage GerarNovoCaixa([FromBody] CaixaVendaAssistente caixa)
        {
            try
            {
                if (caixa == null)
                    throw new Exception("É necessário informar os dados do caixa!");
                
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GerarNovoCaixa(caixa));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera o caixa de vendas aberto
        /// </summary>
        /// <returns>Retorna uma instância do Caixa</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCaixaAberto()
        {
            try
            {
                // EmpresaId and OperadorId are parsed as Guids and PDVId as an int. The company
                // check compares against Guid.Empty.
                var empresaId = this.Request.Headers.TryGetValue<Guid>("EmpresaId");
                var horario = this.Request.Headers.TryGetValue<string>("HorarioClient");
                var operadorId = this.Request.Headers.TryGetValue<Guid>("OperadorId");
                var pdvId = this.Request.Headers.TryGetValue<int>("PDVId");

                if (empresaId == Guid.Empty)
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // With an operator, the operator overload is used and the register type is derived
                // from the PDV: PDVId 0 gives treasury "T", any other value gives sales "V".
                // Without an operator, the PDV and the client-supplied time string choose the
                // register.
                var result = operadorId != Guid.Empty ?
                 this.Repository.GetCaixaAberto(empresaId, operadorId,(pdvId == 0) ? "T" : "V") :
                 this.Repository.GetCaixaAberto(empresaId, pdvId,  horario);

                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera as informações do caixa anterior
        /// </summary>
        /// <returns>Informações do caixa anterior</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCaixaAnteriorInfo()
        {
            try
            {
                // The register identifier must be positive. Its previous-register information is
                // returned as the body.
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");

                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");

                var info = this.Repository.GetCaixaAnteriorInfo(caixaId);
                
                return this.Request.CreateResponse(HttpStatusCode.OK, info);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Looks up the register a sale belongs to. Only a VendaId of exactly zero is rejected
        /// here, so negative values reach the repository.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCaixaByVendaId()
        {
            try
            {
                var vendaId = this.Request.Headers.TryGetValue<long>("VendaId");

                if (vendaId == 0)
                    throw new Exception("Venda não informada!");

                // The repository result is returned as is in the body, and errors return only the
                // exception message.
                var caixaId = this.Repository.GetCaixaByVendaId(vendaId);
                return this.Request.CreateResponse(HttpStatusCode.OK, caixaId);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        /// <summary>
        /// Recupera as datas de intervalo para filtro
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCaixasData()
        {
            try
            {
                // DataMovimento is parsed as a DateTime. TipoData is read from the headers, but
                // only the company, date, register type and the flag below are passed on.
                var empresaId = this.Request.Headers.TryGetValue<Guid>("EmpresaId");
                var dataMovimento = this.Request.Headers.TryGetValue<DateTime>("DataMovimento");
                var opcaoTodos = this.Request.Headers.TryGetValue<string>("OpcaoTodos");
                var tipoCaixa = this.Request.Headers.TryGetValue<string>("TipoCaixa");
                var tipoData = this.Request.Headers.TryGetValue<string>("TipoData");

                if (empresaId == Guid.Empty)
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // The "all" flag is true when OpcaoTodos is absent or empty, and otherwise comes
                // from Convert.ToBoolean. "false" gives false, while text other than true or false
                // throws FormatException and becomes a 500 response.
                var result = this.Repository.GetCaixasData(empresaId, dataMovimento, tipoCaixa, string.IsNullOrEmpty(opcaoTodos) || Convert.ToBoolean(opcaoTodos));
                
                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        /// Returns a register's description. Both the register and the PDV must be non-zero, and
        /// the register is checked first.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCaixaDescricao()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var pdvId = this.Request.Headers.TryGetValue<int>("PdvId");

                if (caixaId == 0)
                    throw new Exception("É necessário informar o caixa!");

                if (pdvId == 0)
                    throw new Exception("É necessário informar o pdv!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetCaixaDescricao(caixaId, pdvId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCaixasPorPeriodo()
        {
            try
            {
                // The dates stay as raw header strings and are parsed, if at all, by the
                // repository.
                var empresaId = this.Request.Headers.TryGetValue<Guid>("EmpresaId");
                var considerarBloqueio = this.Request.Headers.TryGetValue<bool>("ConsiderarBloqueio");
                var dataInicial = this.Request.Headers.TryGetValue<string>("DataInicial");
                var dataFinal = this.Request.Headers.TryGetValue<string>("DataFinal");

                if (empresaId == Guid.Empty)
                    throw new Exception("É necessário selecionar a empresa ativa!");
                // The register type is always "V" and the last argument is always false here,
                // whatever ConsiderarBloqueio holds.
                var result = this.Repository.GetCaixasPorPeriodo(empresaId, dataInicial, dataFinal,"V",false);

                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        /// Returns the financial-document receipt for a sales document. A DocumentoVendaId of zero
        /// is rejected before the lookup.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetComprovanteDocFinanceiro()
        {
            try
            {
                var documentoVendaId = this.Request.Headers.TryGetValue<long>("DocumentoVendaId");

                if (documentoVendaId == 0)
                    throw new Exception("É necessário informar o documento de venda!");

                var comprovanteDocFinanceiro = this.Repository.GetComprovanteDocFinanceiro(documentoVendaId);
                
                return this.Request.CreateResponse(HttpStatusCode.OK, comprovanteDocFinanceiro);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetDataUltimoCaixa()
        {
            try
            {
                // PDVId is required, and TipoCaixa defaults below.
                var pdvId = this.Request.Headers.TryGetValue<int>("PDVId");
                var tipoCaixa = this.Request.Headers.TryGetValue<string>("TipoCaixa");

                if (pdvId == 0)
                    throw new Exception("É necessário informar o PDV!");

                
                // An absent or empty TipoCaixa falls back to the sales type "V", so a request
                // without it asks for the last sales register of that PDV.
                var result = this.Repository.GetDataUltimoCaixa(string.IsNullOrEmpty(tipoCaixa) ? "V" : tipoCaixa, pdvId);

                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera os documentos financeiros do caixa
        /// </summary>
        /// <returns>Lista de documentos financeiros do caixa</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetDocumentosFinanceirosCaixa()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");

                // OperadorId is optional here and is passed on even when empty.
                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");

                // The result is typed as object only to be passed to CreateResponse.
                object documentosFinanceiros = this.Repository.GetDocumentosFinanceirosCaixa(caixaId, operadorId);
                return this.Request.CreateResponse(HttpStatusCode.OK, documentosFinanceiros);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        /// Lists a register's financial documents for reprinting. It needs company, register and
        /// operator, and they are checked in that order, so the first missing one names the error.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetDocumentosFinanceirosReimpressao()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");

                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("Não foi possível obter a empresa!");
                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");
                if (string.IsNullOrEmpty(operadorId))
                    throw new Exception("Não foi possível obter o operador!");

                object documentosFinanceiros = this.Repository.GetDocumentosFinanceirosReimpressao(empresaId, caixaId, operadorId);
                return this.Request.CreateResponse(HttpStatusCode.OK, documentosFinanceiros);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera o caixa aberto
        /// </summary>
        /// <returns>Informações do caixa aberto</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCaixaAbertoInfo()
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var tipo = this.Request.Headers.TryGetValue<string>("Tipo");

                // Neither header is checked. Empty or missing values go straight to
                // GetCaixaAbertoInfo.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetCaixaAbertoInfo(empresaId, tipo));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera os dados de um determinado lançamento
        /// </summary>
        /// <returns>Dados de um lançamento em específico</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetLancamento()
        {
            try
            {
                // Here LancamentoId is parsed as a long and must be positive.
                // GetLancamentoDetalhes reads the same header as a string.
                var lancamentoId = Request.Headers.TryGetValue<long>("LancamentoId");

                if (lancamentoId <= 0)
                    throw new Exception("Não foi possível obter o identificador do LANÇAMENTO!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetLancamento(lancamentoId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }
        
        /// <summary>
        ///     Recupera todos os detalhes de um lançamento
        /// </summary>
        /// <returns>Todos os detalhes de um determinado lançamento</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetLancamentoDetalhes()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                // The entry identifier is kept as a string, and TipoId chooses which details query
                // runs.
                var lancamentoId = this.Request.Headers.TryGetValue<string>("LancamentoId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");
                var tipoId = this.Request.Headers.TryGetValue<string>("TipoId");

                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");
                if (string.IsNullOrEmpty(lancamentoId))
                    throw new Exception("Não foi possível obter o identificador do lançamento!");

                // Read only after validation. It asks the repository to leave out movements
                // already marked as checked.
                var hideCheckedMov = this.Request.Headers.TryGetValue<bool>("HideCheckedMov");

                object result = null;

                // Only the product type "PRD" has a query. Any other TipoId leaves result null.
                if (tipoId == "PRD")
                    result = this.Repository.GetDetalhesProduto(caixaId, lancamentoId, operadorId, hideCheckedMov);

                // A type with no matching query still answers 200 OK, with a null body.
                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera a lista de documentos financeiros
        /// </summary>
        /// <returns>Lista de documentos financeiros</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetLancamentosDocumentoFinanceiro()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var movimentoId = this.Request.Headers.TryGetValue<string>("MovimentoId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");
                // The ?? replaces only a null header. An empty string is kept and is then neither
                // "V" in the comparisons below nor null.
                var tipoCaixa =  this.Request.Headers.TryGetValue<string>("TipoCaixa") ?? "V"; //TipoCaixa V = Venda / T = Tesouraria - Se null, mantem como V - Pelo menos na manutenção, não tem outra forma de ser T

                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");
                if (string.IsNullOrEmpty(movimentoId))
                    throw new Exception("Não foi possível obter o identificador do Documento Financeiro!");

                // ShowDeleted is passed to every branch so each query can include removed entries.
                var showDeleted = this.Request.Headers.TryGetValue<bool>("ShowDeleted");
                object result = null;

                // MovimentoId is a document-type code that chooses the repository query. A code
                // that matches no case leaves result null and the action still answers 200 OK.
                switch (movimentoId)
                {
                    // "ASC" and "DES" share one query, which receives the code itself so it can
                    // tell the two apart.
                    case "ASC":
                    case "DES":
                        result = this.Repository.GetLancamentosAscDes(caixaId, operadorId, movimentoId,tipoCaixa,showDeleted);
                        break;

                    case "CC":
                        result = this.Repository.GetLancamentosCC(caixaId, operadorId,showDeleted);
                        break;

                    case "CHQ":
                        result = this.Repository.GetLancamentosCHQ(caixaId, operadorId,tipoCaixa, showDeleted);
                        break;

                    // Fuel entries use the fueling query, which takes no register type.
                    case "CMB":
                        result = this.Repository.GetLancamentosAbastecimentos(caixaId, operadorId, showDeleted);
                        break;

                    case "CTB":
                        result = this.Repository.GetLancamentosCTB(caixaId, operadorId,tipoCaixa, showDeleted);
                        break;

                    // "REC", "PRE" and "VCL" share one query that receives the code.
                    case "REC":
                    case "PRE":
                    case "VCL":
                        result = this.Repository.GetLancamentosPREouVCL(caixaId, operadorId, movimentoId,tipoCaixa, showDeleted);
                        break;

                    // "TEF" and "CT" share one query that receives the code.
                    case "TEF":
                    case "CT":
                        result = this.Repository.GetLancamentosCT(caixaId, operadorId, movimentoId,tipoCaixa, showDeleted);
                        break;

                    case "DH":
                        // Any register type other than exactly "V" takes the treasury query, and
                        // only that query also receives EmpresaId.
                        if(tipoCaixa == "V")
                            result = this.Repository.GetLancamentosDH(caixaId, operadorId, showDeleted);
                        else result = this.Repository.GetLancamentosDHTesouraria(caixaId, operadorId, empresaId, showDeleted); //empresaId nessa situação serve para saber se deve trazer somente os ajustes de repasse
                        break;

                    case "PIX":
                        result = this.Repository.GetLancamentosPIX(caixaId, operadorId, tipoCaixa,showDeleted);
                        break;

                    case "PDP":
                        result = this.Repository.GetLancamentosPDP(caixaId, operadorId, showDeleted);
                        break;

                    case "PPG":
                        result = this.Repository.GetLancamentosPPG(caixaId, operadorId, showDeleted);
                        break;

                    case "PPR":
                        result = this.Repository.GetLancamentosPPR(caixaId, operadorId, showDeleted);
                        break;

                    case "PRD":
                        result = this.Repository.GetLancamentosProdutos(caixaId, operadorId, showDeleted);
                        break;

                    // These seven title-like codes share one pair of queries, chosen by register
                    // type and given the code to filter by.
                    case "TRE":
                    case "TRF":
                    case "SDD":
                    case "PAG":
                    case "SGC":
                    case "SGD":
                    case "SUP":
                        // A sales register lists entries per operator. Any other type lists
                        // treasury titles.
                        if (tipoCaixa == "V")
                            result = this.Repository.GetLancamentosDetalhesPorOperador(caixaId, operadorId, movimentoId,showDeleted);
                        else result = this.Repository.GetLancamentosTitulosTesouraria(caixaId, operadorId, movimentoId, showDeleted);
                        break;

                    case "TCP":
                        result = this.Repository.GetLancamentosTCP(caixaId, operadorId,showDeleted);
                        break;

                    case "TCQ":
                        result = this.Repository.GetLancamentosTCQ(caixaId, operadorId, showDeleted);
                        break;
                }

                // The result of the matched query, or null, is returned with 200 in every case.
                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera os documentos financeiros separados por Operador
        /// </summary>
        /// <returns>Documentos financeiros em uma lista</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetLancamentosDetalhesPorOperador()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");
                var tipoId = this.Request.Headers.TryGetValue<string>("TipoId");

                // The operator is checked before the register here, the reverse of most actions,
                // so a request missing both reports the operator message.
                if (string.IsNullOrEmpty(operadorId))
                    throw new Exception("Não foi possível obter o operador do CAIXA!");
                if (caixaId == 0)
                    throw new Exception("Não foi possível obter o CAIXA!");

                // This is the per-operator query the document-type switch uses, with its last flag
                // fixed to false where the switch passes ShowDeleted.
                var result = this.Repository.GetLancamentosDetalhesPorOperador(caixaId, operadorId, tipoId,false);
                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera a lista de produtos do caixa
        /// </summary>
        /// <returns>Lista de produto do caixa</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetLancamentosProdutos()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");

                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");

                // The same HideCheckedMov flag as in GetLancamentoDetalhes is passed here to the
                // product listing.
                var hideCheckedMov = this.Request.Headers.TryGetValue<bool>("HideCheckedMov");
                var produtos = this.Repository.GetLancamentosProdutos(caixaId, operadorId, hideCheckedMov);
                return this.Request.CreateResponse(HttpStatusCode.OK, produtos);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera as leituras de combustível
        /// </summary>
        /// <returns>Lista de Leituras de Combustível</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetLeiturasCombustiveis()
        {
            try
            {
                // No header is checked. A zero or missing register identifier is passed on as
                // read.
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var result = this.Repository.GetLeiturasCombustiveis(caixaId);
                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera os operadores do caixa
        /// </summary>
        /// <returns>Operadores do caixa</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetOperadoresCaixa()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                // IgnorarTodos and TipoCaixa are optional and are passed through with the required
                // register and company.
                var ignorarTodos = this.Request.Headers.TryGetValue<bool>("IgnorarTodos");
                var tipoCaixa = this.Request.Headers.TryGetValue<string>("TipoCaixa");
                
                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");
                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("Não foi possível obter a empresa ativa!");

                var result = this.Repository.GetOperadoresCaixa(caixaId, empresaId,tipoCaixa,ignorarTodos);
                return this.Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera as informações da Pendência de Pagamento por PagamentoId
        /// </summary>
        /// <returns>Dados da pendência de Pagamento</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetPendenciaPagamentoInfo()
        {
            try
            {
                // Neither identifier is validated. Zero values reach GetPendenciaPagamentoInfo.
                var vendaId = this.Request.Headers.TryGetValue<long>("VendaId");
                var pagamentoId = this.Request.Headers.TryGetValue<int>("PagamentoId");

                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.GetPendenciaPagamentoInfo(vendaId, pagamentoId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera a lista de pendências de pagamento
        /// </summary>
        /// <returns>Lista de pendência de pagamentos</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetPendenciasPagamentos()
        {
            try
            {
                // The dates are nullable, so the repository receives null when no date is given.
                var dataInicial = this.Request.Headers.TryGetValue<DateTime?>("DataInicial");
                var dataFinal = this.Request.Headers.TryGetValue<DateTime?>("DataFinal");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var tipo = this.Request.Headers.TryGetValue<string>("Tipo");

                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("Não foi possível obter a empresa ativa!");
                // An absent or empty Tipo defaults to "T".
                if (string.IsNullOrEmpty(tipo))
                    tipo = "T";
                
                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.GetPendenciasPagamentos(empresaId, tipo, dataInicial, dataFinal));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera o saldo de abertura da tesouraria
        /// </summary>
        /// <returns>O saldo de abertura da tesouraria</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetSaldoAberturaTesouraria()
        {
            try
            {
                // Without a DataAbertura header value, the current server time is used as the
                // opening date.
                var dataAbertura = this.Request.Headers.TryGetValue<DateTime?>("DataAbertura") ?? DateTime.Now;
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");

                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("Não foi possível obter a empresa ativa!");

                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.GetSaldoAberturaTesouraria(empresaId, dataAbertura));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera o saldo restante recorrente do último caixa operado
        /// </summary>
        /// <returns>O saldo restante do ultimo caixa</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetSaldoUltimoCaixa(int pdvid)
        {
            try
            {
                // pdvid comes from request binding, not a header, and is used as received with no
                // range check.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetSaldoUltimoCaixa(pdvid));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera o Status atual do caixa
        /// </summary>
        /// <returns>Caixa atual aberto</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetStatusCaixa()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetStatusCaixa(caixaId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera os tipos de lançamentos manuais
        /// </summary>
        /// <returns>Tipos de lançamentos manuais</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetTiposLancamentoManual()
        {
            try
            {
                var acaoLancamento = this.Request.Headers.TryGetValue<string>("AcaoLancamento");
                var somentePDV = this.Request.Headers.TryGetValue<bool>("SomentePDV");
                var tipoCaixa = this.Request.Headers.TryGetValue<string>("TipoCaixa");

                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.GetTiposLancamentoManual(acaoLancamento, somentePDV,tipoCaixa));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }
        
        /// <summary>
        ///     Recupera os totais do caixa
        /// </summary>
        /// <returns>Totais do caixa</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetTotaisCaixa()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");

                // Casting to object makes CreateResponse run as CreateResponse<object>, whatever
                // GetTotaisCaixa returns. Neither header is validated.
                return this.Request.CreateResponse(HttpStatusCode.OK, (object)this.Repository.GetTotaisCaixa(caixaId, operadorId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera o turno atual do pdv
        /// </summary>
        /// <returns>
        ///     O turno atual do pdv caso tenha algum aberto, caso contrário recupera o último caixa fechado de acordo com o
        ///     PDV informado
        /// </returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetTurnoAtual()
        {
            try
            {
                // PDVId is parsed as a long here, unlike the int used for the same header in other
                // actions, and must be positive.
                var pdvId = this.Request.Headers.TryGetValue<long>("PDVId");
                if (pdvId <= 0)
                    throw new Exception("Não foi possível obter o identificador do PDV!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetTurnoAtual(pdvId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera os valores informados na finalização do caixa
        /// </summary>
        /// <returns>Valores informados do caixa</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetValoresInformados()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");

                // The same object cast as in GetTotaisCaixa. The register identifier is not
                // validated.
                return this.Request.CreateResponse(HttpStatusCode.OK, (object)this.Repository.GetValoresInformados(caixaId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Returns register information for a sale. The sale identifier must be positive.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetVendaCaixaInfo()
        {
            try
            {
                var vendaId = this.Request.Headers.TryGetValue<long>("VendaId");
                if (vendaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do venda!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetVendaCaixaInfo(vendaId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Recupera o volume de vendas realizado durante o dia
        /// </summary>
        /// <returns>Volume de vendas realizadas</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetVolumeVendas()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");

                if (caixaId <= 0)
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");
                // The register identifier must be positive before the sales volume is requested.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetVolumeVendas(caixaId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Recupera as informações
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage HandleConciliacao()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<string>("CaixaId");
                var conciliar = this.Request.Headers.TryGetValue<bool>("Conciliar");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");

                // Only the register identifier is required. EmpresaId and the Conciliar flag are
                // passed on as read.
                if (string.IsNullOrEmpty(caixaId))
                    throw new Exception("Não foi possível obter o identificador do CAIXA!");
                
                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.HandleConciliacao(caixaId, empresaId, conciliar));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        /// Marks or unmarks an entry as checked. Id and TipoId are required, ItemId is optional,
        /// and Check is passed on as read.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage HandleLancamentoCheckUnCheck()
        {
            try
            {
                var check = this.Request.Headers.TryGetValue<bool>("Check");
                var id = this.Request.Headers.TryGetValue<string>("Id");
                var itemId = this.Request.Headers.TryGetValue<string>("ItemId");
                var tipoId = this.Request.Headers.TryGetValue<string>("TipoId");

                if (string.IsNullOrEmpty(id))
                    throw new Exception("Não foi possível obter o identificador do LANÇAMENTO!");
                if (string.IsNullOrEmpty(tipoId))
                    throw new Exception("Não foi possível obter o identificador do TIPO DO LANÇAMENTO!");

                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.HandleLancamentoCheckUnCheck(check, id, itemId, tipoId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        ///     Processa uma solicitação de sangria do caixa de vendas aberto
        /// </summary>
        /// <returns>Confirmação da liberação da sangria</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage LiberaSangriaCaixa()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");
                // The withdrawal amount is parsed as a decimal and is not range-checked here.
                var valor = this.Request.Headers.TryGetValue<decimal>("ValorSangria");
                // This flag is passed to LiberaSangriaCaixa together with the amount.
                var verificarParametroEmpresa = this.Request.Headers.TryGetValue<bool>("VerificarParametroEmpresa");

                // Register, company and operator are all required and are checked in that order.
                if (caixaId == 0)
                    throw new Exception("Caixa não informado!");
                if (String.IsNullOrEmpty(empresaId))
                    throw new Exception("Empresa ativa não informada!");
                if (String.IsNullOrEmpty(operadorId))
                    throw new Exception("Operador não informado!");

                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.LiberaSangriaCaixa(caixaId, empresaId, operadorId, valor, verificarParametroEmpresa));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }
        /// <summary>
        ///     Recupera a lista de caixas de vendas baseada em suas Propriedades associadas a empresa ativa
        /// </summary>
        /// <param name="options">Opções de filtro OData</param>
        /// <returns>Lista de caixas listados no DataSource</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataList(ODataQueryOptions<CaixasVendasList> options)
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var auxiliar = this.Request.Headers.TryGetValue<string>("Auxiliar");

                // The company is required, while Auxiliar is optional and passed as read. The
                // OData options come from the query string.
                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("É necessário selecionar a empresa ativa!");
                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.ODataList(options, empresaId, auxiliar));
            }
            catch (Exception ex)
            {
                // This action returns only ex.Message.
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        ///    Registra a observação do caixa
        /// </summary>
        /// <param name="caixaObservacao">Observação do caixa</param>
        /// <returns>Retorna a confirmação da operação</returns>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage RegistroObservacaoCaixa([FromBody] CaixaObservacao caixaObservacao)
        {
            try
            {
                // The body is not checked for null before it reaches RegistroObservacaoCaixa, and
                // errors return only the message.
                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.RegistroObservacaoCaixa(caixaObservacao));
            }
            catch (Exception ex)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        ///     Recupera os totais atualizados do caixa
        /// </summary>
        /// <returns>Totais do caixa atualizados</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage RefreshTotaisCaixa()
        {
            try
            {
                var caixaId = this.Request.Headers.TryGetValue<long>("CaixaId");
                var operadorId = this.Request.Headers.TryGetValue<string>("OperadorId");

                // The same call as GetTotaisCaixa, with an extra true argument as the only
                // difference.
                return this.Request.CreateResponse(HttpStatusCode.OK, (object)this.Repository.GetTotaisCaixa(caixaId, operadorId,true));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }


        /// <summary>
        /// Prepares the register report for e-mail. Both identifiers stay as strings and are
        /// required together.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage PrepararEnvioEmailRelatorioCaixa()
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var caixaId = this.Request.Headers.TryGetValue<string>("CaixaId");

                // One combined check, so the error does not say which parameter is missing.
                if(string.IsNullOrEmpty(caixaId) || string.IsNullOrEmpty(empresaId))
                {
                    throw new Exception("Parâmetros não informados!");
                }

                // The endpoint calls the repository's PrepararEnvioEmailRelatorioVNP, and failures
                // are logged before the message is returned.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.PrepararEnvioEmailRelatorioVNP(empresaId, caixaId));

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }


        /// <summary>
        /// Produces the printable register report. It reads and validates the same two headers as
        /// PrepararEnvioEmailRelatorioCaixa.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage PrintDocumentRelatorioVNP()
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var caixaId = this.Request.Headers.TryGetValue<string>("CaixaId");

                if (string.IsNullOrEmpty(caixaId) || string.IsNullOrEmpty(empresaId))
                {
                    throw new Exception("Parâmetros não informados!");
                }

                // Both identifiers are passed as strings to PrintDocumentRelatorioVNP.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.PrintDocumentRelatorioVNP(empresaId, caixaId));

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        
        /// <summary>
        ///     Caso seja uma movimentação de Lançamento Manual, executa a movimentação do caixa de vendas
        /// </summary>
        /// <returns>Confirmação da movimentação do caixa</returns>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage SaveLancamento([FromBody] CaixaVendaLancamento lancamento)
        {
            try
            {
                // The entry from the body goes straight to SaveLancamento. All validation is left
                // to the repository.
                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.SaveLancamento(lancamento));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        /// <summary>
        /// Realiza uma aferição no pedido informado
        /// </summary>
        /// <returns>Confirmação da operação</returns>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage SetAfericao([FromBody] Abastecimento abastecimento)
        {
            try
            {
                // The fueling from the body goes to SetAfericao without a null check here.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.SetAfericao(abastecimento));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        ///     Unifica o caixa atual com um caixa anterior não fechado
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage UnificarCaixas([FromBody] List<CaixasVendasList> caixas)
        {
            try
            {
                // The operator must be a non-empty Guid, and the body list must hold at least one
                // register.
                var operadorId = this.Request.Headers.TryGetValue<Guid>("OperadorId");

                if (operadorId == Guid.Empty)
                    throw new Exception("Operador inválido!");

                // A null list and an empty list are both rejected. The unification itself happens
                // in UnificaCaixas.
                if (caixas == null || caixas.Count == 0)
                    throw new Exception("Os caixas não foram informados corretamente!");

                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.UnificaCaixas(caixas, operadorId));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Checks a list of fuelings sent in the body. The list goes to the repository without
        /// being checked here.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage VerificaAbastecimentos([FromBody] List<AbastecimentoList> abastecimentos)
        {
            try
            {
                // The repository's answer is returned as the body.
                return this.Request.CreateResponse(HttpStatusCode.OK,
                    this.Repository.VerificaAbastecimentos(abastecimentos));
            }
            catch (Exception e)
            {
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError,
                    e.FullMessageException());
            }
        }

        /// <summary>
        /// Verifica se existe um caixa aberto verificando a data informada
        /// </summary>
        /// <returns>Data do caixa aberto mais próximo após a data informada</returns>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage VerificaUltimoCaixaAberto()
        {
            try
            {
                // All three headers are read as nullable or string values, so absent values reach
                // the repository as null.
                var data = this.Request.Headers.TryGetValue<DateTime?>("Data");
                var pdv = this.Request.Headers.TryGetValue<int?>("PdvId");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                
                // Nothing is validated. The company, PDV and date are passed in that order.
                return this.Request.CreateResponse(HttpStatusCode.OK,this.Repository.VerificaUltimoCaixaAberto(empresaId,pdv,data));

            }
            catch (Exception e)
            {
                // This action returns only e.Message.
                return this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }
    }
}

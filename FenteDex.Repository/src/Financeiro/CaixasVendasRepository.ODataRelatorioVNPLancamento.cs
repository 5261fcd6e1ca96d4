/*
 * Lists a company's sales cash registers for OData queries, prepares an e-mail that carries a
 * closed register's PDF report, and saves register entries, observations and calibration records.
 * The e-mail path loads the company and checks its mail settings and recipients. It then calls
 * PrintDocumentRelatorioVNP, which finds the closed register and the report's stored path, builds
 * a report-server URL and downloads the PDF as Base64. SaveLancamento runs in one database
 * transaction. The current-account, financial-title and transaction repositories it uses are built
 * on the same ModelContext, so their writes commit or roll back together.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Helpers.Mail.Helpers;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Sistema;
using FenteDex.Templates.Proxies.Fatura;


namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {
        /// <summary>
        /// Reads rows from View_List_CaixasVendas for one company and hands the SQL to
        /// ToODataSource, which applies the OData options. Only rows whose DestinoRegistro is null
        /// are listed.
        /// </summary>
        public Library.BaseObjects.ODataSource<CaixasVendasList> ODataList(ODataQueryOptions<CaixasVendasList> options, string empresaid, string auxiliar)
        {
            // Single quotes in empresaid are doubled before it is embedded in the literal, so
            // O'Brien becomes 'O''Brien'. A null empresaid yields the empty literal ''.
            var sqlCmd = "SELECT vlcv.Id AS Id ,vlcv.Alterado AS Alterado,vlcv.Bloqueado AS Bloqueado,vlcv.DataHoraAbertura AS DataHoraAbertura ,vlcv.DataHoraFechamento AS DataHoraFechamento ,vlcv.DestinoRegistro AS DestinoRegistro ,vlcv.EmpresaId AS EmpresaId ,vlcv.OperadorId AS OperadorId ,vlcv.OperadorNome AS OperadorNome ,vlcv.OrigemRegistro AS OrigemRegistro ,vlcv.PDVId AS PDVId ,vlcv.PDV AS PDV ,vlcv.SaldoAbertura AS SaldoAbertura ,vlcv.SaldoCaixa AS SaldoCaixa ,vlcv.TipoAlteracaoCaixa AS TipoAlteracaoCaixa ,vlcv.TipoCaixa AS TipoCaixa,vlcv.TotalEntradas AS TotalEntradas ,vlcv.TotalSaidas AS TotalSaidas ,vlcv.Turno AS Turno " +
                "FROM View_List_CaixasVendas vlcv " +
                $"WHERE vlcv.EmpresaId = '{empresaid?.Replace("'", "''")}' AND vlcv.DestinoRegistro IS NULL ";
            // A non-empty auxiliar is appended verbatim after "IS NULL ", so it must start with
            // its own connector such as AND. Supplying it also replaces the default filter, which
            // keeps only rows that have a PDVId.
            if (!string.IsNullOrEmpty(auxiliar))
            {
                sqlCmd += auxiliar;
            }
            else
            {
                sqlCmd += " AND PDVId IS NOT NULL ";
            }
            // The ordering is appended last so it follows whichever filter was chosen, putting the
            // most recent opening first.
            sqlCmd += " ORDER BY vlcv.DataHoraAbertura DESC";
            return ToODataSource<CaixasVendasList>(sqlCmd, options);
        }
        
        /// <summary>
        /// Prepara o envio de e-mail com o relatório de fechamento de caixa VNP (PDF anexado).
        /// </summary>
        /// <param name="empresaId">ID da empresa para buscar configurações de e-mail</param>
        /// <param name="caixaId">ID do caixa para gerar o relatório</param>
        /// <returns>EnviarEmail configurado para envio</returns>
        /// <exception cref="ArgumentException">Quando empresaId ou caixaId são inválidos</exception>
        /// <exception cref="InvalidOperationException">Quando empresa não é encontrada ou relatório não pode ser gerado</exception>
        public EnviarEmail PrepararEnvioEmailRelatorioVNP(string empresaId, string caixaId)
        {
            // Both ids are checked before any database access. The catch blocks below rethrow
            // these ArgumentExceptions unchanged.
            if (string.IsNullOrWhiteSpace(empresaId))
            {
                throw new ArgumentException("ID da empresa não pode estar vazio.", nameof(empresaId));
            }

            if (string.IsNullOrWhiteSpace(caixaId))
            {
                throw new ArgumentException("ID do caixa não pode estar vazio.", nameof(caixaId));
            }

            try
            {
                // The company record supplies the sender address, SMTP port, server type, JSON key
                // and the header fields used by the template.
                var empresa = GetEmpresaInfo(empresaId, true, false);
                if (empresa == null)
                {
                    throw new InvalidOperationException($"Empresa com ID '{empresaId}' não encontrada.");
                }

                List<string> emailsDestino;
                using (var rep = new EmpresaRepository())
                {
                    // The mail settings are validated first, and then the sender address itself
                    // must be well formed.
                    rep.ValidarConfiguracoesEmail(empresa);
                    if (!empresa.EmailEndereco.EmailIsValid())
                    {
                        throw new InvalidOperationException("O endereço de e-mail da empresa é inválido.");
                    }

                    // Recipients are the company's contact e-mails with blanks removed and
                    // duplicates collapsed. For example, "a@x", "", "a@x", "b@x" becomes "a@x" and
                    // "b@x", which are later joined as "a@x;b@x".
                    emailsDestino = rep.GetEmailsTelefonesEmpresa(empresaId)
                        .Select(x => x.Email)
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .Distinct()
                        .ToList();
                    
                    if (emailsDestino.Count == 0)
                    {
                        throw new InvalidOperationException("Nenhum endereço de e-mail principal está configurado para a empresa.");
                    }
                }

                // The PDF is generated before the message body, so a register that is not closed
                // or has no report fails before the template is built. The Base64 result becomes
                // the attachment content.
                var relVNP = PrintDocumentRelatorioVNP(empresaId, caixaId);
                if (relVNP == null)
                {
                    throw new InvalidOperationException("Não foi possível gerar o relatório. Verifique se o caixa possui dados válidos.");
                }

                var anexos = new List<EmailAnexo>
                {
                    new EmailAnexo
                    {
                        // The attachment name embeds caixaId; for caixaId "42" it is
                        // relatorio_fechamento_caixa_42.pdf.
                        Filename = $"relatorio_fechamento_caixa_{caixaId}.pdf",
                        Base64 = relVNP
                    }
                };

                DadosRelatorioCaixa(caixaId);

                // Guid.Parse throws FormatException when empresaId is not a GUID. That exception
                // reaches the generic catch, where it is logged and wrapped as
                // InvalidOperationException.
                var strHtml = EmailHtmlHelper.TemplateEmailRelatorioCaixa(new RelatorioCaixaEmail()
                {
                    EmpresaCnpj = empresa.Codigo.ToCNPJ(),
                    EmpresaIE = empresa.Endereco.InscricaoEstadual,
                    EmpresaNome = empresa.Nome.ToUpper(),
                    Destinatario = string.Join(";", emailsDestino),
                    EntidadeId = Guid.Parse(empresaId),
                    SoftwareHouse = empresa.SoftwareHouse,
                    AssinaturaEmail = empresa.AssinaturaEmail,
                    Detalhes = DadosRelatorioCaixa(caixaId)
                });

                // The subject starts with the company name. The recipient string is the same
                // semicolon-joined list shown in the template.
                var envioEmail = new EnviarEmail
                {
                    Anexos = anexos,
                    Assunto = $"{empresa.Nome} - Notificação de Emissão de Relatório de Fechamento de Caixa",
                    Destinatario = string.Join(";", emailsDestino),
                    EmailJsonKey = empresa.EmailJsonKey,
                    EmpresaId = empresaId,
                    Html = true,
                    Mensagem = strHtml
                };

                // A missing SMTP port stops the preparation. When present, the port is copied into
                // PortaBeltaDex.
                var portaSmtp = empresa.EmailSmtpPorta;
                if (!portaSmtp.HasValue)
                {
                    throw new InvalidOperationException("Porta SMTP não está configurada.");
                }
                envioEmail.PortaBeltaDex = portaSmtp.Value;
                
                // The send type is fixed to the Fatura value, and the server type is cast from the
                // company's numeric setting.
                envioEmail.TipoEnvio = FenteDex.BaseModels.CentralMensagens.Enums.TipoEnvioEmail.Fatura.Value;
                envioEmail.TipoServidorEmail = (FenteDex.BaseModels.CentralMensagens.Enums.TipoServidorEmail)empresa.TipoServidorEmail;

                // An identified current user is required, and its id is stored as text.
                if (!base.UserId.HasValue)
                {
                    throw new InvalidOperationException("Usuário atual não está identificado.");
                }
                envioEmail.UsuarioId = base.UserId.ToString();

                return envioEmail;
            }
            catch (ArgumentException)
            {
                // ArgumentException and InvalidOperationException pass through unchanged so their
                // messages reach the caller. Only other exceptions are logged and wrapped below.
                throw;
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The original exception is logged and then kept as InnerException of the wrapper,
                // so its stack trace is not lost.
                base.Logger.Error(ex);
                throw new InvalidOperationException($"Erro inesperado ao preparar o envio de e-mail do relatório: {ex.Message}. Entre em contato com o suporte técnico.", ex);
            }
        }

        /// <summary>
        /// Gera o documento do relatório VNP para um caixa fechado.
        /// </summary>
        /// <param name="empresaId">ID da empresa</param>
        /// <param name="caixaId">ID do caixa</param>
        /// <returns>String Base64 do PDF gerado</returns>
        public string PrintDocumentRelatorioVNP(string empresaId, string caixaId)
        {
            // These are the same id checks as in the e-mail method, because this method is also
            // public and can be called directly.
            if (string.IsNullOrWhiteSpace(empresaId))
            {
                throw new ArgumentException("ID da empresa não pode estar vazio.", nameof(empresaId));
            }

            if (string.IsNullOrWhiteSpace(caixaId))
            {
                throw new ArgumentException("ID do caixa não pode estar vazio.", nameof(caixaId));
            }

            try
            {
                // The first InformacoesDoSistema row provides the report-server base URL that
                // starts the request URL.
                var informacoesDoSistema = base.ModelContext.InformacoesDoSistema.FirstOrDefault();
                if (informacoesDoSistema == null)
                {
                    throw new InvalidOperationException("Informações do sistema não encontradas.");
                }

                var strReportServerURL = informacoesDoSistema.ReportServerUrl;
                if (string.IsNullOrWhiteSpace(strReportServerURL))
                {
                    throw new InvalidOperationException("URL do servidor de relatórios não está configurada.");
                }

                // A register qualifies only if it has type "V" and a closing date. Id is compared
                // in its string form, so caixaId must match that text exactly. The projection
                // fetches only the two dates the report needs.
                var caixa = base.ModelContext.CaixasVenda
                    .Where(x => x.Id.ToString() == caixaId && x.TipoCaixa == "V" && x.DataFechamento != null)
                    .Select(x => new
                    {
                        x.Id,
                        x.DataAbertura,
                        x.DataFechamento
                    }).FirstOrDefault();

                if (caixa == null)
                {
                    throw new InvalidOperationException($"Caixa com ID '{caixaId}' não encontrado ou ainda não foi fechado.");
                }

                // This repeats the closing-date condition so that caixa.DataFechamento is known to
                // be non-null before it is formatted.
                if (!caixa.DataFechamento.HasValue)
                {
                    throw new InvalidOperationException("O caixa selecionado ainda não possui data de fechamento.");
                }

                // The report is found by its resource URL "reports/vendas/vnp", and its ReportPath
                // holds the name and type parts.
                var rel = base.ModelContext.Recursos
                    .Where(x => x.Url == "reports/vendas/vnp")
                    .Select(x => new { x.ReportPath })
                    .FirstOrDefault();

                if (rel == null)
                {
                    throw new InvalidOperationException("Relatório 'reports/vendas/vnp' não encontrado no sistema.");
                }

                if (string.IsNullOrWhiteSpace(rel.ReportPath))
                {
                    throw new InvalidOperationException("Caminho do relatório está vazio ou inválido.");
                }

                // The expected form is "name:A;type:B". It splits into "name:A" and "type:B", and
                // then each part's text after its first colon is taken, giving A and B. Segments
                // past the second are ignored. A value with another colon is cut off: "name:a:b"
                // yields "a".
                string[] paths = rel.ReportPath.Split(';');
                if (paths.Length < 2)
                {
                    throw new InvalidOperationException("Formato do caminho do relatório é inválido. Esperado formato: 'name:value;type:value'");
                }

                string[] nameSplit = paths[0].Split(':');
                if (nameSplit.Length < 2)
                {
                    throw new InvalidOperationException("Formato do nome do relatório é inválido.");
                }

                string[] typeSplit = paths[1].Split(':');
                if (typeSplit.Length < 2)
                {
                    throw new InvalidOperationException("Formato do tipo do relatório é inválido.");
                }

                var strNomeRelatorio = nameSplit[1];
                var strTipoRelatorio = typeSplit[1];

                if (string.IsNullOrWhiteSpace(strNomeRelatorio) || string.IsNullOrWhiteSpace(strTipoRelatorio))
                {
                    throw new InvalidOperationException("Nome ou tipo do relatório está vazio após o parsing.");
                }

                // The data source and database name of the current connection are passed to the
                // report, so it reads from the same database.
                var serverName = base.ModelContext.Database.Connection.DataSource;
                var dbName = base.ModelContext.Database.Connection.Database;

                // The company id is URL-escaped, and both dates are sent as yyyy-MM-dd, so the
                // period covers whole days from opening to closing. TipoAgrupamento and the three
                // In filters are always sent as the fixed values shown.
                var strParametros = $"EmpresaId={Uri.EscapeDataString(empresaId)}"
                    + $"&DataInicial={caixa.DataAbertura:yyyy-MM-dd}"
                    + $"&DataFinal={caixa.DataFechamento:yyyy-MM-dd}"
                    + "&TipoAgrupamento=1"
                    + "&TiposIn=%"
                    + "&GruposIn=%"
                    + "&ProdutosIn=%";

                // The name and type are appended directly after the base URL with no separator, so
                // the stored values must carry their own. The rs:Format=PDF parameter asks the
                // report server to render the result as PDF.
                var strURL = $"{strReportServerURL}{strNomeRelatorio}{strTipoRelatorio}&ServerName={Uri.EscapeDataString(serverName)}&DbName={Uri.EscapeDataString(dbName)}&{strParametros}&rs:Format=PDF";

                using (var client = new WebClient())
                {
                    byte[] pdfBytes;
                    try
                    {
                        // A WebException is wrapped as InvalidOperationException, so the outer
                        // catch rethrows it as-is instead of wrapping it again.
                        pdfBytes = client.DownloadData(strURL);
                    }
                    catch (WebException webEx)
                    {
                        throw new InvalidOperationException($"Erro ao fazer download do relatório do servidor: {webEx.Message}. Verifique se o servidor de relatórios está acessível e se os parâmetros estão corretos.", webEx);
                    }

                    // An empty download is treated as a period with no data rather than returned
                    // as an empty attachment.
                    if (pdfBytes == null || pdfBytes.Length == 0)
                    {
                        throw new InvalidOperationException("O relatório gerado está vazio. Verifique se há dados para o período selecionado.");
                    }

                    return pdfBytes.ToBase64String();
                }
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with the original as InnerException. Unlike the
                // e-mail method, this path does not log it.
                throw new InvalidOperationException($"Erro inesperado ao gerar o relatório: {ex.Message}. Entre em contato com o suporte técnico.", ex);
            }
        }        

        /// <summary>
        /// Adds the observation and saves at once. Any exception is swallowed and reported only as
        /// false, so the caller gets no error detail.
        /// </summary>
        public bool RegistroObservacaoCaixa(CaixaObservacao caixaObservacao)
        {
            try
            {
                base.ModelContext.CaixasObservacoes.Add(caixaObservacao);
                base.ModelContext.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public object SaveLancamento(CaixaVendaLancamento lancamento)
        {  
            // The transaction is opened on the shared context before the helper repositories are
            // created with that same context, which makes their writes part of it.
            using (var tran = base.ModelContext.Database.BeginTransaction())
            {
                using (var rep = new ContasCorrentesRepository(base.ModelContext))
                using (var titulosfinanceirosrepository = new TitulosFinanceirosRepository(base.ModelContext))
                using (var transacoesrepository = new TransacoesRepository(base.ModelContext))
                {
                    try
                    {
                        // For "REC" entries, a movement with ContaCorrenteId 0 has no account yet.
                        // A prepaid credit account is created from its code, description and type,
                        // and the new Id is written back before the entry is saved.
                        if (lancamento.TipoId == "REC" && lancamento.MovimentacoesCCs != null)
                        {
                            var movccContas = lancamento.MovimentacoesCCs.Where(x => x.ContaCorrenteId == 0);
                            if (movccContas.Any())
                            {
                                foreach (var movcc in movccContas)
                                {
                                    var cc = new ContaCreditoEmHaver
                                    {
                                        Codigo = movcc.ContaCodigo,
                                        Descricao = movcc.ContaDescricao,
                                        Tipo = movcc.ContaTipoId
                                    };

                                    var contaCredito = rep.AddContaPrePago(cc);

                                    movcc.ContaCorrenteId = contaCredito.Id;
                                }
                            }
                        }


                        // The follow-up steps run only when AddOrUpdate returns non-null. If it
                        // returns null they are skipped, but the transaction still commits below.
                        if (AddOrUpdate(lancamento) != null)
                        {
                            transacoesrepository.HandleTransacao(lancamento.TransacaoId, lancamento.Id.ToString(), base.UserId.ToString(), false);

                            if (lancamento.MovimentacoesCCs != null)
                            {
                                // Movement ids are joined for the IN clause; ids 7 and 9 give
                                // "7,9". An empty list gives "", and the update is skipped.
                                var strMovIds = string.Join(",", lancamento.MovimentacoesCCs.Select(x => x.Id));

                                if (!string.IsNullOrEmpty(strMovIds))
                                {
                                    // Each listed movement is linked to the saved entry twice: by
                                    // its text origin id and by fin25_id.
                                    var sql = $"UPDATE fin09_movimentacoescc SET " +
                                                $"fin09_origemid = '{lancamento.Id}'" +
                                                $", fin25_id = {lancamento.Id} " +
                                                $"WHERE fin09_id IN ({strMovIds})";

                                    base.ExecuteSqlCommand(sql);
                                }

                                // processando os créditos pre-pago
                                rep.ProcessarLancamentoPrePago(lancamento);
                                                           
                            }

                            if (lancamento.TitulosFinanceiros != null)
                            {
                                // Each title receives the entry's Id as OrigemId before it is
                                // saved, so titles can be traced back to this entry.
                                foreach (var tit in lancamento.TitulosFinanceiros)
                                {
                                    tit.OrigemId = lancamento.Id.ToString();
                                    titulosfinanceirosrepository.AddOrUpdate(tit);
                                }
                            }

                            HandleOrigemLancamento(lancamento);

                            if (lancamento.Anexo != null)
                            {
                                // The attachment is inserted through Dapper parameters. Its Base64
                                // content is stored as bytes, and its origin id is the saved
                                // entry's Id.
                                var strSql = "INSERT INTO sis20_anexos (sis20_datahora,sis20_conteudo,sis20_nome,sis20_tipo,sis20_origem,sis20_origemid) " +
                                            "VALUES (@DataHora,@Conteudo,@Nome,@Tipo,@Origem,@OrigemId)";

                                var parametros = new DynamicParameters();
                                parametros.Add("@DataHora", lancamento.Anexo.DataHora);
                                parametros.Add("@Conteudo",lancamento.Anexo.Conteudo.ToByteArrayFromBase64());
                                parametros.Add("@Nome", lancamento.Anexo.Nome);
                                parametros.Add("@Tipo", lancamento.Anexo.Tipo);
                                parametros.Add("@Origem", lancamento.Anexo.Origem);
                                parametros.Add("@OrigemId", lancamento.Id);

                                base.ExecuteSqlCommand(strSql.ToString(),CommandType.Text,parametros);
                            }
                        }                        

                        // When DTK_Modo is "S", the register's fin05_dtkstamp is set to NULL
                        // inside the same transaction.
                        if (SystemInfo.DTK_Modo == "S")
                        {
                            base.ExecuteSqlCommand($"UPDATE dbo.fin05_caixas SET fin05_dtkstamp = NULL WHERE fin05_id = {lancamento.CaixaId}");
                        }

                        // The commit comes only after every step. Any exception rolls back and
                        // rethrows, which also undoes any prepaid accounts created above.
                        tran.Commit();

                        return lancamento;
                    }
                    catch(Exception)
                    {
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the calibration record. It returns the same instance when AddOrUpdate returns
        /// non-null, and null otherwise.
        /// </summary>
        public object SetAfericao(Abastecimento abastecimento )
        {
            var obj = AddOrUpdate(abastecimento);
            if(obj != null)
            {
                return abastecimento;
            }
            return null;        
        }
    }
}

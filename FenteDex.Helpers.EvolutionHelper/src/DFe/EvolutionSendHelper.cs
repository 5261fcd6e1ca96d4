/*
 * Sends WhatsApp messages through EvolutionAPI for either an electronic fiscal document or a cash
 * closing report. GerarDadosWhatsApp checks the API settings, loads the company and its contacts,
 * and builds one DadosContextoEnvio. For DFe it reads a single recipient from the sales document
 * data; for RelatorioCaixa it sends to each company contact, overwriting the shared
 * configuration's DadosEnvio on each pass. For every recipient a WhatsAppEnvioContexto is built,
 * an introduction text is sent, and then the attachments follow: XML then PDF for DFe, or one PDF
 * report. An attachment the repositories do not return is skipped quietly, while a send failure is
 * rethrown with the ids and stops the remaining sends.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.DocumentosVendas.Proxy;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.Helpers.EvolutionHelper.Models;
using FenteDex.Helpers.EvolutionHelper.Send;
using FenteDex.Library.EvolutionAPI.Enums;
using FenteDex.Library.EvolutionAPI.POCO;
using FenteDex.Library.Extensions;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.DocumentosVendas;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Financeiro;

namespace FenteDex.Helpers.EvolutionHelper.DFe
{
    public class EvolutionSendHelper : EvolutionBaseHelper
    {
        private bool _disposed = false;

        #region Métodos Auxiliares

        /// <summary>
        /// Uses one repository instance for both reads; the contact list is used only by the cash
        /// report path, where each entry becomes a recipient.
        /// </summary>
        private (EmpresaInfo empresaInfo, List<EntidadeEmailTelefone> dadosEmpresa) BuscarDadosEmpresa(string empresaId)
        {
            using (var repository = new EmpresaRepository())
            {
                var empresaInfo = repository.GetEmpresaInfo(empresaId, true, false);
                var dadosEmpresa = repository.GetEmailsTelefonesEmpresa(empresaId);
                return (empresaInfo, dadosEmpresa);
            }
        }

        /// <summary>
        /// The OrigemId stored here is the document id the repository returns for the caller's
        /// origemId; it is later exported and shown in messages alongside the caller's id, which
        /// stays in the context's OrigemId.
        /// </summary>
        private DadosEnvioWhatsApp BuscarDadosEnvioDFe(string origemId)
        {
            using (var repository = new DocumentosVendasRepository())
            {
                var (documentoId, email, telefone) = repository.GetDadosEncaminhamentoDFe(origemId);
                return new DadosEnvioWhatsApp
                {
                    OrigemId = documentoId,
                    Email = email,
                    Telefone = telefone
                };
            }
        }

        /// <summary>
        /// DadosEnvio must already be set on dados, since the phone is read from it. Origem is the
        /// enum's Description text, for example "DFe" or "Caixa".
        /// </summary>
        private WhatsAppEnvioContexto CriarContextoEnvio(DadosContextoEnvio dados)
        {
            return new WhatsAppEnvioContexto
            {
                ApiKey = dados.ApiKey,
                ApiUrl = dados.ApiUrl,
                EmpresaId = dados.EmpresaInfo.Id,
                EmpresaInfo = dados.EmpresaInfo,
                DadosEnvio = dados.DadosEnvio,
                Origem = dados.Tipo.GetEnumDescription(),
                OrigemId = dados.OrigemId,
                NumeroFormatado = FormatarNumeroTelefone(dados.DadosEnvio.Telefone)
            };
        }

        /// <summary>
        /// With extensao "xml", Origem "DFe", document id "D1" and origin id "V9", the message
        /// reads "DocumentoFiscalEletronico.xml| DFe: D1, Id: V9.".
        /// </summary>
        private SendRequest CriarSendRequestDocumento(WhatsAppEnvioContexto contexto, string fileBase64, string extensao, string mimeType)
        {
            return new SendRequest
            {
                EmpresaId = contexto.EmpresaId,
                File = fileBase64,
                HoldingId = contexto.EmpresaInfo.HoldingId,
                MediaType = "document",
                MimeType = mimeType,
                Message = $"DocumentoFiscalEletronico.{extensao}| {contexto.Origem}: {contexto.DadosEnvio.OrigemId}, Id: {contexto.OrigemId}.",
                Number = contexto.NumeroFormatado,
                TipoAnexo = TiposAnexoEnum.Documento,
                UsuarioId = EvolutionSendConstants.USUARIO_SISTEMA_ID
            };
        }

        /// <summary>
        /// Text-only request with no File or MediaType, sent through SendPlainText. The description
        /// is lowercased, so RelatorioCaixa yields "caixa" in the sentence.
        /// </summary>
        private SendRequest CriarSendRequestMensagem(WhatsAppEnvioContextoEnum tipo, WhatsAppEnvioContexto contexto)
        {
            return new SendRequest
            {
                EmpresaId = contexto.EmpresaInfo.Id.ToString(),
                HoldingId = contexto.EmpresaInfo.HoldingId,
                Message = $"Olá, segue em anexo(s) o(s) documento(s) de {tipo.GetEnumDescription().ToLower()} emitido(s) pela empresa '{contexto.EmpresaInfo.Nome} - {contexto.EmpresaInfo.Codigo}'.| Documento Id: {contexto.DadosEnvio.OrigemId}, Origem: {contexto.OrigemId} - {contexto.Origem}",
                Number = contexto.NumeroFormatado,
                UsuarioId = EvolutionSendConstants.USUARIO_SISTEMA_ID
            };
        }

        /// <summary>
        /// Same shape as the document request, but the MIME type is always PDF and the name before
        /// the pipe is fixed.
        /// </summary>
        private SendRequest CriarSendRequestRelatorioCaixa(WhatsAppEnvioContexto contexto, string fileBase64)
        {
            return new SendRequest
            {
                EmpresaId = contexto.EmpresaId,
                File = fileBase64,
                HoldingId = contexto.EmpresaInfo.HoldingId,
                MediaType = "document",
                MimeType = EvolutionSendConstants.MIME_TYPE_PDF,
                Message = $"RelatorioFechamentoCaixa.pdf| {contexto.Origem}: {contexto.DadosEnvio.OrigemId}, Id: {contexto.OrigemId}.",
                Number = contexto.NumeroFormatado,
                TipoAnexo = TiposAnexoEnum.Documento,
                UsuarioId = EvolutionSendConstants.USUARIO_SISTEMA_ID
            };
        }

        /// <summary>
        /// For DFe the XML is sent before the PDF. A missing file skips only that file, but an
        /// exception while sending the XML stops the PDF from being sent.
        /// </summary>
        private void EnviarAnexosPorTipo(WhatsAppEnvioContextoEnum tipo, WhatsAppEnvioContexto contexto)
        {
            switch (tipo)
            {
                case WhatsAppEnvioContextoEnum.RelatorioCaixa:
                    EnviarRelatorioCaixa(contexto);
                    break;

                case WhatsAppEnvioContextoEnum.DFe:
                    EnviarDocumentoFiscal(contexto, EvolutionSendConstants.TIPO_ARQUIVO_XML, EvolutionSendConstants.EXTENSAO_XML, EvolutionSendConstants.MIME_TYPE_XML);
                    EnviarDocumentoFiscal(contexto, EvolutionSendConstants.TIPO_ARQUIVO_PDF, EvolutionSendConstants.EXTENSAO_PDF, EvolutionSendConstants.MIME_TYPE_PDF);
                    break;

                default:
                    // GerarDadosWhatsApp already throws for any other tipo, so this branch is not
                    // reached from that path.
                    throw new NotImplementedException($"Tipo de contexto '{tipo}' não implementado para envio via WhatsApp.");
            }
        }

        /// <summary>
        /// tipoArquivo is one of the TIPO_ARQUIVO constants and selects the file format in the
        /// export.
        /// </summary>
        private void EnviarDocumentoFiscal(WhatsAppEnvioContexto contexto, int tipoArquivo, string extensao, string mimeType)
        {
            try
            {
                var fileBase64 = ObterDocumentoBase64(contexto.EmpresaId, contexto.DadosEnvio.OrigemId, tipoArquivo);
                // A null or empty export, including an empty byte array that encodes to "", sends
                // nothing and raises no error.
                if (string.IsNullOrEmpty(fileBase64)) return;

                var sendRequest = CriarSendRequestDocumento(contexto, fileBase64, extensao, mimeType);
                SendMedia(sendRequest, contexto.ApiKey, contexto.ApiUrl, false);
            }
            catch (Exception ex)
            {
                // Any failure, including one from SendMedia, is replaced by an exception naming
                // the extension in upper case and both ids.
                throw new Exception($"Erro ao enviar documento {extensao.ToUpper()} via WhatsApp. DFeId: {contexto.DadosEnvio.OrigemId}, Id: {contexto.OrigemId}, Origem: {contexto.Origem}. {ex.FullMessageException()}");
            }
        }

        private void EnviarMensagens(WhatsAppEnvioContextoEnum tipo, WhatsAppEnvioContexto contexto)
        {
            // A recipient without a phone or document id is skipped silently, before any request
            // is built.
            if (!contexto.DadosEnvio.IsValid()) return;

            // The introduction goes first; if it throws, no attachment is sent for this recipient.
            EnviarMensagemApresentacao(tipo, contexto);
            EnviarAnexosPorTipo(tipo, contexto);
        }

        private void EnviarMensagemApresentacao(WhatsAppEnvioContextoEnum tipo, WhatsAppEnvioContexto contexto)
        {
            try
            {
                var sendRequest = CriarSendRequestMensagem(tipo, contexto);
                SendPlainText(sendRequest, contexto.ApiKey, contexto.ApiUrl, false);
            }
            catch (Exception ex)
            {
                throw new Exception($"Erro ao enviar mensagem de apresentação via WhatsApp. VendaId: {contexto.OrigemId}. {ex.FullMessageException()}");
            }
        }

        private void EnviarRelatorioCaixa(WhatsAppEnvioContexto contexto)
        {
            try
            {
                // The repository's string is used unchanged as the File content.
                var fileBase64 = ObterRelatorioCaixaBase64(contexto.EmpresaId, contexto.OrigemId);
                if (string.IsNullOrEmpty(fileBase64)) return;

                var sendRequest = CriarSendRequestRelatorioCaixa(contexto, fileBase64);
                SendMedia(sendRequest, contexto.ApiKey, contexto.ApiUrl, false);
            }
            catch (Exception ex)
            {
                throw new Exception($"Erro ao enviar relatório de caixa PDF via WhatsApp. Id: {contexto.OrigemId}, Origem: {contexto.Origem}. {ex.FullMessageException()}");
            }
        }

        /// <summary>
        /// Keeps the national number only: EvolutionAPI puts the "+55" in front when it sends.
        /// A null telefone stays null, and DadosEnvio.IsValid then skips the record.
        /// </summary>
        private string FormatarNumeroTelefone(string telefone)
        {
            return telefone.RemoveSpecialChars()?.Trim();
        }

        /// <summary>
        /// The export is filtered to one document id, only confirmed and not cancelled documents,
        /// with Tipo "S" and the requested file type.
        /// </summary>
        private string ObterDocumentoBase64(string empresaId, string documentoId, int tipoArquivo)
        {
            using (var repository = new DocumentosFiscaisRepository())
            {
                var bytes = repository.ExportDocumentos(new ExportDocumentos
                {
                    DocsIds = documentoId,
                    EmpresaId = empresaId,
                    Modelo = "%",
                    Confirmados = true,
                    Cancelados = false,
                    Tipo = "S",
                    TipoArquivo = tipoArquivo
                }, false);

                // Null bytes map to null so the caller skips the file; any other array is Base64
                // encoded.
                return bytes != null ? Convert.ToBase64String(bytes) : null;
            }
        }

        private string ObterRelatorioCaixaBase64(string empresaId, string origemId)
        {
            using (var repository = new CaixasVendasRepository())
            {
                return repository.PrintDocumentRelatorioVNP(empresaId, origemId);
            }
        }

        /// <summary>
        /// An empty contact list sends nothing. Each contact gets the caller's origemId as
        /// OrigemId, so every recipient receives the same report.
        /// </summary>
        private void ProcessarEnvioCaixa(DadosContextoEnvio configuracao, List<EntidadeEmailTelefone> dadosEmpresa)
        {
            foreach (var emailTelefone in dadosEmpresa)
            {
                // The same configuration object is reused, so only the latest contact's data
                // remains on it after the loop.
                configuracao.DadosEnvio = new DadosEnvioWhatsApp
                {
                    OrigemId = configuracao.OrigemId,
                    Email = emailTelefone.Email,
                    Telefone = emailTelefone.Telefone
                };

                var contexto = CriarContextoEnvio(configuracao);
                EnviarMensagens(configuracao.Tipo, contexto);
            }
        }

        /// <summary>
        /// Exactly one recipient, taken from the document's own email and phone.
        /// </summary>
        private void ProcessarEnvioDFe(DadosContextoEnvio configuracao)
        {
            configuracao.DadosEnvio = BuscarDadosEnvioDFe(configuracao.OrigemId);
            var contexto = CriarContextoEnvio(configuracao);
            EnviarMensagens(configuracao.Tipo, contexto);
        }

        private bool ValidarConfiguracaoApi(string apiKey, string apiUrl)
        {
            // Both values must be non-empty; whitespace-only values pass this check.
            return !string.IsNullOrEmpty(apiKey) && !string.IsNullOrEmpty(apiUrl);
        }

        #endregion Métodos Auxiliares

        #region Método Principal

        /// <summary>
        /// Entry point. It returns without sending anything when the API key or URL is empty. Any
        /// Tipo other than DFe or RelatorioCaixa throws NotImplementedException, and that includes Venda.
        /// </summary>
        public void GerarDadosWhatsApp(WhatsAppEnvioContextoEnum tipo, string empresaId, string origemId, string apiKey, string apiUrl)
        {
            // Missing API settings end the call without sending or throwing.
            if (!ValidarConfiguracaoApi(apiKey, apiUrl)) return;

            var (empresaInfo, dadosEmpresa) = BuscarDadosEmpresa(empresaId);
            var configuracao = new DadosContextoEnvio
            {
                Tipo = tipo,
                ApiKey = apiKey,
                ApiUrl = apiUrl,
                EmpresaId = empresaInfo.Id,
                OrigemId = origemId,
                EmpresaInfo = empresaInfo
            };

            // The company data is loaded before this switch, so an unsupported tipo still hits the
            // repository before throwing.
            switch (tipo)
            {
                case WhatsAppEnvioContextoEnum.DFe:
                    ProcessarEnvioDFe(configuracao);
                    break;

                case WhatsAppEnvioContextoEnum.RelatorioCaixa:
                    ProcessarEnvioCaixa(configuracao, dadosEmpresa);
                    break;

                default:
                    throw new NotImplementedException($"Tipo de contexto '{tipo}' não implementado para envio via WhatsApp.");
            }
        }

        #endregion Método Principal

        #region Dispose Pattern

        /// <summary>
        /// Marks the instance once and always calls the base, so repeated calls still reach
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
            base.Dispose(disposing);
        }

        #endregion Dispose Pattern
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.CentralMensagens.Enums;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.EFModel;
using FenteDex.Helpers.Mail.Helpers;
using FenteDex.Library.Extensions;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Templates.Proxies.DFE;

namespace FenteDex.Repository.CentralMensagens
{
    /// <summary>
    /// Central de mensagens (sis13_centralmensagens) e o envio dos e-mails das empresas.
    /// </summary>
    public class CentralMensagemRepository : RepositoryBase<CentralMensagem>
    {
        /// <summary>
        /// Another repository can pass its own ModelDb so both work on one context. With no
        /// argument, null goes to the base constructor.
        /// </summary>
        public CentralMensagemRepository(ModelDb modelcontext = null) : base(modelcontext) { }

        /// <summary>
        /// Histórico da central: as mensagens criadas há mais dias que o configurado no sistema
        /// (sis00_quantidadediasmensagem) saem da central (data de exclusão). Sem configuração, todas ficam.
        /// </summary>
        public int VerificaHistoricoMensagens()
        {
            // A null SystemInfo, or a null, zero or negative day count, leaves every message in
            // place and reports 0 rows.
            var dias = SystemInfo?.QuantidadeDiasMensagem;
            if (!dias.HasValue || dias.Value <= 0)
                return 0;

            // Only messages not yet excluded are updated, so a message keeps its first exclusion
            // time on later runs.
            var sql = "UPDATE sis13_centralmensagens SET sis13_datahoraexclusao = GETDATE() " +
                      "WHERE sis13_datahoraexclusao IS NULL AND sis13_datahoracriacao < @limite";

            // The cutoff is midnight of today minus dias, so the hour of the run does not matter.
            // With dias 30, messages created before midnight 30 days back are excluded. The
            // exclusion is stamped with the database clock, while the cutoff uses the application
            // clock.
            return ExecuteSqlCommand(sql, System.Data.CommandType.Text, new { limite = DateTime.Now.Date.AddDays(-dias.Value) });
        }

        /// <summary>
        /// Envia o e-mail pela conta da empresa: o que o e-mail não traz (remetente, servidor, porta,
        /// senha, gravada cifrada, credenciais OAuth) vem dos parâmetros da empresa.
        /// </summary>
        public string SendMail(EnviarEmail email)
        {
            // A missing empresa stops the send before any field is filled in.
            var empresa = GetEmpresaInfo(email.EmpresaId, false, false)
                ?? throw new Exception($"Empresa não encontrada para o envio de e-mail ({email.EmpresaId})!");

            // A value already on the email always wins. Only null fields fall back to the empresa,
            // and for the port a value of zero or less does.
            email.Remetente = email.Remetente ?? empresa.EmailEndereco;
            email.Smtp = email.Smtp ?? empresa.EmailSmtp;
            email.SmtpPorta = email.SmtpPorta > 0 ? email.SmtpPorta : empresa.EmailSmtpPorta ?? 0;
            // The stored password is decrypted only when it is non-empty. Otherwise Senha stays
            // null.
            email.Senha = email.Senha ?? (string.IsNullOrEmpty(empresa.EmailSenha) ? null : empresa.EmailSenha.Decrypt());
            email.ClientId = email.ClientId ?? empresa.EmailClientId;
            email.ClientSecret = email.ClientSecret ?? empresa.EmailClientSecret;
            email.EmailJsonKey = email.EmailJsonKey ?? empresa.EmailJsonKey;
            email.EmailJsonKeyNome = email.EmailJsonKeyNome ?? empresa.EmailJsonKeyNome;
            // The enum's default value counts as unset, so it cannot be chosen explicitly to
            // override the empresa's server type.
            if (email.TipoServidorEmail == default)
                email.TipoServidorEmail = (TipoServidorEmail)empresa.TipoServidorEmail;

            return new MailKitService().SendMail(email);
        }

        /// <summary>
        /// Monta o e-mail dos documentos fiscais (ids de dfe01 separados por vírgula) para o
        /// destinatário, com o XML autorizado de cada um em anexo. tipoMovimento "S" = emitidos.
        /// </summary>
        public EnviarEmail GerarEnvioDeEmailDfe(EmpresaInfo empresa, string dfeIds, string destinatario, string tipoMovimento)
        {
            // Every entry must parse as a long. An empty entry, such as the one after a trailing
            // comma in "1,2,", throws FormatException before any query runs.
            var ids = dfeIds.Split(',').Select(x => long.Parse(x.Trim())).ToList();

            var sql = "SELECT FORMAT(di.dfe01_datahoraemissao, 'dd/MM/yyyy HH:mm') DataHoraEmissao, CONCAT(di.dfe01_numero, '-', di.dfe01_serie) NumeroDFe, " +
                      "en.ent10_codigo DestinararioCpfCnpj, en.ent10_nome DestinatarioNome, FORMAT(dt.dfe05_totaldocumento, 'N2', 'pt-BR') Valor " +
                      "FROM dfe01_informacoes di " +
                      "LEFT JOIN ent10_nominais en ON en.ent10_id = di.ent10_id " +
                      "LEFT JOIN dfe05_totais dt ON dt.dfe01_id = di.dfe01_id " +
                      "WHERE di.dfe01_id IN @ids";
            // Dapper expands the ids collection into the IN list.
            var documentos = Query<DFeEmailDocumentos>(sql, new { ids }).ToList();

            var anexos = new List<EmailAnexo>();
            using (var protocolos = new DFeProtocolosRepository(ModelContext))
            {
                // Attachments follow the input id order, not the order of the query rows. A
                // document with no stored protocol XML is sent without an attachment instead of
                // failing the whole email.
                foreach (var id in ids)
                {
                    var xml = protocolos.GetXmlProtocolo(id.ToString());
                    if (!string.IsNullOrEmpty(xml))
                        anexos.Add(new EmailAnexo { Filename = $"{id}.xml", Base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml.DecompressFromBase64())) });
                }
            }

            var mensagem = EmailHtmlHelper.TemplateEmailDFe(new DFeEmail
            {
                AssinaturaEmail = empresa.AssinaturaEmail,
                Destinatario = destinatario,
                Documentos = documentos,
                EmpresaCnpj = empresa.Codigo.ToCNPJ(),
                EmpresaIE = empresa.Endereco?.InscricaoEstadual,
                EmpresaNome = empresa.Nome,
                SoftwareHouse = empresa.SoftwareHouse,
                TipoMovimento = tipoMovimento
            });

            // Only the JSON key and server type come from the empresa here. SendMail fills the
            // sender, server, port and credentials later when they are null.
            return new EnviarEmail
            {
                Anexos = anexos,
                Assunto = $"{empresa.Nome} - Documento Fiscal Eletrônico",
                Destinatario = destinatario,
                EmailJsonKey = empresa.EmailJsonKey,
                Html = true,
                Mensagem = mensagem,
                TipoEnvio = TipoEnvioEmail.DFe.Value,
                TipoServidorEmail = (TipoServidorEmail)empresa.TipoServidorEmail
            };
        }
    }
}

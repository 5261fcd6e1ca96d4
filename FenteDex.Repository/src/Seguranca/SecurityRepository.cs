using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Seguranca.Combos;
using FenteDex.BaseModels.Seguranca.Lists;
using FenteDex.BaseModels.Sistema.Lists;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Library.Otp;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.Seguranca
{
    /// <summary>
    /// Sessões (seg03_sessoes), senha e 2FA dos usuários, e os dados de perfis e recursos das telas de
    /// segurança.
    /// </summary>
    public class SecurityRepository : RepositoryCommom
    {
        public SecurityRepository() : base(null) { }

        public SecurityRepository(ModelDb modelcontext) : base(modelcontext) { }

        #region [ SESSÕES ]

        /// <summary>
        /// Grava a sessão do login.
        /// </summary>
        public bool SaveSessao(Sessao sessao)
        {
            var sql = "INSERT INTO seg03_sessoes (seg03_id, seg02_id, seg03_datacriacao, seg03_dataexpiracao, seg03_heartbeattrycount, seg03_historico, " +
                      "seg03_mqid, seg03_iporigem, seg03_online, seg03_resultado, seg03_token) " +
                      "VALUES (@Id, @UsuarioId, @DataCriacao, @DataExpiracao, @HeartbeatTryCount, @Historico, @MQId, @IpOrigem, @Online, @Resultado, @Token)";

            return ExecuteSqlCommand(sql, CommandType.Text, new
            {
                sessao.Id,
                sessao.UsuarioId,
                sessao.DataCriacao,
                sessao.DataExpiracao,
                sessao.HeartbeatTryCount,
                sessao.Historico,
                sessao.MQId,
                sessao.IpOrigem,
                sessao.Online,
                sessao.Resultado,
                sessao.Token
            }) > 0;
        }

        /// <summary>
        /// Encerra a sessão aberta; tipo diz quem encerrou ("usr" o usuário, "sys" o sistema).
        /// </summary>
        public bool Logoff(string sessaoId, string tipo)
        {
            var sql = "UPDATE seg03_sessoes SET seg03_online = 0, seg03_datalogoff = GETDATE(), seg03_tipologoff = @tipo " +
                      "WHERE seg03_id = @sessaoId AND seg03_online = 1";

            return ExecuteSqlCommand(sql, CommandType.Text, new { sessaoId, tipo }) > 0;
        }

        /// <summary>
        /// Sessões abertas.
        /// </summary>
        public List<Sessao> GetSessoesAtivas()
        {
            return Query<Sessao>(Sessao.GetSqlQuery() + "WHERE sa.seg03_online = 1").ToList();
        }

        /// <summary>
        /// Grava a contagem de verificações sem resposta da sessão.
        /// </summary>
        public bool UpdateSessao(Sessao sessao)
        {
            return ExecuteSqlCommand("UPDATE seg03_sessoes SET seg03_heartbeattrycount = @HeartbeatTryCount WHERE seg03_id = @Id", CommandType.Text,
                new { sessao.HeartbeatTryCount, sessao.Id }) > 0;
        }

        /// <summary>
        /// Encerra as sessões abertas cujo token já expirou.
        /// </summary>
        public int DoSessionCleanUp()
        {
            return ExecuteSqlCommand("UPDATE seg03_sessoes SET seg03_online = 0, seg03_datalogoff = GETDATE(), seg03_tipologoff = 'sys' " +
                                     "WHERE seg03_online = 1 AND seg03_dataexpiracao < GETDATE()", CommandType.Text);
        }

        #endregion

        #region [ SENHA E 2FA ]

        private Usuario GetUsuario(Guid usuarioId)
        {
            return ModelContext.Usuarios.FirstOrDefault(x => x.Id == usuarioId)
                ?? throw new Exception("Usuário não encontrado!");
        }

        /// <summary>
        /// Troca a senha do usuário depois de conferir a atual; a nova vai cifrada e com o hash, e o
        /// usuário deixa de ser obrigado a trocá-la.
        /// </summary>
        public bool ChangeUserPwd(Guid usuarioId, string currentPwd, string newPwd)
        {
            var usuario = GetUsuario(usuarioId);

            if (!currentPwd.VerifyPassword(usuario.SenhaHash))
                throw new UnauthorizedAccessException("A senha atual não confere!");

            usuario.Senha = newPwd.Encrypt();
            usuario.SenhaHash = newPwd.CreatePasswordHash();
            usuario.ForcaAlterarSenha = false;
            ModelContext.SaveChanges();

            return true;
        }

        /// <summary>
        /// Confere a senha do usuário. O ROOT usa o passaporte de suporte do dia do cliente.
        /// </summary>
        public bool ValidateLegacyPasswordUser(Guid usuarioId, string password, string dataHoraCliente)
        {
            var usuario = GetUsuario(usuarioId);

            if (usuario.Login.ToUpper().Equals("ROOT"))
                return Security.CompareSupportPassport(password, dataHoraCliente);

            return password.VerifyPassword(usuario.SenhaHash);
        }

        /// <summary>
        /// Configuração do 2FA do usuário, depois de conferir login e senha.
        /// </summary>
        public OtpAuthModel CheckOtpConfig(string login, string pwd)
        {
            var nome = login.ToLower();
            var usuario = ModelContext.Usuarios.FirstOrDefault(x => x.Login.ToLower() == nome);

            if (usuario == null || !pwd.VerifyPassword(usuario.SenhaHash))
                throw new UnauthorizedAccessException("Usuário e/ou senha inválidos!");

            return GetOtpConfig(usuario);
        }

        public OtpAuthModel CheckOtpConfigById(Guid usuarioId)
        {
            return GetOtpConfig(GetUsuario(usuarioId));
        }

        /// <summary>
        /// Sem 2FA ligado, Status falso. Com 2FA, o QR e o código de configuração gravados no usuário;
        /// na primeira vez são gerados e gravados.
        /// </summary>
        private OtpAuthModel GetOtpConfig(Usuario usuario)
        {
            if (!usuario.TwoFactor)
                return new OtpAuthModel { Login = usuario.Login, Status = false };

            if (string.IsNullOrEmpty(usuario.QrCodeSetup) || string.IsNullOrEmpty(usuario.SetupCode))
            {
                var chaves = OtpAuth.GenerateKeysTwoFactor(usuario.Login);
                usuario.QrCodeSetup = chaves.QrCode;
                usuario.SetupCode = chaves.SetupCode;
                ModelContext.SaveChanges();
            }

            return new OtpAuthModel { Login = usuario.Login, QrCode = usuario.QrCodeSetup, SetupCode = usuario.SetupCode, Status = true };
        }

        #endregion

        #region [ PERFIS, USUÁRIOS E RECURSOS ]

        /// <summary>
        /// Perfil do usuário na empresa, ou null.
        /// </summary>
        public PerfilCombo GetPerfilUsuarioXEmpresa(Guid empresaId, Guid usuarioId)
        {
            var sql = "SELECT CAST(sp.seg01_id AS VARCHAR(40)) Id, sp.seg01_nome Nome FROM rel11_seg01xseg02xent01 r " +
                      "INNER JOIN seg01_perfis sp ON sp.seg01_id = r.seg01_id " +
                      "WHERE r.ent01_empresaid = @empresaId AND r.seg02_id = @usuarioId";

            return QueryFirstOrDefault<PerfilCombo>(sql, new { empresaId, usuarioId });
        }

        /// <summary>
        /// Usuários ativos, sem o de origem; os usuários do sistema só quando pedidos.
        /// </summary>
        public List<SimpleCombo<string>> GetComboUsuariosAtivos(string usuarioOrigemId, bool usuariosSistema)
        {
            var sql = "SELECT CAST(su.seg02_id AS VARCHAR(40)) Id, su.seg02_login Nome FROM seg02_usuarios su " +
                      "WHERE su.seg02_desativado = 0 AND (@usuariosSistema = 1 OR su.seg02_sistema = 0) " +
                      "AND (@usuarioOrigemId IS NULL OR su.seg02_id <> @usuarioOrigemId) ORDER BY su.seg02_login";

            Guid? origem = Guid.TryParse(usuarioOrigemId, out var id) ? id : (Guid?)null;
            return Query<SimpleCombo<string>>(sql, new { usuariosSistema, usuarioOrigemId = origem }).ToList();
        }

        /// <summary>
        /// Primeira empresa a que o usuário está ligado, ou Guid vazio.
        /// </summary>
        public Guid GetFirstEmpresaUsuario(Guid usuarioId)
        {
            var sql = "SELECT TOP (1) r.ent01_empresaid FROM rel11_seg01xseg02xent01 r " +
                      "INNER JOIN ent01_entidades ee ON ee.ent01_id = r.ent01_empresaid " +
                      "WHERE r.seg02_id = @usuarioId ORDER BY ee.ent01_nome";

            return QueryFirstOrDefault<Guid?>(sql, new { usuarioId }) ?? Guid.Empty;
        }

        public ODataSource<PerfilList> ODataPerfisList(ODataQueryOptions<PerfilList> options)
        {
            var sql = "SELECT sp.seg01_id Id, sp.seg01_admin Admin, CAST(IIF(sp.seg01_desativado = 1, 0, 1) AS BIT) Ativo, sp.seg01_nome Nome FROM seg01_perfis sp";
            return ToODataSource(sql, options);
        }

        public ODataSource<UsuarioList> ODataUsuariosList(ODataQueryOptions<UsuarioList> options)
        {
            var sql = "SELECT su.seg02_id Id, CAST(IIF(su.seg02_desativado = 1, 0, 1) AS BIT) Ativo, su.seg02_login Login, su.seg02_sistema Sistema FROM seg02_usuarios su";
            return ToODataSource(sql, options);
        }

        /// <summary>
        /// Árvore de recursos do perfil (tipo "P", id do perfil) ou do usuário (tipo "U", id do usuário,
        /// com o perfil dele na empresa).
        /// </summary>
        public List<RecursoList> ODataRecursosList(ODataQueryOptions<RecursoList> options, Guid empresaId, string tipo, Guid id, bool holding, string localeId)
        {
            var perfilId = tipo == "U" ? Guid.Parse(GetPerfilUsuarioXEmpresa(empresaId, id)?.Id ?? Guid.Empty.ToString()) : id;

            using (var recursos = new RecursosRepository())
            {
                return recursos.GetRecursosList(empresaId, tipo, id, localeId, perfilId, holding);
            }
        }

        #endregion
    }
}

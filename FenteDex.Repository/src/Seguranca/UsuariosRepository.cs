using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Dapper;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Seguranca.Lists;
using FenteDex.BaseModels.Seguranca.Proxy;
using FenteDex.EFModel;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Seguranca
{
    /// <summary>
    /// Usuários do sistema (seg02_usuarios), seus perfis por empresa (rel11_seg01xseg02xent01) e seus
    /// recursos por empresa (rel12_seg02xent01xrecursos, listas de ids comprimidas em Base64).
    /// </summary>
    public class UsuariosRepository : RepositoryBase<Usuario>
    {
        public UsuariosRepository() : base(null) { }

        public UsuariosRepository(ModelDb modelcontext) : base(modelcontext) { }

        /// <summary>
        /// Usuário pelo login (sem diferenciar maiúsculas), ou null.
        /// </summary>
        public Usuario GetByName(string login)
        {
            if (string.IsNullOrEmpty(login))
                return null;

            var nome = login.ToLower();
            return ModelContext.Usuarios.AsNoTracking().FirstOrDefault(x => x.Login.ToLower() == nome);
        }

        /// <summary>
        /// Inclui ou altera o usuário na configuração do sistema, ligando os perfis sem empresa à empresa
        /// informada. Uma senha informada é gravada cifrada e com o hash.
        /// </summary>
        public object AddOrUpdateConfiguracaoSistema(Usuario usuario, Guid empresaId)
        {
            if (usuario == null)
                throw new Exception("Usuário não informado!");

            if (usuario.Id == Guid.Empty)
                usuario.Id = Guid.NewGuid();

            if (!string.IsNullOrEmpty(usuario.Senha))
            {
                usuario.SenhaHash = usuario.Senha.CreatePasswordHash();
                usuario.Senha = usuario.Senha.Encrypt();
            }
            else
            {
                var atual = ModelContext.Usuarios.AsNoTracking().FirstOrDefault(x => x.Id == usuario.Id);
                usuario.Senha = atual?.Senha;
                usuario.SenhaHash = atual?.SenhaHash;
            }

            foreach (var perfil in usuario.Perfis ?? Enumerable.Empty<BaseModels.Relacionamentos.REL11_SEG01XSEG02XENT01>())
            {
                perfil.UsuarioId = usuario.Id;
                if (perfil.EmpresaId == Guid.Empty)
                    perfil.EmpresaId = empresaId;
            }

            return AddOrUpdate(usuario);
        }

        /// <summary>
        /// Usuários ativos para o chat do usuário logado: a última mensagem trocada entre os dois, se há
        /// mensagem dele ainda não lida e se tem sessão aberta.
        /// </summary>
        public List<UsuarioChat> GetUsuariosChat(string usuarioId)
        {
            var sql = "SELECT CAST(su.seg02_id AS VARCHAR(40)) Id, su.seg02_login Usuario, su.seg02_sistema Sistema, " +
                      "CAST(IIF(EXISTS(SELECT 1 FROM seg03_sessoes ss WHERE ss.seg02_id = su.seg02_id AND ss.seg03_online = 1), 1, 0) AS BIT) Online, " +
                      "FORMAT(msg.sis13_datahoraultimamensagem, 'dd/MM/yyyy HH:mm') DataUltimaConversa, " +
                      "LEFT(msg.sis13_mensagem, 100) Resumo, " +
                      "CAST(IIF(msg.seg02_usuarioorigemid = su.seg02_id AND (msg.sis13_datahoraultimaleitura IS NULL OR msg.sis13_datahoraultimaleitura < msg.sis13_datahoraultimamensagem), 1, 0) AS BIT) NovaMensagem " +
                      "FROM seg02_usuarios su " +
                      "OUTER APPLY (SELECT TOP (1) sc.sis13_datahoraultimamensagem, sc.sis13_datahoraultimaleitura, sc.sis13_mensagem, sc.seg02_usuarioorigemid " +
                      "FROM sis13_centralmensagens sc WHERE sc.sis13_datahoraexclusao IS NULL AND " +
                      "((sc.seg02_usuarioorigemid = su.seg02_id AND sc.seg02_usuariodestinoid = @usuarioId) OR (sc.seg02_usuarioorigemid = @usuarioId AND sc.seg02_usuariodestinoid = su.seg02_id)) " +
                      "ORDER BY sc.sis13_datahoraultimamensagem DESC) msg " +
                      "WHERE su.seg02_desativado = 0 AND su.seg02_id <> @usuarioId " +
                      "ORDER BY msg.sis13_datahoraultimamensagem DESC, su.seg02_login";

            return Query<UsuarioChat>(sql, new { usuarioId = Guid.TryParse(usuarioId, out var id) ? id : Guid.Empty }).ToList();
        }

        /// <summary>
        /// Usuários com a autenticação em dois fatores ligada.
        /// </summary>
        public List<UsuarioList> GetUsuariosTwoFactor()
        {
            var sql = "SELECT su.seg02_id Id, CAST(IIF(su.seg02_desativado = 1, 0, 1) AS BIT) Ativo, su.seg02_login Login, su.seg02_sistema Sistema " +
                      "FROM seg02_usuarios su WHERE su.seg02_twofactor = 1 ORDER BY su.seg02_login";

            return Query<UsuarioList>(sql).ToList();
        }

        /// <summary>
        /// Troca o perfil do usuário na empresa e a sua lista de recursos (ativos, favoritos e negados):
        /// as linhas antigas saem e as novas entram numa só transação.
        /// </summary>
        public bool SaveRecursosAtivos(RecursosAtivos recursosAtivos)
        {
            using (var dbTrans = ModelContext.Database.BeginTransaction())
            {
                if (!ModelContext.Usuarios.Any(x => x.Id == recursosAtivos.Id))
                    throw new Exception($@"O usuário informado não existe! Id ({recursosAtivos.Id})");

                var param = new
                {
                    usuarioId = recursosAtivos.Id,
                    empresaId = recursosAtivos.EmpresaId,
                    perfilId = recursosAtivos.PerfilId,
                    recursos = string.Join(",", recursosAtivos.Recursos).CompressToBase64(),
                    favoritos = string.Join(",", recursosAtivos.RecursosFavoritos).CompressToBase64(),
                    negados = string.Join(",", recursosAtivos.RecursosNegados).CompressToBase64()
                };

                if (recursosAtivos.PerfilId != Guid.Empty)
                {
                    ExecuteSqlCommand("DELETE FROM rel11_seg01xseg02xent01 WHERE seg02_id = @usuarioId AND ent01_empresaid = @empresaId", CommandType.Text, param);
                    ExecuteSqlCommand("INSERT INTO rel11_seg01xseg02xent01 (seg01_id, seg02_id, ent01_empresaid) VALUES (@perfilId, @usuarioId, @empresaId)", CommandType.Text, param);
                }

                ExecuteSqlCommand("DELETE FROM rel12_seg02xent01xrecursos WHERE seg02_id = @usuarioId AND ent01_empresaid = @empresaId", CommandType.Text, param);
                ExecuteSqlCommand("INSERT INTO rel12_seg02xent01xrecursos (ent01_empresaid, seg02_id, rel12_recursos, rel12_recursosfavoritos, rel12_recursosnegados) " +
                                  "VALUES (@empresaId, @usuarioId, @recursos, @favoritos, @negados)", CommandType.Text, param);

                dbTrans.Commit();
            }

            return true;
        }

        /// <summary>
        /// Grava os recursos favoritos (ids separados por vírgula) do usuário na empresa.
        /// </summary>
        public void SaveRecursosFavoritos(string empresaId, string recursos, string usuarioId)
        {
            var param = new { empresaId = Guid.Parse(empresaId), usuarioId = Guid.Parse(usuarioId), favoritos = (recursos ?? string.Empty).CompressToBase64() };

            var alterados = ExecuteSqlCommand("UPDATE rel12_seg02xent01xrecursos SET rel12_recursosfavoritos = @favoritos WHERE ent01_empresaid = @empresaId AND seg02_id = @usuarioId", CommandType.Text, param);
            if (alterados == 0)
                ExecuteSqlCommand("INSERT INTO rel12_seg02xent01xrecursos (ent01_empresaid, seg02_id, rel12_recursosfavoritos) VALUES (@empresaId, @usuarioId, @favoritos)", CommandType.Text, param);
        }

        /// <summary>
        /// Grava o tempo de atualização do dashboard do usuário.
        /// </summary>
        public bool SetConfiguracoesDashboard(Usuario usuario)
        {
            return ExecuteSqlCommand("UPDATE seg02_usuarios SET seg02_dashboardtempoatualizacao = @tempo WHERE seg02_id = @id", CommandType.Text,
                new { tempo = usuario.DashboardTempoAtualizacao, id = usuario.Id }) > 0;
        }
    }
}

/*
 * Manages per-record edit locks in aud02_controleusoregistro, keyed by controller name, record id
 * and session. A lock is written through AddOrUpdate and removed either singly or all at once for
 * a session. Lookups go by controller and record id, whichever session holds the lock.
 */
using Dapper;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Auditoria;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Auditoria
{
    public class AuditoriaRegistrosRepository : RepositoryCommom
    {
        public bool BloqueiaRegistro(ControleUsoRegistro registro)
        {
            AddOrUpdate(registro);

            // Returns true whenever AddOrUpdate returns, so the result carries no success check of
            // its own.
            return true;
        }

        public bool LiberaRegistro(string controller, string registroId, string sessaoid)
        {
            // All three keys must match, so a session cannot release a lock another session holds
            // on the same record.
            var query = "DELETE FROM aud02_controleusoregistro WHERE aud02_controller = @controller AND aud02_registroid = @registroId AND seg03_id = @sessaoid";
            var param = new DynamicParameters();

            param.Add("controller", controller);
            param.Add("registroId", registroId);
            param.Add("sessaoid", sessaoid);

            // True only when at least one row was deleted; releasing a record that was not locked
            // yields false.
            return ExecuteSqlCommand(query, CommandType.Text, param) > 0;
        }

        public bool LiberaRegistros(string sessaoid)
        {
            var query = "DELETE FROM aud02_controleusoregistro WHERE seg03_id = @sessaoid ";
            var param = new DynamicParameters();

            param.Add("sessaoid", sessaoid);

            return ExecuteSqlCommand(query, CommandType.Text, param) > 0;
        }

        public ControleUsoRegistro VerificaRegistroBloqueado(string controller, string registroId)
        {
            if (string.IsNullOrEmpty(controller) || string.IsNullOrEmpty(registroId))
            {
                throw new Exception("Controller e/ou RegistroId não informados. Parâmetros obrigatórios!");
            }

            // Matches on controller and record only, so a lock held by any session is returned,
            // with SessaoId telling whose it is.
            var reg = ModelContext.AuditoriaControleAlteracoes.FirstOrDefault(x => x.Controller == controller && x.RegistroId == registroId);

            if (reg != null)
            {
                return new ControleUsoRegistro
                {
                    Id = reg.Id,
                    Controller = reg.Controller,
                    DataHora = reg.DataHora,
                    Observacao = reg.Observacao,
                    RegistroId = reg.RegistroId,
                    SessaoId = reg.SessaoId,
                    UsuarioId = reg.UsuarioId,
                    UsuarioNome = reg.Usuario.Login
                };
            }

            return null;
        }
    }
}

using FenteDex.BaseModels;
using FenteDex.BaseModels.CommomModels;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.Repository;
using FenteDex.Repository.Sistema;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;

namespace FenteDex.Controllers.Sistema
{

    [Authorize]
    public abstract class CommomController<TRepository> : ControllerCommom<TRepository>
        where TRepository : RepositoryCommom, new()
    {
        public new TRepository Repository
        {
            get { return (TRepository)base.Repository; }
        }

        /// <summary>
        /// GetAllSync
        /// P/ os mantenedores:
        /// Retorna todas as entidades da tabela
        /// </summary>
        /// <param name="ignoraGrupo"></param>
        /// <returns></returns>
        public async Task<JsonResult<List<dynamic>>> GetAllSync(bool ignoraGrupo)
        {
            using (var repo = this.Repository)
                return Json(await repo.GetAll(GetEmpresaId, ignoraGrupo));
        }

        /// <summary>
        /// GetAllPageSync
        /// P/ os mantenedores:
        /// Executa uma nova pesquisa (total) 
        /// Retorna a pagina com os dados da pesquisa => (informada na query string, as aplicação chama com ForceLoad)
        /// E o total de registros encontrados
        /// </summary>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        public async Task<JsonResult<PageFilter>> GetAllPageSync([System.Web.Http.FromBody]PageFilter filter)
        {
            filter.EmpresaId = GetEmpresaId;
            using (var repo = this.Repository)
                return Json(await repo.GetAllPage(filter));
        }

        /// <summary>
        /// Retorna todas as entidades da tabela
        /// </summary>
        /// <returns></returns>
        public async Task<JsonResult<List<dynamic>>> GetAllSync()
        {
            using (var repo = this.Repository)
                return Json(await repo.GetAll());
        }

        /// <summary>
        /// Retorna todas as entidades da tabela
        /// </summary>
        /// <returns></returns>
        public async Task<JsonResult<List<dynamic>>> GetAllSync(string id)
        {
            using (var repo = this.Repository)
                return Json(await repo.GetAll(id));
        }

        /// <summary>
        /// P/ os mantenedores:
        /// Retorna a instancia de uma entidade, selecionadas pela chave primária
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Route("getsync/{id:guid}")]
        public async Task<JsonResult<dynamic>> GetSync(Guid id)
        {
            using (var repo = this.Repository)
                return Json(await repo.Get(id, GetEmpresaId));
        }

        /// <summary>
        /// Retorna a instancia de uma entidade, selecionadas pela chave primária
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Route("getsync/{id}")]
        public async Task<JsonResult<dynamic>> GetSync(string id)
        {
            using (var repo = this.Repository)
                return Json(await repo.Get(id));
        }

        /// <summary>
        /// P/ os mantenedores:
        /// Retorna a instancia de uma entidade, selecionadas pela chave primária
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Route("getsync/{id:int}")]
        public async Task<JsonResult<dynamic>> GetSync(int id)
        {
            using (var repo = this.Repository)
                return Json(await repo.Get(id));
        }

        public async Task<JsonResult<dynamic>> GetSync([FromBody]string[] keys)
        {
            using (var repo = this.Repository)
                return Json(await repo.Get(keys));
        }

        /// <summary>
        /// P/ os mantenedores:
        /// Retorna a instancia de uma entidade, selecionadas pela chave primária
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<JsonResult<List<dynamic>>> GetByListSync(List<dynamic> keys)
        {
            using (var repo = this.Repository)
                return Json(await repo.GetByList(keys));
        }

        /// <summary>
        /// P/ os mantenedores:
        /// Atualiza ou Inclui uma entidade no repositório
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> PostSync(dynamic entity)
        {
            try
            {
                if (entity == null)
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Argumento inválido, para atualizar ou criar");

                if (!(entity is Newtonsoft.Json.Linq.JObject))
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Argumento inválido, parâmetro na posição 1 (entity)");

                try
                {
                    using (var repo = this.Repository)
                        await repo.Update(entity, user: GetUser);
                }
                catch(DuplicatedRegisterException ex)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.Conflict, ex.Message);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
                }

                return Request.CreateResponse(HttpStatusCode.OK, "ok");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
            }
        }

        /// <summary>
        /// P/ os mantenedores:
        /// Exclui uma entidade no repositório
        /// </summary>
        /// <param name="id"></param>
        [HttpPost]
        public async Task<HttpResponseMessage> DeleteSync([FromBody]Guid id)
        {
            try
            {
                if (id == null || id == Guid.Empty)
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Argumento inválido, Id não pode ser nulo");

                try
                {
                    using (var repo = this.Repository)
                        await repo.Remove(id);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
                }

                return Request.CreateResponse(HttpStatusCode.OK, "ok");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
            }
        }

        /// <summary>
        /// P/ os mantenedores:
        /// Exclui uma entidade no repositório
        /// </summary>
        /// <param name="id"></param>
        [HttpPost]
        public async Task<HttpResponseMessage> DeleteSync(int id)
        {
            try
            {
                if (id == null || id == 0)
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Argumento inválido, Id não pode ser nulo");

                try
                {
                    using (var repo = this.Repository)
                        await repo.Remove(id);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
                }

                return Request.CreateResponse(HttpStatusCode.OK, "ok");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
            }
        }

        /// <summary>
        /// P/ os mantenedores:
        /// Exclui uma entidade no repositório
        /// </summary>
        /// <param name="id"></param>
        public async Task<HttpResponseMessage> DeleteSync([FromBody]string[] keys)
        {
            try
            {
                if (keys == null || !keys.Any())
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Argumento inválido, chaves não pode ser nulas");

                try
                {
                    using (var repo = this.Repository)
                        await repo.Remove(keys);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
                }

                return Request.CreateResponse(HttpStatusCode.OK, "ok");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.ServiceUnavailable, ex.Message);
            }
        }
    }
}

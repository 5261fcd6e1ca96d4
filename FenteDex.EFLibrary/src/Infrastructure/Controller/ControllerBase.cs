using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.EFLibrary.Infrastructure.Interfaces;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.Extensions;
#if NETFRAMEWORK
using System.Web.Http;
using ActionResponse = System.Net.Http.HttpResponseMessage;
#else
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ActionResponse = Microsoft.AspNetCore.Mvc.ActionResult;
#endif

namespace FenteDex.EFLibrary.Infrastructure.Controller
{
    /// <summary>
    /// Controller de uma entidade, com a consulta, a gravação, a exclusão, a verificação de valor
    /// existente e o recebimento de payload do DataTrack.
    /// </summary>
    public abstract class ControllerBase<TEntity, TRepository> : ControllerCommom<TRepository>
        where TEntity : EntityBase
        where TRepository : IRepositoryBase<TEntity>, new()
    {
#if !NETFRAMEWORK
        protected ControllerBase(IHttpContextAccessor httpContextAccessor, TRepository repository)
            : base(httpContextAccessor, repository)
        {
        }
#endif

        /// <summary>
        /// Busca o registro pelas chaves do header Ids (separadas por vírgula), na empresa do header EmpresaId.
        /// </summary>
        [Authorize]
#if NETFRAMEWORK
        [HttpGet]
#else
        [HttpGet("get")]
#endif
        public virtual ActionResponse Get()
        {
            try
            {
                var empresaId = Request.Headers.TryGetValue<Guid?>("EmpresaId");
                var ids = Request.Headers.TryGetValue<string>("Ids");

                if (string.IsNullOrEmpty(ids))
                    throw new Exception("É necessário informar o parâmetro 'IDS'!");

                return Resposta(Repository.Search(empresaId, ids.Split(',').ToArray<object>()));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return RespostaErro(ex);
            }
        }

        /// <summary>
        /// Inclui ou atualiza o registro.
        /// </summary>
        [Authorize]
#if NETFRAMEWORK
        [HttpPost]
#else
        [HttpPost("post")]
#endif
        public virtual ActionResponse Post([FromBody] TEntity entity)
        {
            try
            {
                return Resposta(Repository.AddOrUpdate(entity));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return RespostaErro(ex);
            }
        }

        /// <summary>
        /// Exclui o registro pelo id.
        /// </summary>
        [Authorize]
#if NETFRAMEWORK
        [HttpDelete]
#else
        [HttpDelete("delete/{id}")]
#endif
        public virtual ActionResponse Delete(string id)
        {
            try
            {
                return Resposta(Repository.Delete(id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return RespostaErro(ex);
            }
        }

        /// <summary>
        /// Verifica se existe registro para a consulta do header Query com os argumentos do header Args.
        /// </summary>
        [Authorize]
#if NETFRAMEWORK
        [HttpGet]
#else
        [HttpGet("checkvalueexists")]
#endif
        public virtual ActionResponse CheckValueExists()
        {
            try
            {
                var valueData = GetCheckValueExistsInfo();
                return Resposta(Repository.CheckValueExists<TEntity>(valueData.Key, valueData.Value));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return RespostaErro(ex);
            }
        }

        /// <summary>
        /// Recebe o payload do DataTrack (Dados comprimidos em base64) e grava a entidade.
        /// </summary>
        [Authorize]
#if NETFRAMEWORK
        [HttpPost]
#else
        [HttpPost("recievepayload")]
#endif
        public virtual ActionResponse RecievePayload([FromBody] PayloadMessage payload)
        {
            try
            {
                return Resposta(Repository.DtkHandlePayload(payload.Dados) != null);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return RespostaErro(ex);
            }
        }

        /// <summary>
        /// Consulta (header Query, em Dynamic LINQ, ex.: "Codigo == @0 AND Id != @1") e seus
        /// argumentos (header Args, array JSON) da verificação de valor existente.
        /// </summary>
        protected KeyValuePair<string, object[]> GetCheckValueExistsInfo()
        {
            var query = Request.Headers.TryGetValue<string>("Query");
            var args = Request.Headers.TryGetValue<string>("Args");

            if (string.IsNullOrEmpty(query))
                throw new Exception("É necessário informar o parâmetro 'QUERY'!");

            return new KeyValuePair<string, object[]>(query, string.IsNullOrEmpty(args) ? new object[0] : args.Deserializejson<object[]>());
        }
    }
}

/*
 * Looks up SEFAZ web-service endpoint settings for a state, document model, service and
 * environment, returning a copy of the first matching row or null.
 */
using System;
using System.Linq;
using Dapper;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.Repository.Sistema
{
    public class ServicoSefazRepository : RepositoryBase<ServicoSefaz>
    {                       
        /// <summary>
        /// Estado and Modelo match when the stored text contains the given value, while Servico and
        /// Ambiente must match exactly. The fields are copied into a new instance, so the caller
        /// gets an object that ModelContext does not track.
        /// </summary>
        public ServicoSefaz GetServiceData(string estado, string modelo, string servico, string ambiente)
        {
            var servicoSefaz = ModelContext.ServicosSefaz.FirstOrDefault(s => s.Estado.Contains(estado) && s.Modelo.Contains(modelo) && s.Servico == servico && s.Ambiente == ambiente);

            if (servicoSefaz != null)
            {
                return new ServicoSefaz()
                {
                    Ambiente = servicoSefaz.Ambiente,
                    Assincrono = servicoSefaz.Assincrono,
                    BodyTagName = servicoSefaz.BodyTagName,
                    Estado = servicoSefaz.Estado,
                    HasHeader = servicoSefaz.HasHeader,
                    Modelo = servicoSefaz.Modelo,
                    Servico = servicoSefaz.Servico,
                    SoapAction = servicoSefaz.SoapAction,
                    TargetNS = servicoSefaz.TargetNS,
                    Url = servicoSefaz.Url,
                    UrlChave = servicoSefaz.UrlChave,
                    VersaoLayout = servicoSefaz.VersaoLayout
                };
            }

            return null;
        }

        public ServicoSefazRepository() : base(null)
        {
        }
    }
}

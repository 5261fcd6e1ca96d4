/*
 * Carries the messaging instance settings: whether the API is configured, the instance hash, id
 * and name, and the WhatsApp phone. These match the fields of the same names in
 * InformacoesDoSistema.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema.Proxy
{
    public class EvolutionApiData : EntityProxyBase
    {

        public bool EvolutionAPIConfigurada { get; set; }

        public String InstanceHash { get; set; }

        public String InstanceId { get; set; }

        public String InstanceName { get; set; }

        public String TelefoneWhatsapp { get; set; }

    }
}

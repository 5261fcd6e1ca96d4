/*
 * Mirrors the generic repository base for repositories that are not tied to a single entity type.
 * It gives the same lazily cached fingerprint pair to ClientId and ClientSecurity, and a
 * SystemInfo query that runs once and is kept while it returns a value. Whichever identity
 * property is read first fills the shared pair.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.Library.Helpers;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.EFModel;

namespace Evnobex.FuelMonitor.Repository.Base
{
    public abstract class RepositoryCommom : CommomRepository<ModelDb>
    {
        private KeyValuePair<string, string> _clientInfo;
        private InformacaoDoSistema _systemInfo;

        protected RepositoryCommom() : base(new ModelDb(new ServiceCollection().BuildServiceProvider()))
        {

        }

        protected RepositoryCommom(IServiceProvider serviceprovider) : base(new ModelDb(serviceprovider))
        {

        }

        private InformacaoDoSistema GetInfos()
        {
            var sql = InformacaoDoSistema.GetSqlQuery();
            return QueryFirstOrDefault<InformacaoDoSistema>(sql, null);
        }

        public string ClientId
        {
            get
            {
                if (string.IsNullOrEmpty(_clientInfo.Value))
                    _clientInfo = Security.GetDeviceFingerPrint();
                // Only the Value half of the pair forms the id, behind the FMR- prefix. The Key
                // half is returned separately by ClientSecurity.
                return @$"FMR-{_clientInfo.Value}";
            }
        }
        public string ClientSecurity
        {
            get
            {
                if (string.IsNullOrEmpty(_clientInfo.Value))
                    _clientInfo = Security.GetDeviceFingerPrint();
                return _clientInfo.Key;
            }
        }
        /// <summary>
        /// A null result is not stored, so the query repeats on later reads until it returns a row.
        /// </summary>
        public InformacaoDoSistema SystemInfo => _systemInfo ?? (_systemInfo = GetInfos());
    }

    
}

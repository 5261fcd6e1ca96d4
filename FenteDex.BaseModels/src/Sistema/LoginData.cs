/*
 * Carries what a client sends to log in: user name and password, user and session ids, source IP
 * and locale. The client's own date-time is kept as text and is not parsed here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.BaseModels.Sistema
{
    public class LoginData : EntityProxyBase
    {
        public String DataHoraCliente { get; set; }

        public string IpOrigem { get; set; }

        public string LocaleId { get; set; }

        public string SessionId { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string UserPwd { get; set; }
    }
}

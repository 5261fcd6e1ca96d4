/*
 * Input for an authentication call: company, resource and required user ids as Guids, plus client
 * time, origin IP, one-time code, session id, user name and password as strings.
 */
namespace FenteDex.BaseModels.Seguranca.Proxy
{
    using System;

    public partial class AuthRequest
    {
        public string DataHoraCliente { get; set; }

        public Guid EmpresaId { get; set; }

        public string IpOrigem { get; set; }

        public string OtpCode { get; set; }

        public Guid ResourceId { get; set; }

        public Guid RequiredUserId { get; set; }

        public string SessionId { get; set; }

        public string UserName { get; set; }

        public string UserPwd { get; set; }
    }
}

using System;
using System.Collections.Generic;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Interfaces.Bancos;
using FenteDex.Library.Pay.Proxies;

namespace FenteDex.Library.Pay.Interfaces.Base
{
    /// <summary>
    /// Carteira de pagamento (operadora).
    /// </summary>
    public interface IPay
    {
        OperadorasEnum id { get; }

        IBanco Banco { get; }

        bool IsLiberado();

        ProxyTransacoes Criar(decimal value);

        ProxyTransacoes Consulta(ProxyTransacoes transacao);

        List<ProxyTransacoes> ConsultaPeriodo(DateTime dtinicio, DateTime dtfinal);

        /// <summary>
        /// isadm is optional and defaults to false. C# binds optional defaults at the call site, so
        /// changing the default only reaches callers once they are recompiled.
        /// </summary>
        ProxyTransacoes Status(ProxyTransacoes transacao, bool isadm = false);

        ProxyTransacoes Cancelar(ProxyTransacoes transacao);

        List<ProxyListItem> ListagemBancos(bool isload);

        bool WebHookCadastrar(string urlCallback);

        string WebHookConsultar();

        bool WebHookRemover();
    }
}

using System;
using FenteDex.Library.DataObjects.Config;

namespace FenteDex.Library.Interfaces
{
    /// <summary>
    /// Marca as entidades da estrutura do REST.
    /// </summary>
    public interface IEntityBase
    {
    }

    /// <summary>
    /// Marca os proxys de entidade.
    /// </summary>
    public interface IEntityProxyBase
    {
    }

    /// <summary>
    /// Marca as listas ListBase.
    /// </summary>
    public interface IListBase
    {
    }

    /// <summary>
    /// Localizador de serviços da aplicação.
    /// </summary>
    public interface IServiceLocator : IDisposable
    {
        T Get<T>();
    }

    /// <summary>
    /// Dados da sessão ativa.
    /// </summary>
    public interface ISessionInfo
    {
        AppConfig AppConfig { get; set; }

        string SessionId { get; }

        string Token { get; }
    }

    /// <summary>
    /// Token de acesso à API em nuvem por escopo.
    /// </summary>
    public interface IApiTokenService
    {
        string GetAcessToken(string scope);
    }
}

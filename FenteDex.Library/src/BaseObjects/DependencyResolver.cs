/*
 * Adapts an IServiceProvider to the Web API 2 IDependencyResolver. BeginScope creates a child
 * scope and wraps it in a new resolver through the private constructor. Services resolved within a
 * request therefore come from that scope, and disposing the scoped resolver releases them.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Web.Http.Dependencies;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Adapta o IServiceProvider (MS.DI) para o IDependencyResolver exigido pelo Web API 2.
    /// O scope é gerenciado durante o ciclo de vida da requisição.
    /// </summary>
    public class DependencyResolver : IDependencyResolver
    {
        private readonly IServiceProvider _rootProvider;
        private readonly IServiceScope _scope;
        private bool _disposed;

        public DependencyResolver(IServiceProvider rootProvider)
        {
            _rootProvider = rootProvider ?? throw new ArgumentNullException(nameof(rootProvider));
        }

        private DependencyResolver(IServiceScope scope)
        {
            _scope = scope;
            // In a scoped instance this field holds the scope's provider despite its name, so
            // GetService and GetServices resolve scoped services from the request scope.
            _rootProvider = scope.ServiceProvider;
        }

        public IDependencyScope BeginScope() =>
            new DependencyResolver(_rootProvider.CreateScope());

        public object GetService(Type serviceType) =>
            _rootProvider.GetService(serviceType);

        public IEnumerable<object> GetServices(Type serviceType) =>
            _rootProvider.GetServices(serviceType);

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // Only the scoped resolver has a scope to dispose. Disposing the root resolver leaves
            // the root provider untouched.
            _scope?.Dispose();
        }
    }
}

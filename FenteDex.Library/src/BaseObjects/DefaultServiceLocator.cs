/*
 * Wraps a Microsoft.Extensions.DependencyInjection IServiceProvider behind IServiceLocator and
 * forwards each lookup straight to it. An unregistered type gives null (or default) from Get and
 * an empty sequence from GetAll. Current is a static slot that callers fill; the class never
 * assigns it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Adapta o IServiceProvider (Microsoft DI) para o IServiceLocator.
    /// </summary>
    public sealed class DefaultServiceLocator : IServiceLocator
    {
        public static IServiceLocator Current { get; set; }

        private readonly IServiceProvider _provider;
        private readonly IServiceScope _scope;
        private bool _disposed;

        public DefaultServiceLocator(IServiceProvider rootProvider)
        {
            _provider = rootProvider ?? throw new ArgumentNullException(nameof(rootProvider));
        }

        private DefaultServiceLocator(IServiceScope scope)
        {
            _scope = scope;
            _provider = scope.ServiceProvider;
        }

        public T Get<T>() => _provider.GetService<T>();

        public object Get(Type type) => _provider.GetService(type);

        public IEnumerable<T> GetAll<T>() => _provider.GetServices<T>();

        /// <summary>
        /// Returns the raw IServiceScope rather than a new locator, so the caller owns the scope
        /// and must dispose it.
        /// </summary>
        public IServiceScope CreateScope() => _provider.CreateScope();

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // Only a held scope is disposed. An instance built from the root provider leaves that
            // provider alive, and the flag makes repeated calls do nothing.
            _scope?.Dispose();
        }
    }
}

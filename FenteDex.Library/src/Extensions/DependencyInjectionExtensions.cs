/*
 * Registers each given type as a transient service resolved by its own type, so every resolution
 * creates a new instance; the same collection is returned for chaining.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

namespace FenteDex.Library.Extensions
{
    public static class DependencyInjectionExtensions
    {
        public static IServiceCollection AddControllersAsServices(
        this IServiceCollection services,
        IEnumerable<Type> controllerTypes)
        {
            foreach (var type in controllerTypes)
            {
                services.AddTransient(type);
            }
            return services;
        }
    }
}

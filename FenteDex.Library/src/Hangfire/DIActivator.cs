/*
 * Lets Hangfire create job instances from the application's IServiceProvider, so job classes must
 * be registered there; GetService returns null for unregistered types.
 */
using System;
using Hangfire;

namespace FenteDex.Library.Hangfire
{

    public class DIActivator : JobActivator
    {
        private readonly IServiceProvider _serviceProvider;

        public DIActivator(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public override object ActivateJob(Type type)
        {
            return _serviceProvider.GetService(type);
        }
    }

}

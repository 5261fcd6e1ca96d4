// Stand-in for Hangfire.AspNet's HangfireAspNet.Use (the package is not served). Not the real thing:
// it runs the given setup once and disposes what it yields when the ASP.NET host shuts the application down.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Hosting;

namespace Hangfire.AspNet
{
    public static class HangfireAspNet
    {
        public static void Use(Func<IEnumerable<IDisposable>> configuration)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));

            var disposables = configuration().ToList();
            HostingEnvironment.RegisterObject(new RegisteredDisposables(disposables));
        }

        private class RegisteredDisposables : IRegisteredObject
        {
            private readonly List<IDisposable> _disposables;

            public RegisteredDisposables(List<IDisposable> disposables)
            {
                _disposables = disposables;
            }

            public void Stop(bool immediate)
            {
                foreach (var disposable in Enumerable.Reverse(_disposables))
                    disposable?.Dispose();

                HostingEnvironment.UnregisterObject(this);
            }
        }
    }
}

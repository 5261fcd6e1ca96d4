using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Hangfire;
using Hangfire.Dashboard;
using Hangfire.InMemory;
using Hangfire.States;
using Hangfire.Storage;
using Hangfire.Throttling;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>Jobs as a caller writes them: throttling attributes on the job methods.</summary>
    public static class ThrottlingJobs
    {
        /// <summary>
        /// Jobs run on server threads in this process, so a test and its job meet at the same gate
        /// by name.
        /// </summary>
        public static readonly ConcurrentDictionary<string, ManualResetEventSlim> Portoes = new ConcurrentDictionary<string, ManualResetEventSlim>();

        /// <summary>
        /// The names in the attributes must match those the tests register through
        /// ThrottlingManager.
        /// </summary>
        [Semaphore("t005-semaforo")]
        public static void ComSemaforo(string portao) => Aguardar(portao);

        [FixedWindow("t005-janela")]
        public static void ComJanelaFixa() { }

        [Semaphore("t005-painel-semaforo")]
        [Mutex("t005-painel-mutex", "Mutex do painel")]
        public static void ComSemaforoEMutex(string portao) => Aguardar(portao);

        /// <summary>
        /// {0} takes the job's first argument.
        /// </summary>
        [Mutex("t005-pedido:{0}")]
        public static void ComMutexPorPedido(string pedido) { }

        public static ManualResetEventSlim Portao(string nome) => Portoes.GetOrAdd(nome, _ => new ManualResetEventSlim());

        /// <summary>
        /// The wait ends after 60 s even with the gate closed, and its result is ignored, so the
        /// job then succeeds.
        /// </summary>
        static void Aguardar(string portao) => Portao(portao).Wait(TimeSpan.FromSeconds(60));
    }

    public sealed class HangfireComThrottling : IDisposable
    {
        /// <summary>
        /// Each fixture has its own in-memory storage. Client, manager and server are all given it
        /// explicitly.
        /// </summary>
        public readonly JobStorage Storage = new InMemoryStorage();
        public readonly IBackgroundJobClient Client;
        public readonly ThrottlingManager Manager;
        readonly BackgroundJobServer _server;

        public HangfireComThrottling()
        {
            // A job refused by a throttler is scheduled again one second later.
            GlobalConfiguration.Configuration.UseThrottling(ThrottlingAction.RetryJob, TimeSpan.FromSeconds(1));
            Client = new BackgroundJobClient(Storage);
            Manager = new ThrottlingManager(Storage);
            // A one-second polling interval re-enqueues a rescheduled job about a second later.
            // Four workers keep one held job from blocking the rest.
            _server = new BackgroundJobServer(new BackgroundJobServerOptions { WorkerCount = 4, SchedulePollingInterval = TimeSpan.FromSeconds(1) }, Storage);
        }

        public string Estado(string jobId)
        {
            // Name is null while the job has no state yet.
            using (var connection = Storage.GetConnection()) return connection.GetStateData(jobId)?.Name;
        }

        public StateData DadosDoEstado(string jobId)
        {
            using (var connection = Storage.GetConnection()) return connection.GetStateData(jobId);
        }

        // 90 s: UseThrottling registers only once per process, and its default retry delay is 60 s.
        public void Esperar(string jobId, string estado) =>
            Assert.True(SpinWait.SpinUntil(() => Estado(jobId) == estado, TimeSpan.FromSeconds(90)), $"job {jobId}: {Estado(jobId)}, esperado {estado}");

        public void Dispose() => _server.Dispose();
    }

    /// <summary>
    /// All tests share one server. Each uses its own "t005-" names so their throttlers don't meet.
    /// </summary>
    public class ThrottlingTests : IClassFixture<HangfireComThrottling>
    {
        readonly HangfireComThrottling _hangfire;

        public ThrottlingTests(HangfireComThrottling hangfire) => _hangfire = hangfire;

        [Fact]
        public void Semaforo_DeLimite1_SeguraOSegundoJobAteOPrimeiroAcabar()
        {
            _hangfire.Manager.AddOrUpdateSemaphore("t005-semaforo", new SemaphoreOptions(1));
            // The second job's gate is already open, so it finishes as soon as it gets the
            // semaphore.
            ThrottlingJobs.Portao("sem-2").Set();

            var primeiro = _hangfire.Client.Enqueue(() => ThrottlingJobs.ComSemaforo("sem-1"));
            // The first job must hold the semaphore before the second is enqueued, or either one
            // could win.
            _hangfire.Esperar(primeiro, ProcessingState.StateName);
            var segundo = _hangfire.Client.Enqueue(() => ThrottlingJobs.ComSemaforo("sem-2"));
            _hangfire.Esperar(segundo, ScheduledState.StateName);

            Assert.Contains("Semaphore(\"t005-semaforo\")", _hangfire.DadosDoEstado(segundo).Reason);
            // 2,5 s covers more than two one-second retries. The second job must still be refused
            // throughout.
            Thread.Sleep(2500);
            Assert.NotEqual(SucceededState.StateName, _hangfire.Estado(segundo));
            Assert.Equal(ProcessingState.StateName, _hangfire.Estado(primeiro));

            ThrottlingJobs.Portao("sem-1").Set();
            _hangfire.Esperar(primeiro, SucceededState.StateName);
            _hangfire.Esperar(segundo, SucceededState.StateName);
        }

        [Fact]
        public void JanelaFixa_AlemDoLimite_ReagendaParaAProximaJanela()
        {
            // One job per day.
            _hangfire.Manager.AddOrUpdateFixedWindow("t005-janela", new FixedWindowOptions(1, TimeSpan.FromDays(1)));

            var primeiro = _hangfire.Client.Enqueue(() => ThrottlingJobs.ComJanelaFixa());
            _hangfire.Esperar(primeiro, SucceededState.StateName);
            var segundo = _hangfire.Client.Enqueue(() => ThrottlingJobs.ComJanelaFixa());
            _hangfire.Esperar(segundo, ScheduledState.StateName);

            var agendado = _hangfire.DadosDoEstado(segundo);
            Assert.Contains("FixedWindow(\"t005-janela\"): limit exceeded", agendado.Reason);
            // The next window starts at the next midnight UTC.
            Assert.Equal(DateTime.UtcNow.Date.AddDays(1), AgendadoPara(agendado), TimeSpan.FromSeconds(5));
        }

        [Fact]
        public async Task Painel_PaginasDeThrottling_ListamOQueOStorageGuarda()
        {
            _hangfire.Manager.AddOrUpdateSemaphore("t005-painel-semaforo", new SemaphoreOptions(2, "Semaforo do painel"));
            _hangfire.Manager.AddOrUpdateFixedWindow("t005-painel-fixa", new FixedWindowOptions(5, TimeSpan.FromMinutes(1), "Janela fixa do painel"));
            _hangfire.Manager.AddOrUpdateSlidingWindow("t005-painel-deslizante", new SlidingWindowOptions(7, TimeSpan.FromMinutes(1), 6, "Janela deslizante do painel"));
            _hangfire.Manager.AddOrUpdateDynamicWindow("t005-painel-dinamica", new DynamicWindowOptions(9, TimeSpan.FromMinutes(1), 6, "Janela dinamica do painel"));
            var job = _hangfire.Client.Enqueue(() => ThrottlingJobs.ComSemaforoEMutex("painel"));
            // The job must be running for the semaphore to show one holder and for the mutex to be
            // listed.
            _hangfire.Esperar(job, ProcessingState.StateName);

            try
            {
                var semaforos = await Renderizar("/throttling/semaphores");
                // The columns are name, current count 1, limit 2 and description.
                Assert.Contains("t005-painel-semaforo</a></td><td>1</td><td>2</td><td>Semaforo do painel</td>", semaforos);
                Assert.Contains("Fixed Windows", semaforos); // side-bar menu

                Assert.Contains($"value=\"{job}\"", await Renderizar("/throttling/semaphores/details/t005-painel-semaforo"));

                var mutexes = await Renderizar("/throttling/mutexes");
                // A held mutex is listed as its id, "/", and the job id.
                Assert.Contains($"value=\"t005-painel-mutex/{job}\"", mutexes);
                Assert.Contains("<td>Mutex do painel</td>", mutexes);

                Assert.Contains("<td>t005-painel-fixa</td><td>0</td><td>5</td>", await Renderizar("/throttling/fixed-windows"));
                Assert.Contains("<td>t005-painel-deslizante</td><td>0</td><td>7</td>", await Renderizar("/throttling/sliding-windows"));
                Assert.Contains("t005-painel-dinamica</a></td><td>0</td><td></td><td>9</td>", await Renderizar("/throttling/dynamic-windows"));
                Assert.Contains("No windows currently allocated", await Renderizar("/throttling/dynamic-windows/details/t005-painel-dinamica"));
            }
            finally
            {
                // Opening the gate in finally frees the worker even if an assertion fails.
                ThrottlingJobs.Portao("painel").Set();
            }

            _hangfire.Esperar(job, SucceededState.StateName);
            // The mutex is released once the job succeeds.
            Assert.Contains("No mutexes are held.", await Renderizar("/throttling/mutexes"));
        }

        [Fact]
        public void Mutex_ComChaveNoArgumento_ExecutaOJob()
        {
            // The argument fills the mutex id; a brace in it is text, not a placeholder.
            var job = _hangfire.Client.Enqueue(() => ThrottlingJobs.ComMutexPorPedido("{\"id\":42}"));
            _hangfire.Esperar(job, SucceededState.StateName);
        }

        /// <summary>
        /// EnqueueAt is stored serialized, in JobHelper's format.
        /// </summary>
        static DateTime AgendadoPara(StateData estado) =>
            Hangfire.Common.JobHelper.DeserializeDateTime(estado.Data["EnqueueAt"]);

        async Task<string> Renderizar(string caminho)
        {
            var contexto = new PainelDeTeste(_hangfire.Storage, caminho);
            var rota = DashboardRoutes.Routes.FindDispatcher(caminho);
            Assert.NotNull(rota);
            // The detail pages read the throttler's name from this match.
            contexto.UriMatch = rota.Item2;
            await rota.Item1.Dispatch(contexto);
            // The Body of Resposta is always a MemoryStream.
            return Encoding.UTF8.GetString(((MemoryStream)contexto.Response.Body).ToArray());
        }

        /// <summary>A dashboard request served without a web host: the page is written to memory.</summary>
        sealed class PainelDeTeste : DashboardContext
        {
            public PainelDeTeste(JobStorage storage, string caminho) : base(storage, new DashboardOptions())
            {
                Request = new Pedido(caminho);
                Response = new Resposta();
            }

            sealed class Pedido : DashboardRequest
            {
                public Pedido(string caminho) => Path = caminho;
                public override string Method => "GET";
                public override string Path { get; }
                public override string PathBase => "";
                public override string LocalIpAddress => "127.0.0.1";
                public override string RemoteIpAddress => "127.0.0.1";
                public override string GetQuery(string key) => null;
                public override Task<IList<string>> GetFormValuesAsync(string key) => Task.FromResult<IList<string>>(new string[0]);
            }

            sealed class Resposta : DashboardResponse
            {
                public override string ContentType { get; set; }
                public override int StatusCode { get; set; }
                public override Stream Body { get; } = new MemoryStream();
                public override void SetExpire(DateTimeOffset? value) { }
                public override Task WriteAsync(string text)
                {
                    // UTF-8, matching the decoding in Renderizar.
                    var bytes = Encoding.UTF8.GetBytes(text);
                    return Body.WriteAsync(bytes, 0, bytes.Length);
                }
            }
        }
    }
}

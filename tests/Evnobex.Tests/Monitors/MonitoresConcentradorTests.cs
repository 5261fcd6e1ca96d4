using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Core.Exceptions;
using Evnobex.FuelMonitor.Helper.Enumeradores;
using Evnobex.FuelMonitor.Repository;
using Xunit;

namespace Evnobex.Tests
{
    /// <summary>
    /// The monitors built as StartMonitors builds them (protocol 3 = CBC 06, 2 = Veeder-Root, link
    /// NETTCP), talking over TCP to the concentrator stand-in on this machine.
    /// </summary>
    public class MonitoresConcentradorTests : IDisposable
    {
        private readonly Concentrador.Concentrador _concentrador = new();
        private readonly IMonitorBomba _monitor;

        public MonitoresConcentradorTests()
        {
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            _monitor = MonitorsBomba.FromProtocol(3).Factory(Guid.NewGuid(), Guid.Empty, Link());
        }

        private IComunicacao Link() => TipoComunicacao.FromCode("NETTCP").Factory("127.0.0.1", _concentrador.Porta);

        /// <summary>The running pump monitors, as StartMonitors fills them (it needs SQL Server).</summary>
        private static List<IMonitorBomba> Bombas =>
            (List<IMonitorBomba>)typeof(MonitoresRepository).GetField("_bombas", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);

        public void Dispose()
        {
            _monitor.Dispose();
            _concentrador.Dispose();
        }

        [Fact]
        public void Abastecimento_VoltaInterpretado_E_AvancaAoProximo()
        {
            var data = new DateTime(DateTime.Now.Year, 3, 15, 10, 20, 0);
            _concentrador.Abastecimentos.Add(new Concentrador.Abastecimento
            {
                Bico = "04", Total = 50.00m, PrecoUnitario = 4.599m, Litros = 10.87m, Encerrante = 1234.56m, DataHora = data, Registro = 1
            });

            var abs = _monitor.CheckAbastecimento();

            Assert.Equal("04", abs.BicoCodigo);
            Assert.Equal(50.00m, abs.ValorTotal);
            Assert.Equal(4.599m, abs.ValorUntiario);
            Assert.Equal(10.872m, abs.Quantidade);
            Assert.Equal(1234.56m, abs.EncerranteFinal);
            Assert.Equal(1234.56m - 10.872m, abs.EncerranteInicial);
            Assert.Equal(data, abs.DataMovimento);

            Assert.True(_monitor.MoveProximoAbastecimento());
            Assert.Null(_monitor.CheckAbastecimento());
            Assert.Equal(new[] { "(&A)", "(&I)", "(&A)" }, _concentrador.Recebidos);
        }

        [Fact]
        public void HorusTec_LeituraEstendida_TrazOCartao()
        {
            using var horustec = MonitorsBomba.FromProtocol(1).Factory(Guid.NewGuid(), Guid.Empty, Link());
            _concentrador.Abastecimentos.Add(new Concentrador.Abastecimento
            {
                Bico = "44", Total = 20.00m, PrecoUnitario = 5.000m, Litros = 4.00m, Encerrante = 100.00m, DataHora = DateTime.Now, Cartao = "00000000CAFE0001"
            });

            var abs = horustec.CheckAbastecimento();

            Assert.Equal("(&A67)", _concentrador.Recebidos.Single());
            Assert.Equal("44", abs.BicoCodigo);
            Assert.Equal(4.000m, abs.Quantidade);
            Assert.Equal("00000000CAFE0001", abs.IdentFid1);
        }

        [Fact]
        public void Abastecimento_ComChecksumErrado_EhRecusado()
        {
            _concentrador.Abastecimentos.Add(new Concentrador.Abastecimento
            {
                Bico = "04", Total = 50.00m, PrecoUnitario = 4.599m, Litros = 10.87m, Encerrante = 1234.56m, DataHora = DateTime.Now, ChecksumInvalido = true
            });

            Assert.Throws<AutomationExceptions>(() => _monitor.CheckAbastecimento());
        }

        [Fact]
        public void PrecoDeVenda_ChegaAoConcentrador_ConformeStatusDosBicos()
        {
            _concentrador.Status = "B" + new string('A', 31);

            var status = _monitor.StatusBicos();
            Assert.Equal("B", status["04"]);
            Assert.Equal("B", status["C4"]);
            Assert.Equal("A", status["05"]);

            Assert.True(_monitor.SetPrecoVenda("04", 5.899m, 3));
            Assert.Equal("(&U040058991E)", _concentrador.Recebidos.Last());
            Assert.Equal(("0", "5899"), _concentrador.Precos["04"]);
        }

        [Fact]
        public void Cartao_GravadoLidoERemovido()
        {
            const string cartao = "0000ABCD12345678";

            Assert.Equal("000001", _monitor.IdentificadorAdd("1", "0", cartao));
            Assert.Equal("(?F27G0000ABCD123456780000000000000000A3)", _concentrador.Recebidos.Last());

            _concentrador.CartaoLido = (cartao, "44");
            Assert.Equal("04;44;84;C4|" + cartao, _monitor.IdentificadorLeitura());
            Assert.Equal(string.Empty, _monitor.IdentificadorLeitura());

            Assert.True(_monitor.IdentificadorDel("000001", cartao));
            Assert.Equal("(?FFFA0000ABCD123456780000000100000000C1)", _concentrador.Recebidos.Last());
            Assert.Empty(_concentrador.Cartoes);
        }

        [Fact]
        public void Medicao_DoTanque_VoltaInterpretada()
        {
            _concentrador.Tanques["01"] = new Concentrador.LeituraTanque
            {
                Volume = 3072, Volume20C = 2048, Espaco = 1024, Altura = 1536, AlturaAgua = 0, Temperatura = 25.5m, VolumeAgua = 0
            };
            using var tanque = MonitorsTanque.FromProtocol(2).Factory(Guid.NewGuid(), Guid.Empty, Link());

            var medicao = Assert.Single(tanque.CheckMedicoes("01"));

            Assert.Equal("01", medicao.TanqueCodigo);
            Assert.Equal(3072m, medicao.Volume);
            Assert.Equal(2048m, medicao.Volume20c);
            Assert.Equal(1024m, medicao.VolumeComplementar);
            Assert.Equal(1536m, medicao.AlturaProduto);
            Assert.Equal(0m, medicao.AlturaAgua);
            Assert.Equal(25.5m, medicao.Temperatura);
            Assert.Empty(tanque.CheckDescargas("01"));
        }

        [Fact]
        public void StopMonitors_FechaOLinkDoMonitorParadoEntrePassadas()
        {
            // A plain listener, so the test sees the monitor's link being closed.
            var servidor = new TcpListener(IPAddress.Loopback, 0);
            servidor.Start();
            var parado = MonitorsBomba.FromProtocol(3).Factory(Guid.NewGuid(), Guid.Empty,
                TipoComunicacao.FromCode("NETTCP").Factory("127.0.0.1", ((IPEndPoint)servidor.LocalEndpoint).Port));
            parado.StatusBicos();
            using var conexao = servidor.AcceptTcpClient();
            servidor.Stop();
            Bombas.Add(parado);

            using (var repositorio = new MonitoresRepository())
                repositorio.StopMonitors();

            var stream = conexao.GetStream();
            stream.ReadTimeout = 2000;
            while (stream.Read(new byte[64], 0, 64) > 0) { }
        }

        [Fact]
        public void AddAbastecimentosFromStr_NaoGravado_RetornaFalse()
        {
            Bombas.Add(_monitor);
            try
            {
                using var repositorio = new MonitoresRepository();
                Assert.False(repositorio.AddAbastecimentosFromStr(Guid.NewGuid(), "(0)"));
                Assert.False(repositorio.AddAbastecimentosFromStr(_monitor.MonitorId, "(0)"));
            }
            finally { Bombas.Clear(); }
        }
    }
}

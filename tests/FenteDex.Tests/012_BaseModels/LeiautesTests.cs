using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using FenteDex.BaseModels.Leiautes.CTe.Eventos;
using FenteDex.BaseModels.Leiautes.DFe;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// Rules of the SEFAZ layout classes of FenteDex.BaseModels that the DF-e helper rests on.
    /// </summary>
    public class LeiautesTests
    {
        [Fact]
        public void SetFCPData_TakesTheRateOverTheGroupBaseAndSkipsAZeroRate()
        {
            // The DF-e value format (FormatValueDFe) assumes the pt-BR culture the program runs in.
            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                var icms = new ICMS_Base { vBC = "150.00" };
                icms.SetFCPData(2M);
                Assert.Equal("2.00", icms.pFCP);
                Assert.Equal("3.00", icms.vFCP);

                var semFcp = new ICMS_Base { vBC = "150.00" };
                semFcp.SetFCPData(0M);
                Assert.Null(semFcp.pFCP);
                Assert.Null(semFcp.vFCP);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void EventoCTe_WritesTheDetailInsideInfEvento()
        {
            var evento = new eventoCTe { versao = "4.00", infEvento = new cteInfEvento { chCTe = "35240112345678000195570010000000011000000019", tpEvento = "110111" } };
            evento.detEvento = new cteDetEvento { versaoEvento = "4.00", evCancCTe = new evCancCTe { descEvento = "Cancelamento", nProt = "135240000000001", xJust = "Erro de digitacao no valor" } };

            var texto = new StringWriter();
            new XmlSerializer(typeof(eventoCTe)).Serialize(texto, evento);
            XNamespace cte = "http://www.portalfiscal.inf.br/cte";
            var raiz = XElement.Parse(texto.ToString());

            Assert.Null(raiz.Element(cte + "detEvento"));
            Assert.Equal("135240000000001", (string)raiz.Element(cte + "infEvento").Element(cte + "detEvento").Element(cte + "evCancCTe").Element(cte + "nProt"));
        }
    }
}

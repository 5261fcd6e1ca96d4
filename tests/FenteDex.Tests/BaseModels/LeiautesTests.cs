using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using FenteDex.BaseModels.ConhecimentoTransporte;
using FenteDex.BaseModels.Leiautes.CTe.Eventos;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Leiautes.DFe.Extensions;
using FenteDex.Helpers.DFe.CTe.Servicos;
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

        [Fact]
        public void Cobr_ReadsEveryInstalmentOfTheInvoice()
        {
            var xml = "<cobr><fat /><dup><nDup>001</nDup><dVenc>2024-02-01</dVenc><vDup>50.00</vDup></dup>" +
                      "<dup><nDup>002</nDup><dVenc>2024-03-01</dVenc><vDup>70.00</vDup></dup></cobr>";

            var cobranca = (cobr)new XmlSerializer(typeof(cobr)).Deserialize(new StringReader(xml));

            Assert.Equal(2, cobranca.dup.Count);
            Assert.Equal("70.00", cobranca.dup[1].vDup);
        }

        [Fact]
        public void ProcEventoNFe_ReadsTheEvent()
        {
            var xml = "<procEventoNFe versao=\"1.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><evento versao=\"1.00\">" +
                      "<infEvento Id=\"ID1101103524011234567800019555001000000001100000001901\"><tpEvento>110110</tpEvento><nSeqEvento>1</nSeqEvento></infEvento>" +
                      "</evento></procEventoNFe>";

            var proc = (procEventoNFe)new XmlSerializer(typeof(procEventoNFe)).Deserialize(new StringReader(xml));

            Assert.NotNull(proc.Evento);
            Assert.Equal("110110", proc.Evento.infEvento.tpEvento);
        }

        [Fact]
        public void FromNFeProc_KeepsTheTaxableUnitWithTheTaxableQuantity()
        {
            var item = new det
            {
                nItem = "1",
                prod = new prod { cProd = "10", xProd = "AGUA", uCom = "CX", qCom = "2.0000", vUnCom = "6.00", uTrib = "UN", qTrib = "24.0000", vUnTrib = "0.50", vProd = "12.00" },
                imposto = new imposto { ICMS = new ICMS(), PIS = new PIS(), COFINS = new COFINS() }
            };

            var produto = item.FromNFeProc(new List<string>());

            Assert.Equal(24M, produto.Quantidade);
            Assert.Equal("UN", produto.UnidadeId);
        }

        [Fact]
        public void CTeInformacao_KeepsTheEndDateOfTheDeliveryPeriod()
        {
            var cte = new CTeInformacao { TipoPrevisaoData = 4, PeriodoPrevisaoInicio = new DateTime(2024, 1, 10), PeriodoPrevisaoFinal = new DateTime(2024, 1, 20) };
            var servico = FormatterServices.GetUninitializedObject(typeof(AutorizacaoService));

            var entrega = (FenteDex.BaseModels.Leiautes.CTe.Entrega)typeof(AutorizacaoService).GetMethod("CreateEntrega", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(servico, new object[] { cte });

            Assert.Equal("2024-01-20", ((FenteDex.BaseModels.Leiautes.CTe.noPeriodo)entrega.data).dFim);
        }
    }
}

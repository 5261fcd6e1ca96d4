using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;
using FenteDex.Library.Extensions;
using Xunit;

namespace FenteDex.Tests
{
    public class DanfeTests
    {
        private const string Chave = "35240112345678000195550010000012341000012345";

        private static string Item(int n, string codigo, string descricao, string qtd, string unit, string total) => $@"
      <det nItem=""{n}"">
        <prod>
          <cProd>{codigo}</cProd><cEAN>SEM GTIN</cEAN><xProd>{descricao}</xProd><NCM>27101259</NCM><CFOP>5656</CFOP>
          <uCom>L</uCom><qCom>{qtd}</qCom><vUnCom>{unit}</vUnCom><vProd>{total}</vProd>
          <cEANTrib>SEM GTIN</cEANTrib><uTrib>L</uTrib><qTrib>{qtd}</qTrib><vUnTrib>{unit}</vUnTrib><indTot>1</indTot>
        </prod>
        <imposto>
          <ICMS><ICMS60><orig>0</orig><CST>60</CST></ICMS60></ICMS>
        </imposto>
      </det>";

        /// <summary>An authorized NF-e (model 55) with two fuel items, written by hand.</summary>
        private static string XmlNFe(string mod = "55", string retTrib = "") => $@"<?xml version=""1.0"" encoding=""UTF-8""?>
<nfeProc versao=""4.00"" xmlns=""http://www.portalfiscal.inf.br/nfe"">
  <NFe>
    <infNFe versao=""4.00"" Id=""NFe{Chave}"">
      <ide>
        <cUF>35</cUF><cNF>00001234</cNF><natOp>VENDA DE COMBUSTIVEL</natOp><mod>{mod}</mod><serie>1</serie><nNF>1234</nNF>
        <dhEmi>2024-01-15T10:30:00-03:00</dhEmi><dhSaiEnt>2024-01-15T10:30:00-03:00</dhSaiEnt><tpNF>1</tpNF><idDest>1</idDest>
        <cMunFG>3550308</cMunFG><tpImp>1</tpImp><tpEmis>1</tpEmis><cDV>5</cDV><tpAmb>1</tpAmb><finNFe>1</finNFe>
        <indFinal>1</indFinal><indPres>1</indPres><procEmi>0</procEmi><verProc>FenteDex 1.0</verProc>
      </ide>
      <emit>
        <CNPJ>12345678000195</CNPJ><xNome>AUTO POSTO BOA VIAGEM LTDA</xNome><xFant>POSTO BOA VIAGEM</xFant>
        <enderEmit><xLgr>AVENIDA BRASIL</xLgr><nro>1000</nro><xBairro>CENTRO</xBairro><cMun>3550308</cMun><xMun>SAO PAULO</xMun>
          <UF>SP</UF><CEP>01000000</CEP><cPais>1058</cPais><xPais>BRASIL</xPais><fone>1133334444</fone></enderEmit>
        <IE>123456789110</IE><CRT>3</CRT>
      </emit>
      <dest>
        <CNPJ>98765432000198</CNPJ><xNome>TRANSPORTADORA EXEMPLO SA</xNome>
        <enderDest><xLgr>RUA DAS FLORES</xLgr><nro>50</nro><xBairro>JARDIM</xBairro><cMun>3550308</cMun><xMun>SAO PAULO</xMun>
          <UF>SP</UF><CEP>02000000</CEP></enderDest>
        <indIEDest>9</indIEDest>
      </dest>{Item(1, "101", "GASOLINA COMUM", "40.0000", "5.8900", "235.60")}{Item(2, "202", "OLEO DIESEL S10", "100.0000", "6.1000", "610.00")}
      <total>
        <ICMSTot>
          <vBC>0.00</vBC><vICMS>0.00</vICMS><vICMSDeson>0.00</vICMSDeson><vFCP>0.00</vFCP><vBCST>0.00</vBCST><vST>0.00</vST>
          <vFCPST>0.00</vFCPST><vFCPSTRet>0.00</vFCPSTRet><vProd>845.60</vProd><vFrete>0.00</vFrete><vSeg>0.00</vSeg>
          <vDesc>0.00</vDesc><vII>0.00</vII><vIPI>0.00</vIPI><vIPIDevol>0.00</vIPIDevol><vPIS>0.00</vPIS><vCOFINS>0.00</vCOFINS>
          <vOutro>0.00</vOutro><vNF>845.60</vNF>
        </ICMSTot>{retTrib}
      </total>
      <transp><modFrete>9</modFrete></transp>
      <pag><detPag><tPag>01</tPag><vPag>845.60</vPag></detPag></pag>
      <infAdic><infCpl>Pedido 777</infCpl></infAdic>
    </infNFe>
  </NFe>
  <protNFe versao=""4.00"">
    <infProt>
      <tpAmb>1</tpAmb><verAplic>SP_NFE_PL009_V4</verAplic><chNFe>{Chave}</chNFe><dhRecbto>2024-01-15T10:31:00-03:00</dhRecbto>
      <nProt>135240000012345</nProt><digVal>abc=</digVal><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo>
    </infProt>
  </protNFe>
</nfeProc>";

        private const string ChaveCFe = "35240112345678000195590001234560001234567890";
        private const string ChaveCFeCanc = "35240112345678000195590001234560001239876543";

        private static string Ide(string dEmi, string hEmi) => $@"<ide><cUF>35</cUF><mod>59</mod><nserieSAT>123456</nserieSAT><nCFe>000123</nCFe>
        <dEmi>{dEmi}</dEmi><hEmi>{hEmi}</hEmi><tpAmb>1</tpAmb><assinaturaQRCODE>QRSIG</assinaturaQRCODE></ide>
      <emit><CNPJ>12345678000195</CNPJ><xNome>AUTO POSTO BOA VIAGEM LTDA</xNome><IE>123456789110</IE></emit>";

        /// <summary>A CF-e SAT (model 59) with one item of 100.00 and a 10.00 discount: coupon total 90.00.</summary>
        private static string InfCFe() => $@"<infCFe Id=""CFe{ChaveCFe}"">
      {Ide("20240131", "153045")}
      <dest/>
      <det nItem=""1""><prod><cProd>101</cProd><xProd>GASOLINA COMUM</xProd><CFOP>5656</CFOP><uCom>L</uCom>
        <qCom>17.0000</qCom><vUnCom>5.882</vUnCom><vProd>100.00</vProd><vDesc>10.00</vDesc></prod><imposto><vItem12741>1.00</vItem12741></imposto></det>
      <total><ICMSTot><vICMS>0.00</vICMS><vProd>100.00</vProd><vDesc>10.00</vDesc><vPIS>0.00</vPIS><vCOFINS>0.00</vCOFINS><vOutro>0.00</vOutro></ICMSTot>
        <vCFe>90.00</vCFe></total>
    </infCFe>";

        /// <summary>The text of a PDF, read back with pdftotext (Debian's poppler-utils).</summary>
        private static string TextoDoPdf(byte[] pdf)
        {
            var arquivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllBytes(arquivo, pdf);
            try
            {
                var psi = new ProcessStartInfo("pdftotext", $"-layout \"{arquivo}\" -")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    StandardOutputEncoding = Encoding.UTF8
                };
                using (var p = Process.Start(psi))
                {
                    var texto = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return texto;
                }
            }
            finally
            {
                File.Delete(arquivo);
            }
        }

        [Fact]
        public void DanfeDaNFe_TemChaveEmitenteEItens()
        {
            var pdf = XmlNFe().ToPDFByteArray(Documento.NFe, Orientacao.Retrato, null, true);

            var texto = TextoDoPdf(pdf);
            Assert.Contains(Chave, texto.Replace(" ", string.Empty));
            Assert.Contains("AUTO POSTO BOA VIAGEM LTDA", texto.ToUpper());
            Assert.Contains("GASOLINA COMUM", texto);
            Assert.Contains("OLEO DIESEL S10", texto);
            Assert.Contains("845,60", texto);
        }

        [Fact]
        public void DanfeDaNFe_ComprimidoEmBase64_IgualAoXml()
        {
            // The server keeps the XML compressed in base64, and the client passes it that way.
            var base64 = XmlNFe().CompressToBase64();

            var texto = TextoDoPdf(base64.ToPDFByteArray(Documento.NFe, Orientacao.Retrato, null, false));
            Assert.Contains("OLEO DIESEL S10", texto);
        }

        [Fact]
        public void NFCeLidaComoNFe_Recusada()
        {
            Assert.Throws<NotSupportedException>(() => XmlNFe("65").ToPDFByteArray(Documento.NFe, Orientacao.Retrato, null, true));
        }

        [Fact]
        public void DanfeDaNFe_RetencaoSemBaseIrrf_Gerada()
        {
            // Only PIS/COFINS/CSLL are withheld, so the IRRF base is zero.
            var xml = XmlNFe(retTrib: "<retTrib><vRetPIS>6.50</vRetPIS><vBCIRRF>0.00</vBCIRRF><vIRRF>0.00</vIRRF></retTrib>");

            var texto = TextoDoPdf(xml.ToPDFByteArray(Documento.NFe, Orientacao.Retrato, null, true));
            Assert.Contains("OLEO DIESEL S10", texto);
        }

        [Fact]
        public void CupomSat_QrCodeLevaTotalDoCupom()
        {
            var sat = new IDocAux_CFe().ReadXml("<CFe>" + InfCFe() + "</CFe>").Vm_Sat;

            Assert.Equal(ChaveCFe + "|20240131153045|90.00||QRSIG", sat.UrlConsultaQrCode);
        }

        [Fact]
        public void CupomSatCancelado_ChavesDoCupomEDoCancelamento()
        {
            var xml = $@"<cfeRoot><CFe>{InfCFe()}</CFe>
  <CFeCanc><infCFe Id=""CFe{ChaveCFeCanc}"" chCanc=""CFe{ChaveCFe}"">
      {Ide("20240131", "160000")}
      <dest/><total><vCFe>90.00</vCFe></total>
  </infCFe></CFeCanc></cfeRoot>";

            var sat = new IDocAux_CFe().ReadXml(xml).Vm_Sat;

            Assert.Equal(ChaveCFe, sat.ChaveAcesso);
            Assert.Equal(ChaveCFeCanc, sat.ChaveAcessoCancelamento);
            Assert.StartsWith(ChaveCFeCanc + "|20240131160000|", sat.UrlConsultaQrCodeCancelado);
        }

        [Fact]
        public void DamdfeDeEmitenteComCpf_MostraOCpf()
        {
            var xml = @"<mdfeProc versao=""3.00"" xmlns=""http://www.portalfiscal.inf.br/mdfe""><MDFe><infMDFe versao=""3.00"" Id=""MDFe35240112345678909580010000000011000000019"">
  <ide><tpAmb>2</tpAmb><tpEmit>2</tpEmit><mod>58</mod><serie>1</serie><nMDF>1</nMDF><modal>1</modal><dhEmi>2024-01-31T10:00:00-03:00</dhEmi><verProc>1.0</verProc><UFIni>SP</UFIni><UFFim>SP</UFFim></ide>
  <emit><CPF>12345678909</CPF><IE>ISENTO</IE><xNome>JOSE TRANSPORTADOR</xNome><enderEmit><xLgr>RUA A</xLgr><nro>1</nro><xBairro>CENTRO</xBairro><xMun>SAO PAULO</xMun><CEP>01001000</CEP><UF>SP</UF></enderEmit></emit>
  <infModal versaoModal=""3.00""><rodo><veicTracao><placa>ABC1234</placa><tara>5000</tara><condutor><xNome>JOSE</xNome><CPF>12345678909</CPF></condutor><tpRod>01</tpRod><tpCar>02</tpCar><UF>SP</UF></veicTracao></rodo></infModal>
  <infDoc><infMunDescarga><cMunDescarga>3550308</cMunDescarga><xMunDescarga>SAO PAULO</xMunDescarga><infNFe><chNFe>" + Chave + @"</chNFe></infNFe></infMunDescarga></infDoc>
  <tot><qNFe>1</qNFe><vCarga>1500.00</vCarga><cUnid>01</cUnid><qCarga>1000.0000</qCarga></tot>
</infMDFe></MDFe><protMDFe versao=""3.00""><infProt><tpAmb>2</tpAmb><chMDFe>35240112345678909580010000000011000000019</chMDFe><dhRecbto>2024-01-31T10:01:00-03:00</dhRecbto><nProt>135240000000001</nProt><cStat>100</cStat></infProt></protMDFe></mdfeProc>";

            var texto = TextoDoPdf(xml.ToPDFByteArray(Documento.MDFe, Orientacao.Retrato, null, false));

            Assert.Contains("JOSE TRANSPORTADOR", texto);
            Assert.Contains("123.456.789-09", texto);
        }

        [Fact]
        public void DuasNFCeIntercaladas_CadaUmaComSeusItens()
        {
            // Two receipts paid by card, both laid out before either is generated, as two requests
            // at once on the server.
            Danfe Criar(string xml)
            {
                var docAux = new IDocAux_NFCe(true);
                var viewModel = docAux.ReadXml(xml.Replace("<detPag><tPag>01</tPag><vPag>845.60</vPag></detPag>",
                    "<detPag><tPag>03</tPag><vPag>845.60</vPag><card><tpIntegra>2</tpIntegra><CNPJ>11222333000181</CNPJ><tBand>01</tBand><cAut>ABC123</cAut></card></detPag>"));
                viewModel.DocAuxiliar = docAux;
                viewModel.Documento = Documento.NFCe;
                viewModel.Orientacao = Orientacao.Continuo_80mm;
                return new Danfe(viewModel);
            }
            string Texto(Danfe danfe)
            {
                danfe.Gerar();
                using (var pdf = new MemoryStream())
                {
                    danfe.Salvar(pdf);
                    return TextoDoPdf(pdf.ToArray());
                }
            }

            using (var a = Criar(XmlNFe("65")))
            using (var b = Criar(XmlNFe("65").Replace("GASOLINA COMUM", "ETANOL HIDRATADO")))
            {
                var textoA = Texto(a);
                var textoB = Texto(b);
                Assert.Contains("GASOLINA COMUM", textoA);
                Assert.DoesNotContain("ETANOL", textoA);
                Assert.Contains("ETANOL HIDRATADO", textoB);
                Assert.Contains("AUT:ABC123", textoB);
            }
        }

        /// <summary>A road CT-e (model 57) with sender and addressee; toma is the taker group of ide.</summary>
        private static string XmlCTe(string toma) => $@"<cteProc versao=""4.00"" xmlns=""http://www.portalfiscal.inf.br/cte""><CTe><infCte versao=""4.00"" Id=""CTe35240112345678000195570010000000011000000019"">
  <ide><mod>57</mod><serie>1</serie><nCT>1</nCT><tpImp>1</tpImp><tpAmb>2</tpAmb><modal>01</modal><tpServ>0</tpServ>{toma}</ide>
  <emit><CNPJ>12345678000195</CNPJ><xNome>TRANSPORTES EMITENTE</xNome></emit>
  <rem><CNPJ>11222333000181</CNPJ><xNome>REMETENTE LTDA</xNome></rem>
  <dest><CNPJ>98765432000198</CNPJ><xNome>DESTINATARIO SA</xNome></dest>
  <vPrest><vTPrest>100.00</vTPrest><vRec>100.00</vRec><Comp><xNome>FRETE</xNome><vComp>100.00</vComp></Comp></vPrest>
  <imp><ICMS><ICMS45><CST>40</CST></ICMS45></ICMS></imp>
  <infCTeNorm><infCarga><vCarga>1500.00</vCarga><proPred>DIESEL</proPred><infQ><cUnid>01</cUnid><tpMed>KG</tpMed><qCarga>1000.0000</qCarga></infQ></infCarga>
    <infModal versaoModal=""4.00""><rodo><RNTRC>12345678</RNTRC></rodo></infModal></infCTeNorm>
</infCte></CTe><protCTe versao=""4.00""><infProt><dhRecbto>2024-01-31T10:01:00-03:00</dhRecbto><nProt>135240000000001</nProt></infProt></protCTe></cteProc>";

        [Fact]
        public void CTe_TomadorVemDoIndicador()
        {
            var porToma3 = new IDocAux_CTe().ReadXml(XmlCTe("<toma3><toma>3</toma></toma3>")).Vm_CTe;
            var porToma4 = new IDocAux_CTe().ReadXml(XmlCTe("<toma4><toma>4</toma><CNPJ>44555666000199</CNPJ><xNome>OUTRO TOMADOR</xNome></toma4>")).Vm_CTe;

            Assert.Equal("DESTINATARIO SA", porToma3.Tomador.RazaoSocial);
            Assert.Equal("OUTRO TOMADOR", porToma4.Tomador.RazaoSocial);
        }

        [Fact]
        public void CTeOS_GeraODacte()
        {
            // A CT-e OS (model 67) has no sender, addressee, shipper or receiver; its taker is toma.
            var xml = @"<cteProc versao=""4.00"" xmlns=""http://www.portalfiscal.inf.br/cte""><CTeOS><infCte versao=""4.00"" Id=""CTe35240112345678000195670010000000011000000019"">
  <ide><mod>67</mod><serie>1</serie><nCT>1</nCT><tpImp>1</tpImp><tpAmb>2</tpAmb><modal>01</modal><tpServ>6</tpServ></ide>
  <emit><CNPJ>12345678000195</CNPJ><xNome>TRANSPORTES EMITENTE</xNome></emit>
  <toma><CNPJ>44555666000199</CNPJ><xNome>TOMADOR DO SERVICO</xNome></toma>
  <vPrest><vTPrest>100.00</vTPrest><vRec>100.00</vRec><Comp><xNome>FRETE</xNome><vComp>100.00</vComp></Comp></vPrest>
  <imp><ICMS><ICMS45><CST>40</CST></ICMS45></ICMS></imp>
</infCte></CTeOS><protCTe versao=""4.00""><infProt><dhRecbto>2024-01-31T10:01:00-03:00</dhRecbto><nProt>135240000000001</nProt></infProt></protCTe></cteProc>";

            var texto = TextoDoPdf(xml.ToPDFByteArray(Documento.CTe, Orientacao.Retrato, null, false));

            Assert.Contains("MODAL RODOVIÁRIO", texto);
            Assert.Contains("TOMADOR DO SERVICO", texto);
        }

        [Fact]
        public void CTeComCartaDeCorrecao_GeraAPaginaDeEventos()
        {
            var docAux = new IDocAux_CTe();
            var viewModel = docAux.ReadXml(XmlCTe("<toma3><toma>3</toma></toma3>"));
            viewModel.DocAuxiliar = docAux;
            viewModel.Documento = Documento.CTe;
            viewModel.Orientacao = Orientacao.Retrato;
            viewModel.Vm_CTe.Eventos.Add(new EventosViewModel { SequenciaEvento = 1, TipoEvento = 110110, Descricao = "Carta de Correcao",
                DataHoraEnvio = new DateTime(2024, 2, 1), Protocolo = "135240000000002", Correcao = "PESO CORRIGIDO" });

            using (var danfe = new Danfe(viewModel))
            using (var pdf = new MemoryStream())
            {
                danfe.Gerar();
                danfe.Salvar(pdf);
                Assert.Contains("PESO CORRIGIDO", TextoDoPdf(pdf.ToArray()));
            }
        }
    }
}

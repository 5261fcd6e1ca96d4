using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FenteDex.BaseModels.DocumentosFiscais.Proxy;
using FenteDex.Library.Extensions;
using FenteDex.Repository.DocumentosFiscais;
using Ionic.Zip;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// Arquivos da exportação de documentos (DocumentosFiscaisRepository.ExportDocumentos) a partir do XML do
    /// protocolo como gravado em dfe10_protocolos (base64 compactado).
    /// </summary>
    public class ExportDocumentosTests
    {
        /// <summary>
        /// The model is inserted into the key, so each model gets its own key and zip entry name.
        /// </summary>
        static string Chave(string mod) => $"35240112345678000195{mod}0010000012341000012345";

        /// <summary>
        /// Xml is stored compressed in base64, the way ExportDocumentos reads it.
        /// </summary>
        static DFExportData Doc(string mod) => new DFExportData { Id = 1, ChaveAcesso = Chave(mod), Xml = $@"<?xml version=""1.0"" encoding=""UTF-8""?>
<nfeProc versao=""4.00"" xmlns=""http://www.portalfiscal.inf.br/nfe""><NFe><infNFe versao=""4.00"" Id=""NFe{Chave(mod)}"">
<ide><cUF>35</cUF><cNF>00001234</cNF><natOp>VENDA</natOp><mod>{mod}</mod><serie>1</serie><nNF>1234</nNF><dhEmi>2024-01-15T10:30:00-03:00</dhEmi><tpNF>1</tpNF><idDest>1</idDest><cMunFG>3550308</cMunFG><tpImp>1</tpImp><tpEmis>1</tpEmis><cDV>5</cDV><tpAmb>1</tpAmb><finNFe>1</finNFe><indFinal>1</indFinal><indPres>1</indPres><procEmi>0</procEmi><verProc>1.0</verProc></ide>
<emit><CNPJ>12345678000195</CNPJ><xNome>AUTO POSTO BOA VIAGEM LTDA</xNome><enderEmit><xLgr>AVENIDA BRASIL</xLgr><nro>1000</nro><xBairro>CENTRO</xBairro><cMun>3550308</cMun><xMun>SAO PAULO</xMun><UF>SP</UF><CEP>01000000</CEP></enderEmit><IE>123456789110</IE><CRT>3</CRT></emit>
<det nItem=""1""><prod><cProd>101</cProd><cEAN>SEM GTIN</cEAN><xProd>GASOLINA COMUM</xProd><NCM>27101259</NCM><CFOP>5656</CFOP><uCom>L</uCom><qCom>40.0000</qCom><vUnCom>5.8900</vUnCom><vProd>235.60</vProd><cEANTrib>SEM GTIN</cEANTrib><uTrib>L</uTrib><qTrib>40.0000</qTrib><vUnTrib>5.8900</vUnTrib><indTot>1</indTot></prod>
<imposto><ICMS><ICMS60><orig>0</orig><CST>60</CST></ICMS60></ICMS></imposto></det>
<total><ICMSTot><vBC>0.00</vBC><vICMS>0.00</vICMS><vProd>235.60</vProd><vNF>235.60</vNF></ICMSTot></total><transp><modFrete>9</modFrete></transp><pag><detPag><tPag>01</tPag><vPag>235.60</vPag></detPag></pag>
</infNFe></NFe><protNFe versao=""4.00""><infProt><tpAmb>1</tpAmb><chNFe>{Chave(mod)}</chNFe><dhRecbto>2024-01-15T10:31:00-03:00</dhRecbto><nProt>135240000012345</nProt><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe></nfeProc>".CompressToBase64() };

        [Fact]
        public void Pdf_UmDocumentoSemCompactar_EoDanfe()
        {
            var pdf = DocumentosFiscaisRepository.ArquivoDocumentos(new List<DFExportData> { Doc("55") }, 2, false);

            // Every PDF file starts with the ASCII bytes %PDF.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
        }

        [Fact]
        public void Compactado_UmArquivoPorChave_PdfDeNFeENFCe_OuXml()
        {
            var docs = new List<DFExportData> { Doc("55"), Doc("65") };

            using (var zip = ZipFile.Read(new MemoryStream(DocumentosFiscaisRepository.ArquivoDocumentos(docs, 2, true))))
            {
                // There is one entry per document, in list order, named key + ".pdf". Model 65
                // also gets a PDF.
                Assert.Equal(new[] { Chave("55") + ".pdf", Chave("65") + ".pdf" }, zip.Entries.Select(a => a.FileName));
                Assert.All(zip.Entries, a => { var s = new MemoryStream(); a.Extract(s); Assert.Equal("%PDF", Encoding.ASCII.GetString(s.ToArray(), 0, 4)); });
            }

            var xml = Encoding.UTF8.GetString(DocumentosFiscaisRepository.ArquivoDocumentos(docs.Take(1).ToList(), 1, false));
            Assert.StartsWith("<?xml", xml);
            // An empty list returns null rather than an empty archive.
            Assert.Null(DocumentosFiscaisRepository.ArquivoDocumentos(new List<DFExportData>(), 2, true));
        }
    }
}

using System;
using System.IO;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    public static class DocumentoAuxiliarExtensions
    {
        /// <summary>
        /// Gera o PDF do documento auxiliar de um XML autorizado, dado puro ou comprimido em base64
        /// (como o servidor o guarda), com o logotipo em base64 (opcional).
        /// </summary>
        public static byte[] ToPDFByteArray(this string xml, Documento documento, Orientacao orientacao, string logoBase64, bool isShowEncerrante)
        {
            // Null, empty and whitespace-only input are rejected before any parsing.
            if (string.IsNullOrWhiteSpace(xml)) throw new ArgumentException("xml");
            // Any input whose first non-blank character is not '<' is treated as compressed base64
            // and decompressed.
            if (!xml.TrimStart().StartsWith("<")) xml = xml.DecompressFromBase64();

            IDocAux docAux;
            switch (documento)
            {
                case Documento.NFe: docAux = new IDocAux_NFe(isShowEncerrante); break;
                case Documento.NFCe: docAux = new IDocAux_NFCe(isShowEncerrante); break;
                case Documento.NFSe: docAux = new IDocAux_NFSe(); break;
                case Documento.Sat: docAux = new IDocAux_CFe(); break;
                case Documento.MDFe: docAux = new IDocAux_MDFe(); break;
                // Any Documento value not listed above is read as a CT-e.
                default: docAux = new IDocAux_CTe(); break;
            }

            var viewModel = docAux.ReadXml(xml);
            // These are set after ReadXml and overwrite anything it put there. They must be in
            // place before Danfe is built, because page construction reads Documento, Orientacao
            // and DocAuxiliar.
            viewModel.DocAuxiliar = docAux;
            viewModel.Documento = documento;
            viewModel.Orientacao = orientacao;

            using (var danfe = new Danfe(viewModel))
            {
                if (!string.IsNullOrWhiteSpace(logoBase64))
                {
                    // Invalid base64 in the logo makes Convert.FromBase64String throw
                    // FormatException. The logo has to be added before Gerar draws the pages.
                    danfe.AdicionarLogoImagem(new MemoryStream(Convert.FromBase64String(logoBase64)));
                }

                danfe.Gerar();
                using (var pdf = new MemoryStream())
                {
                    // Saving comes after Gerar, otherwise the stream would receive a document
                    // without its pages.
                    danfe.Salvar(pdf);
                    return pdf.ToArray();
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using org.pdfclown.documents;
using org.pdfclown.documents.contents.fonts;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Códigos de tpEmis (forma de emissão) da NF-e.
    /// </summary>
    public enum FormaEmissao
    {
        /// <summary>
        /// The values are the tpEmis codes themselves, so they must not be renumbered.
        /// </summary>
        Normal = 1,
        ContingenciaSVCAN = 6,
        ContingenciaSVCRS = 7
    }

    public static class Utils
    {
        public static readonly List<Orientacao> Orientacao80mm = new List<Orientacao> { Orientacao.Continuo_80mm, Orientacao.Continuo_80mmEmA4 };

        public static readonly List<Orientacao> OrientacaoA4 = new List<Orientacao> { Orientacao.Retrato, Orientacao.Paisagem };

        /// <summary>Trechos das informações adicionais que TextoAdicional deixa de fora.</summary>
        public static readonly List<string> keysSearchFieldAdt = new List<string>();

        /// <summary>
        /// T must have a public constructor taking (DanfeViewModel, Estilo). Otherwise Activator
        /// throws MissingMethodException at run time, which the generic constraint cannot catch.
        /// </summary>
        public static T AdicionarBloco<T>(DanfeViewModel viewModel, Estilo estilo) where T : BlocoBase
        {
            return (T)Activator.CreateInstance(typeof(T), viewModel, estilo);
        }

        /// <summary>Estilo em Helvetica com cabeçalhos de campo de 'tamanho' e conteúdo de 'alturaLinha' pontos.</summary>
        public static Estilo CriarEstiloNew(Document documento, bool corFundoPadraoCampo, float tamanho, float alturaLinha)
        {
            // The first font is regular Helvetica and the second is bold, both standard Type 1
            // fonts.
            return new Estilo(
                new StandardType1Font(documento, StandardType1Font.FamilyEnum.Helvetica, false, false),
                new StandardType1Font(documento, StandardType1Font.FamilyEnum.Helvetica, true, false),
                tamanho, alturaLinha);
        }

        /// <summary>Rodapé com a data e hora da impressão.</summary>
        public static ElementoBase CreateRodape(RectangleF retangulo, Fonte fonte)
        {
            // The time is DateTime.Now when the footer is built, so it shows when the document was
            // printed, not when it was issued.
            return new TextStack(retangulo) { AlinhamentoHorizontal = AlinhamentoHorizontal.Direita }
                .AddLine($"Impresso em {DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", Formatador.Cultura)}", fonte);
        }

        /// <summary>Altura (mm) de um texto de linhas de 3 mm com até 'caracteresPorLinha' caracteres.</summary>
        public static float CalculeHeight(string texto, int caracteresPorLinha)
        {
            // Each '\n'-separated line counts length / caracteresPorLinha + 1 rows. A null or
            // empty text gives 1 row and 5, and "abc\ndef" at 60 gives 2 rows and 8.
            // caracteresPorLinha must be positive.
            var linhas = (texto ?? string.Empty).Split('\n').Sum(l => l.Length / caracteresPorLinha + 1);
            return linhas * 3 + 2;
        }

        /// <summary>Valor da propriedade 'campo' do modelo do documento em uso (Vm_NFe, Vm_CTe ...).</summary>
        public static T GetField_VM<T>(DanfeViewModel viewModel, string campo)
        {
            object modelo;
            // Any Documento value not listed, CTe included, reads Vm_CTe. The selected model must
            // not be null.
            switch (viewModel.Documento)
            {
                case Documento.NFe: modelo = viewModel.Vm_NFe; break;
                case Documento.NFCe: modelo = viewModel.Vm_NFCe; break;
                case Documento.NFSe: modelo = viewModel.Vm_NFSe; break;
                case Documento.Sat: modelo = viewModel.Vm_Sat; break;
                case Documento.MDFe: modelo = viewModel.Vm_MDFe; break;
                default: modelo = viewModel.Vm_CTe; break;
            }

            var propriedade = modelo.GetType().GetProperty(campo);
            // An unknown property name gives default(T). A value of another type, such as a long
            // read as int, throws InvalidCastException.
            return propriedade == null ? default(T) : (T)propriedade.GetValue(modelo);
        }

        /// <summary>
        /// A new XmlSerializer is built on every call. XML that does not match T throws
        /// InvalidOperationException.
        /// </summary>
        public static T UnSerializer<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}

/*
 * Defines what a generator of an auxiliary fiscal print document must provide. ReadXml turns XML
 * text into a DanfeViewModel, and the Bloco methods take that model to build the printable blocks
 * and elements. The list properties report which orientations and XML statuses the generator
 * supports.
 */
using System.Collections.Generic;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    public enum PosicaoBloco
    {
        Topo,
        Base
    }

    public enum StatusXML
    {
        Autorizacao,
        Cancelamento,
        Evento
    }

    public enum Orientacao
    {
        /// <summary>
        /// The Description text serves as the display label; the explicit numbers put the two
        /// continuous 80mm layouts at 2 and 3.
        /// </summary>
        [System.ComponentModel.Description("Retrato")]
        Retrato = 0,

        [System.ComponentModel.Description("Paisagem")]
        Paisagem = 1,

        [System.ComponentModel.Description("80mm")]
        Continuo_80mm = 2,

        [System.ComponentModel.Description("80mm em A4")]
        Continuo_80mmEmA4 = 3
    }

    public interface IDocAux
    {
        List<Orientacao> OrientacaosDisponiveis { get; }

        List<StatusXML> XmlsDisponiveis { get; }

        BaseDocAux BaseDoc { get; }
        bool IsExist_Evento { get; }

        List<BlocoBase> Bloco_Todos(DanfeViewModel viewModel);
        BlocoBase Bloco_Canhoto(DanfeViewModel viewModel);
        ElementoBase Bloco_Produtos(DanfeViewModel viewModel);
        ElementoBase Bloco_Eventos(DanfeViewModel viewModel);

        DanfeViewModel ReadXml(string xml);

    }
}

/*
 * Maps TipoDocumentoEnum values to the XML namespace and element names used when reading fiscal
 * documents. Each lookup is a switch that returns an empty string for any value it does not list.
 * CTe and CTeOs share the same namespace, protocol, event and root names and differ only in the
 * document element name. Calling the lookups together gives a full set of names for one type: DFe
 * yields namespace .../nfe, root nfeProc, document NFe, protocol protNFe and event procEventoNFe.
 */
using System.Xml.Linq;
using FenteDex.Library.Enumerations;

namespace FenteDex.Library.BaseObjects
{

    public static class NamespacesDFe
    {
        public const string Namespace_DFe = "http://www.portalfiscal.inf.br/nfe";
        public const string Namespace_CTe = "http://www.portalfiscal.inf.br/cte";
        public const string Namespace_MDFe = "http://www.portalfiscal.inf.br/mdfe";
        public const string Namespace_NFSe = "http://www.centi.com.br/files/nfse.xsd";
        public const string Namespace_CFe = "";

        /// <summary>
        /// Obter namespace de acordo com o documento.
        /// </summary>
        public static string GetNamespace(TipoDocumentoEnum doc)
        {
            switch (doc)
            {
                case TipoDocumentoEnum.DFe:
                    return Namespace_DFe;
                case TipoDocumentoEnum.CTe:
                case TipoDocumentoEnum.CTeOs:
                    return Namespace_CTe;
                case TipoDocumentoEnum.MDFe:
                    return Namespace_MDFe;
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Obter namespace de acordo com o documento.
        /// </summary>
        public static XNamespace GetNamespaceX(TipoDocumentoEnum doc)
        {
            // Each string returned here converts implicitly to XNamespace. The empty default
            // becomes XNamespace.None, so an XName built from it has no namespace.
            switch (doc)
            {
                case TipoDocumentoEnum.DFe:
                    return Namespace_DFe;
                case TipoDocumentoEnum.CTe:
                case TipoDocumentoEnum.CTeOs:
                    return Namespace_CTe;
                case TipoDocumentoEnum.MDFe:
                    return Namespace_MDFe;
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Obter segundo elemento de acordo com o documento.
        /// </summary>
        public static string GetElement_Protocolo(TipoDocumentoEnum doc)
        {
            // Protocol element name. CTe and CTeOs both give protCTe.
            switch (doc)
            {
                case TipoDocumentoEnum.DFe:
                    return "protNFe";
                case TipoDocumentoEnum.CTe:
                case TipoDocumentoEnum.CTeOs:
                    return "protCTe";
                case TipoDocumentoEnum.MDFe:
                    return "protMDFe";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Obter primeiro elemento de acordo com o documento.
        /// </summary>
        public static string GetElement_Doc(TipoDocumentoEnum doc)
        {
            // This is the only lookup where CTeOs differs from CTe: it gives "CTeOS" instead of
            // "CTe".
            switch (doc)
            {
                case TipoDocumentoEnum.DFe:
                    return "NFe";
                case TipoDocumentoEnum.CTe:
                    return "CTe";
                case TipoDocumentoEnum.CTeOs:
                    return "CTeOS";
                case TipoDocumentoEnum.MDFe:
                    return "MDFe";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Obter primeiro elemento do resultado de eventos SEFAZ de acordo com o documento.
        /// </summary>
        public static string GetElement_Evento(TipoDocumentoEnum doc)
        {
            // Event result element name. It shares the CTe/CTeOs grouping used by the namespace
            // and protocol lookups.
            switch (doc)
            {
                case TipoDocumentoEnum.DFe:
                    return "procEventoNFe";
                case TipoDocumentoEnum.CTe:
                case TipoDocumentoEnum.CTeOs:
                    return "procEventoCTe";
                case TipoDocumentoEnum.MDFe:
                    return "procEventoMDFe";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Obter o elemento raiz de acordo com o documento.
        /// </summary>
        public static string GetElement_Root(TipoDocumentoEnum doc)
        {
            // Root element name. For example, MDFe gives mdfeProc, matching GetElement_Doc's MDFe
            // and GetElement_Protocolo's protMDFe.
            switch (doc)
            {
                case TipoDocumentoEnum.DFe:
                    return "nfeProc";
                case TipoDocumentoEnum.CTe:
                case TipoDocumentoEnum.CTeOs:
                    return "cteProc";
                case TipoDocumentoEnum.MDFe:
                    return "mdfeProc";
                default:
                    return string.Empty;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    /// <summary>
    /// The MDF-e itself (element MDFe): its data in infMDFe and the QR code in infMDFeSupl.
    /// </summary>
    [Serializable()]
    [XmlRoot("MDFe", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
    public class MDFeRoot
    {
        [XmlElement("infMDFe")]
        public MDFeDados Dados { get; set; }

        [XmlElement("infMDFeSupl")]
        public MDFeInfSupl InfSuplementar { get; set; }
    }

    /// <summary>
    /// infMDFe, in the order of the MDF-e 3.00 layout.
    /// </summary>
    public class MDFeDados
    {
        [XmlAttribute("versao")]
        public string Versao { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlElement("ide")]
        public Identificacao Identificacao { get; set; }

        [XmlElement("emit")]
        public Emitente Emitente { get; set; }

        [XmlElement("infModal")]
        public InformacoesModal InformacaoModal { get; set; }

        [XmlElement("infDoc")]
        public InformacoesDocumentos InformacaoDocumentos { get; set; }

        [XmlElement("seg")]
        public List<Seguro> Seguro { get; set; }

        [XmlElement("tot")]
        public Totalizador Totalizacao { get; set; }
    }

    public class Identificacao
    {
        [XmlElement("tpAmb")]
        public string Ambiente { get; set; }

        [XmlElement("tpEmit")]
        public string TipoEmitente { get; set; }

        [XmlElement("mod")]
        public string Modelo { get; set; }

        [XmlElement("serie")]
        public string Serie { get; set; }

        [XmlElement("nMDF")]
        public string Numero { get; set; }

        [XmlElement("modal")]
        public string Modalidade { get; set; }

        [XmlElement("dhEmi")]
        public string DataHoraEmissao { get; set; }

        [XmlElement("verProc")]
        public string VersaoProcesso { get; set; }

        [XmlElement("UFIni")]
        public string UfCarregamento { get; set; }

        [XmlElement("UFFim")]
        public string UfDescarregamento { get; set; }

        /// <summary>
        /// Getter-only, so the serializer skips it; names the modal code for display.
        /// </summary>
        public string NomeModalidade
        {
            get
            {
                switch (Modalidade)
                {
                    case "1": return "Rodoviário";
                    case "2": return "Aéreo";
                    case "3": return "Aquaviário";
                    case "4": return "Ferroviário";
                    default: return Modalidade;
                }
            }
        }
    }

    public class Emitente
    {
        [XmlElement("CNPJ")]
        public string Cnpj { get; set; }

        [XmlElement("CPF")]
        public string Cpf { get; set; }

        [XmlElement("IE")]
        public string InscricaoEstadual { get; set; }

        [XmlElement("xNome")]
        public string RazaoSocial { get; set; }

        [XmlElement("enderEmit")]
        public EnderecoEmitente Endereco { get; set; }
    }

    public class EnderecoEmitente
    {
        [XmlElement("xLgr")]
        public string Logradouro { get; set; }

        [XmlElement("nro")]
        public string Numero { get; set; }

        [XmlElement("xBairro")]
        public string Bairro { get; set; }

        [XmlElement("xMun")]
        public string NomeMunicipio { get; set; }

        [XmlElement("CEP")]
        public string Cep { get; set; }

        [XmlElement("UF")]
        public string Uf { get; set; }

        [XmlElement("fone")]
        public string Telefone { get; set; }
    }

    /// <summary>
    /// infModal: only the road modal (rodo) is mapped, so ModalTransporte is a ModalRodoviario or
    /// null.
    /// </summary>
    public class InformacoesModal
    {
        [XmlElement("rodo", typeof(ModalRodoviario))]
        public object ModalTransporte { get; set; }
    }

    public class ModalRodoviario
    {
        [XmlElement("infANTT")]
        public AgenciaReguladora InfAgenciaReguladora { get; set; }

        [XmlElement("veicTracao")]
        public VeiculoTracao VeiculoTracao { get; set; }

        [XmlElement("veicReboque")]
        public VeiculoReboque VeiculoReboque { get; set; }
    }

    public class AgenciaReguladora
    {
        public string RNTRC { get; set; }

        [XmlElement("valePed")]
        public ValePedagio ValePedagio { get; set; }

        [XmlElement("infContratante")]
        public List<Contratante> InfContratante { get; set; }
    }

    public class ValePedagio
    {
        [XmlElement("disp")]
        public List<DispositivoPedagio> disp { get; set; }
    }

    public class DispositivoPedagio
    {
        [XmlElement("CNPJForn")]
        public string CnpjFornecedora { get; set; }

        [XmlElement("CNPJPg")]
        public string CnpjPagamento { get; set; }

        [XmlElement("CPFPg")]
        public string CpfPagamento { get; set; }

        [XmlElement("nCompra")]
        public string NumeroComprovanteCompra { get; set; }
    }

    public class Contratante
    {
        [XmlElement("CPF")]
        public string Cpf { get; set; }

        [XmlElement("CNPJ")]
        public string Cnpj { get; set; }
    }

    public class InformacoesDocumentos
    {
        [XmlElement("infMunDescarga")]
        public List<MunicipioDescarga> MunicipioDescarga { get; set; }
    }

    public class MunicipioDescarga
    {
        [XmlElement("cMunDescarga")]
        public string Codigo { get; set; }

        [XmlElement("xMunDescarga")]
        public string Nome { get; set; }

        [XmlElement("infCTe")]
        public List<DocumentoCTe> CTes { get; set; }

        [XmlElement("infNFe")]
        public List<DocumentoNFe> Nfes { get; set; }

        [XmlElement("infMDFeTransp")]
        public List<DocumentoMDFe> Mdfes { get; set; }
    }

    public class DocumentoCTe
    {
        [XmlElement("chCTe")]
        public string ChaveAcesso { get; set; }
    }

    public class DocumentoNFe
    {
        [XmlElement("chNFe")]
        public string ChaveAcesso { get; set; }
    }

    public class DocumentoMDFe
    {
        [XmlElement("chMDFe")]
        public string ChaveAcesso { get; set; }
    }

    public class infLocalCarrega
    {
    }

    public class infLocalDescarrega
    {
    }
}

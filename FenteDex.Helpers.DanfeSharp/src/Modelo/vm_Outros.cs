using System;
using System.Collections.Generic;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo
{
    /// <summary>
    /// Dados do CT-e.
    /// </summary>
    public class vm_CTe
    {
        public string ChaveAcesso { get; set; }
        public string Modelo { get; set; }
        public int Numero { get; set; }
        public int Serie { get; set; }
        public string NaturezaOperacao { get; set; }
        public string TipoServico { get; set; }
        public string TipoCTe { get; set; }
        public string Modal { get; set; }
        public string IdModal { get; set; }
        public bool IsIndicadorCteGlobalizado { get; set; }
        public string Prestacao_Origem { get; set; }
        public string Prestacao_Destino { get; set; }
        public string Protocolo { get; set; }
        public DateTime? DataHoraEmissao { get; set; }
        public DateTime? DataHoraRecebimento { get; set; }
        public DateTime? DataHoraContingencia { get; set; }
        public string UrlConsultaChaveAcesso { get; set; }
        public string UrlConsultaQrCode { get; set; }
        public string UsoExclusivoEmissor { get; set; }
        public string ReservadoAoFisco { get; set; }
        public string Observacoes { get; set; }
        public string ProdutoPredominante { get; set; }
        public string OutrasCaractDaCarga { get; set; }
        public double ValorDaCarga { get; set; }
        public double ValorDoServico { get; set; }
        public double ValorReceber { get; set; }
        public string SubstituicaoTributaria { get; set; }
        public double BC_Icms { get; set; }
        public double Aliq_Icms { get; set; }
        public double Valor_Icms { get; set; }
        public double Reducao_BC_Icms { get; set; }
        public double ST_Icms { get; set; }
        public string RNTC { get; set; }
        public string TomadorServico { get; set; }
        public EmpresaViewModel Emitente { get; set; }
        public EmpresaViewModel Remetente { get; set; }
        public EmpresaViewModel Destinatario { get; set; }
        public EmpresaViewModel Expedidor { get; set; }
        public EmpresaViewModel Recebedor { get; set; }
        public EmpresaViewModel Tomador { get; set; }
        public List<QuantidadeValorViewModel> CargaQtdes { get; set; }
        public List<QuantidadeValorViewModel> ComposicaoServico { get; set; }
        public List<DocumentoViewModel> Documentos { get; set; }
        public List<EventosViewModel> Eventos { get; set; }

        /// <summary>
        /// Every party starts as an empty EmpresaViewModel. A CT-e without an expedidor, recebedor
        /// or separate tomador still gives empty address lines instead of failing on null.
        /// </summary>
        public vm_CTe()
        {
            Emitente = new EmpresaViewModel();
            Remetente = new EmpresaViewModel();
            Destinatario = new EmpresaViewModel();
            Expedidor = new EmpresaViewModel();
            Recebedor = new EmpresaViewModel();
            Tomador = new EmpresaViewModel();
            // The lists start empty, so a CT-e with no cargo quantities, service components,
            // documents or events iterates nothing.
            CargaQtdes = new List<QuantidadeValorViewModel>();
            ComposicaoServico = new List<QuantidadeValorViewModel>();
            Documentos = new List<DocumentoViewModel>();
            Eventos = new List<EventosViewModel>();
        }
    }

    /// <summary>
    /// Dados do MDF-e.
    /// </summary>
    public class vm_MDFe
    {
        public string ChaveAcesso { get; set; }
        public string Modelo { get; set; }
        public long Numero { get; set; }
        public long Serie { get; set; }
        public string Modal { get; set; }
        public string IdModal { get; set; }
        public string UFCargamento { get; set; }
        public string UFDescargamento { get; set; }
        public string Protocolo { get; set; }
        public DateTime? DataHoraEmissao { get; set; }
        public DateTime? DataHoraRecebimento { get; set; }
        public string Observacoes { get; set; }
        public string Seguros { get; set; }
        public double PesoTotal { get; set; }
        public double ValorTotal { get; set; }
        public string UrlConsultaQrCode { get; set; }
        public EmpresaViewModel Emitente { get; set; }
        public List<DocumentoViewModel> Documentos { get; set; }
        /// <summary>
        /// Vehicle data is held in TransportadoraViewModel, so Placa, VeiculoUf and TipoVeiculo
        /// carry it.
        /// </summary>
        public List<TransportadoraViewModel> Modal_Rodoviario_Veiculos { get; set; }
        public List<EmpresaViewModel> Modal_Rodoviario_Condutores { get; set; }
        public List<EmpresaViewModel> Modal_Rodoviario_Contratantes { get; set; }
        public List<EmpresaViewModel> Modal_Rodoviario_Pedagios { get; set; }

        /// <summary>
        /// All lists start empty. A road MDF-e without drivers, contracting parties or tolls
        /// iterates nothing instead of failing.
        /// </summary>
        public vm_MDFe()
        {
            Emitente = new EmpresaViewModel();
            Documentos = new List<DocumentoViewModel>();
            Modal_Rodoviario_Veiculos = new List<TransportadoraViewModel>();
            Modal_Rodoviario_Condutores = new List<EmpresaViewModel>();
            Modal_Rodoviario_Contratantes = new List<EmpresaViewModel>();
            Modal_Rodoviario_Pedagios = new List<EmpresaViewModel>();
        }
    }

    /// <summary>
    /// Dados da NFS-e.
    /// </summary>
    public class vm_NFSe
    {
        public long NfNumero { get; set; }
        /// <summary>
        /// Held as text, unlike the numeric series of the NFC-e, so a non-numeric series keeps its
        /// form.
        /// </summary>
        public string NfSerie { get; set; }
        public string NfCodigoVerificacao { get; set; }
        public DateTime? DataHoraEmissao { get; set; }
        public string InformacoesAdicionaisFisco { get; set; }
        public string InformacoesComplementares { get; set; }
        public string UrlConsultaQrCode { get; set; }
        public EmpresaViewModel Emitente { get; set; }
        public EmpresaViewModel Destinatario { get; set; }
        public CalculoImpostoViewModel CalculoImposto { get; set; }
        public CalculoIssqnViewModel CalculoIssqn { get; set; }
        public List<ProdutoViewModel> Produtos { get; set; }

        /// <summary>
        /// Every sub-model and the item list start non-null. The new CalculoIssqnViewModel has
        /// Mostrar false and all its values null.
        /// </summary>
        public vm_NFSe()
        {
            Emitente = new EmpresaViewModel();
            Destinatario = new EmpresaViewModel();
            CalculoImposto = new CalculoImpostoViewModel();
            CalculoIssqn = new CalculoIssqnViewModel();
            Produtos = new List<ProdutoViewModel>();
        }
    }
}

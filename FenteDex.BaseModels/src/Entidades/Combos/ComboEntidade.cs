/*
 * A flat company record, not derived from EntityBase, that gathers the fields a company selection
 * carries: identifiers, fiscal series and limits, default stock settings, service URLs, behaviour
 * flags, and one Endereco and one Telefone.
 */
using System;
using FenteDex.BaseModels.Cadastros;
namespace FenteDex.BaseModels.Entidades.Combos
{
    public class ComboEntidade
    {
        /// <summary>
        /// Id and HoldingId are strings here, while the other ids in this class are ints.
        /// </summary>
        public String Id { get; set; }
        public String Alias { get; set; }
        public string AmbienteHomologacaoDFe { get; set; }
        public int CidadeId { get; set; }
        public string Codigo { get; set; }
        public int ContaControleId { get; set; }
        public string CRT { get; set; }
        public string Descricao { get; set; }
        public int DfePendentes { get; set; }
        public string EstoquePadraoEntrada { get; set; }
        public string EstoquePadraoSaida { get; set; }
        /// <summary>
        /// These boolean switches are false whenever a value is not set.
        /// </summary>
        public Boolean FechamentoCaixaCego { get; set; }
        public Boolean ForcaEmissaoDFe { get; set; }
        public String HoldingId { get; set; }
        public string IE { get; set; }
        public decimal LimiteComIdentNfce { get; set; }
        public decimal LimiteSemIdentNfce { get; set; }
        public string Logo { get; set; }
        public String Matricula { get; set; }
        public String MqUrl { get; set; }
        public Boolean NaoValidarCPFCNPJ { get; set; }
        public String Nome { get; set; }
        public String NomeFantasia { get; set; }
        public int RamoAtividadeId { get; set; }
        public String ReportServerUrl { get; set; }
        public String SerieCTe { get; set; }
        public String SerieMDFe { get; set; }
        public String SerieNFe { get; set; }
        public String SerieNFCe { get; set; }
        public String SpedUrl { get; set; }
        public Boolean ValidarSangrias { get; set; }
        public Boolean VincularClienteSomenteEmpresaAtiva { get; set; }
        /// <summary>
        /// Only a single address and a single phone are carried, not collections as in
        /// AtivacaoEmpresaInfo.
        /// </summary>
        public Endereco Endereco { get; set; }
        public Telefone Telefone { get; set; }
    }
}

/*
 * Holds an Entidade's fiscal settings: PIS/COFINS rates, tax regime, certificate, CSC pairs for
 * homologation and production, and document series. GetSqlQuery supplies the SELECT that loads
 * them from ent03_parametrosfiscais.
 */
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class EntidadeParametroFiscal : EntityBase
  {
    /// <summary>
    /// GetSqlQuery fills this from ep.ent01_id, so it carries the owning Entidade's id.
    /// </summary>
    public Guid Id { get; set; }
    /// <summary>
    /// GetSqlQuery does not select DfePendentes, AliquotaIRRF_DerivComb or AliquotaIRRF_Outros, so
    /// they keep their defaults (0 and null) when loaded that way.
    /// </summary>
    public int DfePendentes { get; set; }
    public decimal? AliquotaCofins { get; set; }
    public decimal? AliquotaIRRF_DerivComb { get; set; }
    public decimal? AliquotaIRRF_Outros { get; set; }
    public decimal? AliquotaPis { get; set; }
    public int? AliquotaSimplesNacionalID { get; set; }
    /// <summary>
    /// Decides which CSC pair applies. Entidade.GetEmpresaInfoSqlQuery uses
    /// ent03_ambientehomologacaodfe to return only the homologation pair when it is 1 and only the
    /// production pair otherwise, whereas GetSqlQuery returns all four columns.
    /// </summary>
    public bool AmbienteHomologacaoDFe { get; set; }
    public string Certificado { get; set; }
    public string CertificadoSenha { get; set; }
    public DateTime? CertificadoValidade { get; set; }
    public int? CNAE { get; set; }
    public string ContribuicaoApurada { get; set; }
    public bool ContribuinteICMS { get; set; }
    public string CreditoComum { get; set; }
    public string CRT { get; set; }
    public string CSCIdHomologacao { get; set; }
    public string CSCIdProducao { get; set; }
    public string CSCNumeroHomologacao { get; set; }
    public string CSCNumeroProducao { get; set; }
    public bool EnvioUnificadoXML { get; set; }
    public bool ISS { get; set; }
    public string LogoImpressao { get; set; }
    public bool PermitirAlterarModeloDFeNaVenda { get; set; }
    public bool PermitirNotaFiscalEntrada { get; set; }
    public string SerieCTe { get; set; }
    public string SerieMDFe { get; set; }
    public string SerieNFe { get; set; }
    public string SerieNFCe { get; set; }
    public bool DFeServicoAssincrono { get; set; }
    public string ModeloDFePadrao { get; set; }
    public string TributacaoPisCofins { get; set; }
    public virtual AliquotaSimplesNacional AliquotaSimplesNacional { get; set; }
    public virtual Entidade Entidade { get; set; }
    
    /// <summary>
    /// Returns the query ending at its FROM with a trailing space and no filter, so the caller
    /// appends the WHERE that picks the wanted entity's row.
    /// </summary>
    public static string GetSqlQuery()
    {
      var query = "SELECT ep.ent01_id Id, ep.ent03_aliquotacofins AliquotaCofins, ep.ent03_aliquotapis AliquotaPis, ep.aux12_id AliquotaSimplesNacionalID, ";
      query += "ep.ent03_certificado Certificado, ep.ent03_certificadosenha CertificadoSenha, ep.ent03_certificadovalidade CertificadoValidade, ep.ent03_cnae CNAE, ep.ent03_contribuicaoapurada ContribuicaoApurada, ep.ent03_contribuinteicms ContribuinteICMS, ";
      query += "ep.ent03_creditocomum CreditoComum, ep.ent03_crt CRT ";
      query += ", ep.ent03_cscidhomologacao CSCIdHomologacao, ep.ent03_cscidproducao CSCIdProducao, ep.ent03_cscnumerohomologacao CSCNumeroHomologacao, ep.ent03_cscnumeroproducao CSCNumeroProducao, ep.ent03_enviounificadoxml EnvioUnificadoXML, ep.ent03_iss ISS, ep.ent03_logoimpressao LogoImpressao, ep.ent03_modelodfepadrao ModeloDFePadrao, ep.ent03_permitiralterarmodelodfenavenda PermitirAlterarModeloDFeNaVenda, ep.ent03_permitirnotafiscalentrada PermitirNotaFiscalEntrada, ep.ent03_seriecte SerieCTe, ep.ent03_seriemdfe SerieMDFe, ep.ent03_serienfe SerieNFe, ep.ent03_serienfce SerieNFCe, ep.ent03_dfeservicoassincrono DFeServicoAssincrono, ep.ent03_tributacaopiscofins TributacaoPisCofins, ep.ent03_ambientehomologacaodfe AmbienteHomologacaoDFe ";
      query +=  "FROM ent03_parametrosfiscais ep ";
      return query;
    }
  }
}

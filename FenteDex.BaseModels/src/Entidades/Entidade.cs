/*
 * Models a party record that addresses, contacts, documents, fiscal parameters, stock and many
 * relationship collections attach to. Besides the mapped columns, it carries a lazily resolved
 * principal Endereco, unmapped terminal status flags and balance values. Two static builders
 * produce SQL Server text. One lists entities with their principal address embedded as JSON. The
 * other returns company settings as a JSON array and leaves {0}, {1} and {2} in the text for the
 * caller to fill before running it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class Entidade : EntityBase
  {
    /// <summary>
    /// Backing field for Endereco. Once it is set or resolved it is kept, so later changes to
    /// Enderecos do not alter it.
    /// </summary>
    private Endereco _endereco;
    public bool Bloqueado { get; set; }
    public List<Entidades.Lists.ClienteList> ClientesVinculados { get; set; }
    public ContaCorrenteInfo ContaControle { get; set; }
    public Guid EmpresaAtivaId { get; set; }
    public Endereco Endereco
    {
      get
      {
        // Resolution happens only while nothing is cached and Enderecos has an element. With
        // Enderecos null or empty the getter returns null and tries again on the next read.
        if (_endereco == null && Enderecos != null && Enderecos.FirstOrDefault() != null)
          _endereco = Enderecos.FirstOrDefault(e => e.Principal) ?? Enderecos.FirstOrDefault();

        return _endereco;
      }
      // Assigning null clears the cache, so the next read re-resolves from Enderecos.
      set { _endereco = value; }
    }
    public string ErroConsultaCpfCnpj { get; set; }
    public string PlanoContasCCId { get; set; }
    public bool RecolheIrrf { get; set; }
    public decimal SaldoCredor { get; set; }
    public REL01_ENT01XTIP01 TipoEntidade { get; set; }
    /// <summary>
    /// TEF and web-service status the terminal reads (PosCardRepository); no column holds them.
    /// </summary>
    [NotMapped] public bool StatusCielo { get; set; }
    [NotMapped] public bool StatusTEF_ConceitoTodos { get; set; }
    [NotMapped] public bool StatusTEF_Pafi { get; set; }
    [NotMapped] public bool StatusTEF_Rede { get; set; }
    [NotMapped] public bool StatusTEF_Software { get; set; }
    [NotMapped] public string EndWebService { get; set; }
    [NotMapped] public bool ConsumidorFinal { get; set; }

    public Guid Id { get; set; }
    public string Alias { get; set; }
    public bool AtividadeRural { get; set; }
    public bool BloquearAlteracaoPorGrupo { get; set; }
    public bool ClienteEspecial { get; set; }
    public bool ClienteEspecialNaoUsoADVenda { get; set; }
    public string CnpjParceiroTEF { get; set; }
    public string Codigo { get; set; }
    public Guid? ContadorId { get; set; }
    public DateTime? DataAlteracao { get; set; }
    public DateTime DataCadastro { get; set; }
    public bool EmitirNF { get; set; }
    public bool ExigirNotificacaoVendaNoEmail { get; set; }
    public bool ExigirNotificacaoFaturaNoEmail { get; set; }
    public bool ForcarIdentificacaoVeiculoVendas { get; set; }
    public bool FornecerDadosVendaNominalNoPDV { get; set; }
    public Guid? GrupoId { get; set; }
    public bool HabilitaAssinaturaDigital { get; set; }
    public string IDARI { get; set; }
    public string IDAtividadeEconomica { get; set; }
    public string IdIntegracao { get; set; }
    public string IDInstalacaoANP { get; set; }
    public bool ImpedirPropagacaoGrupoClientes { get; set; }
    public bool Inadimplente { get; set; }
    public decimal JurosTaxa { get; set; }
    public string LogoEmpresa { get; set; }
    public string Matricula { get; set; }
    public bool NaoAdicionarListaNegra { get; set; }
    public bool NaoParticipaBonificacao { get; set; }
    public string Nome { get; set; }
    public string NomeFantasia { get; set; }
    public string Observacao { get; set; }
    public bool PossuiLimiteCredito { get; set; }
    public int? RamoAtividadeId { get; set; }
    public decimal RendaMensal { get; set; }
    public Guid? ResponsavelId { get; set; }
    public bool SimplesNacional { get; set; }
    public string Site { get; set; }
    public string TipoPessoa { get; set; }
    public Guid? UsuarioAlteracaoId { get; set; }
    public Guid UsuarioCadastroId { get; set; }
    public bool UtilizaJurosComposto { get; set; }
    public bool ValorPersonalizadoSetaBico { get; set; }
    public virtual ICollection<GuardaDocumento> Arquivos { get; set; }
    public virtual ICollection<AutorizadoDownloadNFe> AutorizadosDownloadsNFe { get; set; }
    public virtual ICollection<Brinde> Brindes { get; set; }
    public virtual ICollection<REL20_CAD10xENT01> Campanhas { get; set; }
    public virtual ICollection<Cartao> Cartoes { get; set; }
    public virtual ICollection<ContaCorrente> ContasCorrentes { get; set; }
    public virtual ICollection<ContadorConta> ContadorContas { get; set; }
    public virtual DadoPessoaFisica DadoPessoaFisica { get; set; }
    public virtual ICollection<Dependente> Dependentes { get; set; }
    public virtual DFDistribuicaoInfo DFDistribuicaoInfo { get; set; }
    public virtual ICollection<EntidadeDocumento> Documentos { get; set; }
    public virtual ICollection<Email> Emails { get; set; }
    /// <summary>
    /// EMPxCLIxGRP_Clientes and EMPxCLIxGRP_Grupos share the REL22_CLIxGRP element type, as do the
    /// two REL36 collections below, so each of the pair has to be bound to a different foreign key
    /// in the model configuration.
    /// </summary>
    public virtual ICollection<REL22_CLIxGRP> EMPxCLIxGRP_Clientes { get; set; }
    public virtual ICollection<REL22_CLIxGRP> EMPxCLIxGRP_Grupos { get; set; }
    public virtual ICollection<Endereco> Enderecos { get; set; }
    /// <summary>
    /// Entidade refers to itself here: EntidadeContador, EntidadeResponsavel, Grupo and the
    /// EntidadesContadores and EntidadesResponsaveis collections all hold Entidade values.
    /// </summary>
    public virtual Entidade EntidadeContador { get; set; }
    public virtual Entidade EntidadeResponsavel { get; set; }
    public virtual ICollection<Entidade> EntidadesContadores { get; set; }
    public virtual ICollection<Entidade> EntidadesResponsaveis { get; set; }
    public virtual ICollection<Estoque> Estoques { get; set; }
    public virtual ICollection<REL36_ENT01XExcecoesRelacionamentos> ExcecoesRelacionada { get; set; }
    public virtual ICollection<REL36_ENT01XExcecoesRelacionamentos> ExcecoesRelacionamentos { get; set; }
    public virtual Funcionario Funcionario { get; set; }
    public virtual Entidade Grupo { get; set; }
    public virtual Inadimplente Inadimplentes { get; set; }
    public virtual ICollection<DVNegociacaoAD> NegociacoesAD { get; set; }
    public virtual EntidadeParametroFiscal ParametroFiscal { get; set; }
    public virtual ParametroEmpresa ParametrosEmpresa { get; set; }
    public virtual ICollection<REL09_PRD01XENT01> Produtos { get; set; }
    public virtual ICollection<ProdutoValorPersonalizado> ProdutosValoresPersonalizados { get; set; }
    public virtual Auxiliares.RamoAtividade RamoAtividade { get; set; }
    public virtual ICollection<Referencia> Referencias { get; set; }
    public virtual ICollection<REL01_ENT01XTIP01> TiposEntidade { get; set; }
    public virtual ICollection<Telefone> Telefones { get; set; }
    public virtual Usuario UsuarioAlteracao { get; set; }
    public virtual Usuario UsuarioCadastro { get; set; }
    public virtual ICollection<Veiculo> Veiculos { get; set; }
    /// <summary>
    /// Builds a listing query over ent01_entidades with code, name, email, phone and the principal
    /// address nested as JSON. The text ends after the joins, ready for a WHERE.
    /// </summary>
    public static string GetEntidadeSqlQuery()
    {
      // JSON_QUERY around the FOR JSON subquery makes SQL Server embed the address as a JSON
      // object rather than an escaped string.
      var query = "SELECT ee.ent01_codigo Codigo, ce.cad04_endereco Email, ee.ent01_id EntidadeId, JSON_QUERY((";
      query += Endereco.GetSqlQuery(false);
      // The appended WHERE expects Endereco.GetSqlQuery(false) to end with a FROM that aliases the
      // address table as ce. WITHOUT_ARRAY_WRAPPER returns the principal address as an object
      // rather than an array.
      query += "WHERE ce.ent01_id = ee.ent01_id AND ce.cad02_principal = 1 FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Endereco, cend.cad02_id EnderecoId, ee.ent01_nome Nome, ct.cad03_numero Telefone FROM dbo.ent01_entidades ee ";
      // The address join is INNER and is not limited to the principal address, so entities without
      // any address drop out. Rows multiply by address, email and phone counts: 2 addresses, 2
      // emails and 1 phone give 4 rows for one entity.
      query += "INNER JOIN dbo.cad02_enderecos cend ON cend.ent01_id = ee.ent01_id LEFT JOIN dbo.cad04_emails ce ON ce.ent01_id = ee.ent01_id LEFT JOIN dbo.cad03_telefones ct ON ct.ent01_id = ee.ent01_id ";
      return query;
    }
    /// <summary>
    /// Returns company settings whose final result is a JSON array ordered by
    /// ee.ent01_nomeFantasia, and resolves {large_info} here. {0}, {1} and {2} stay in the text for
    /// the caller: {0} after the last join, {1} after the WHERE filters and {2} after FOR JSON
    /// PATH.
    /// </summary>
    public static string GetEmpresaInfoSqlQuery(bool includelargeinfo = true, bool isHolding = false)
    {
      // Id and the other GUID columns are lowercased as text. The {large_info} marker sits between
      // AmbienteHomologacaoDFe and Codigo.
      var query = "SELECT LOWER(ee.ent01_id) Id, spe.sis08_aberfechautocaixatesouraria AberFechAutoCaixaTesouraria, ee.ent01_alias Alias, ep.ent03_aliquotacofins AliquotaCofins, ep.ent03_aliquotapis AliquotaPis, ep.ent03_ambientehomologacaodfe AmbienteHomologacaoDFe{large_info}, ee.ent01_codigo Codigo, JSON_QUERY((";
      query += Financeiro.ContaCorrente.GetSimpleSqlQuery();
      // ContaControle nests the account named by rex.fin07_controleid as a JSON object. The CSC id
      // and number come from the homologation columns when ent03_ambientehomologacaodfe is 1 and
      // from the production columns otherwise, so one pair matches the active environment.
      query += " WHERE fc.fin07_id = rex.fin07_controleid FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) ContaControle, rex.fin07_controleid ContaControleId, ep.ent03_crt CRT, IIF(ep.ent03_ambientehomologacaodfe = 1, ep.ent03_cscidhomologacao, ep.ent03_cscidproducao) CSCId, IIF(ep.ent03_ambientehomologacaodfe = 1, ep.ent03_cscnumerohomologacao, ep.ent03_cscnumeroproducao) CSCNumero, spe.sis08_emailclientid EmailClientId, spe.sis08_emailclientsecret EmailClientSecret, spe.sis08_emailendereco EmailEndereco, spe.sis08_emailjsonkey EmailJsonKey, spe.sis08_emailjsonkeyNome EmailJsonKeyNome, spe.sis08_emailsmtp EmailSmtp, spe.sis08_emailsmtpPorta EmailSmtpPorta, spe.sis08_emailsenha EmailSenha, JSON_QUERY((";
      query += Endereco.GetSqlQuery(false);
      // This string.Format consumes {0} only within this fragment, writing Holding as the literal
      // 1 or 0; the {0}, {1} and {2} appended later are untouched.
      query += string.Format("WHERE ce.ent01_id = ee.ent01_id AND ce.cad02_principal = 1 FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Endereco, est.PadraoEntrada EstoquePadraoEntrada, est.PadraoSaida EstoquePadraoSaida, spe.sis08_fechamentocaixacego FechamentoCaixaCego, spe.sis08_forcaemissaodfe ForcaEmissaoDFe, {0} Holding ", (isHolding ? 1 : 0));
      // A holding's NomeFantasia is its name plus ' (GRUPO DE EMPRESAS)'. Other companies show the
      // upper-cased alias, or the trade name when the alias is null, followed by the masked
      // ent01_codigo in parentheses.
      query += ", LOWER (rex.ent01_parentid) HoldingId, spe.sis08_ignorarlistanegra IgnorarListaNegra, ae.aux01_limitecomidentnfce LimiteComIdentNfce, ae.aux01_limitesemidentnfce LimiteSemIdentNfce, ep.ent03_logoimpressao Logo, spe.sis08_manifestacaoautomatica ManifestacaoAutomatica, ee.ent01_matricula Matricula, UPPER (ee.ent01_nome) Nome, " + (isHolding ? "CONCAT(ee.ent01_nome, ' (GRUPO DE EMPRESAS)')" : " CONCAT (UPPER (ISNULL(ee.ent01_alias, ee.ent01_nomefantasia)), ' (', dbo.FN_MaskCpfCnpj (ee.ent01_codigo), ')')") + " NomeFantasia, spe.sis08_naovalidarcpfcnpj NaoValidarCPFCNPJ, LOWER(spe.ent01_operadorcaixatesourariaid) OperadorCaixaTesourariaId, ee.aux11_id RamoAtividadeId, spe.sis08_contarestritoorigem ContaRestritoAOrigem, ep.ent03_serienfe SerieNFe, ep.ent03_serienfce SerieNFCe, ar.aux11_software SoftwareHouse, ct.cad03_numero Telefone, spe.sis08_tiposervidoremail TipoServidorEmail, spe.sis08_utilizacaixatesouraria UtilizaCaixaTesouraria, spe.sis08_validarsangrias ValidarSangrias, spe.sis08_vincularclientesomenteempresaativa VincularClienteSomenteEmpresaAtiva " + ", spe.sis08_utilizaemailholding UtilizaEmailHolding FROM ent01_entidades ee ";
      // For a holding, the address, city, state, rel01_ent01xtip01 and ramo joins become LEFT, so
      // it is returned with nulls when those rows are missing. For a company they are INNER and
      // drop it.
      query += (isHolding ? "LEFT" : "INNER");
      query += " JOIN cad02_enderecos ce ON ce.ent01_id = ee.ent01_id AND ce.cad02_principal = 1 ";
      query += (isHolding ? "LEFT" : "INNER");
      query += " JOIN aux02_cidades ac ON ac.aux02_id = ce.aux02_id ";
      query += (isHolding ? "LEFT" : "INNER");
      query += " JOIN aux01_estados ae ON ae.aux01_id = ac.aux01_id ";
      query += (isHolding ? "LEFT" : "INNER");
      query += " JOIN rel01_ent01xtip01 rex ON rex.ent01_id = ee.ent01_id ";
      query += (isHolding ? "LEFT" : "INNER");
      // The est subquery pivots default stocks per company. Rows with est01_entrada = 1 and no
      // prd01_id become PadraoEntrada, and rows with est01_saida = 1 become PadraoSaida. MAX keeps
      // the greater id when several qualify.
      query += " JOIN dbo.aux11_ramosdeatividade ar ON ar.aux11_id = ee.aux11_id LEFT JOIN dbo.cad03_telefones ct ON ct.ent01_id = ee.ent01_id AND ct.cad03_principal = 1 LEFT JOIN ent03_parametrosfiscais ep ON ep.ent01_id = ee.ent01_id LEFT JOIN sis08_parametrosempresas spe ON ee.ent01_id = spe.ent01_empresaid LEFT JOIN (SELECT pvt.EmpresaId, pvt.PadraoEntrada, pvt.PadraoSaida FROM (SELECT ee.ent01_empresaid EmpresaId, ee.est01_id EstoqueId, 'PadraoEntrada' Tipo FROM est01_estoques ee WHERE ee.est01_entrada = 1 AND ee.prd01_id IS NULL UNION SELECT ee.ent01_empresaid EmpresaId, ee.est01_id EstoqueId, 'PadraoSaida' Tipo FROM est01_estoques ee WHERE ee.est01_saida = 1 AND ee.prd01_id IS NULL) SourceTable PIVOT(MAX(EstoqueId) FOR Tipo IN(PadraoEntrada, PadraoSaida)) pvt) est ON est.EmpresaId = ee.ent01_id {0} WHERE ";
      // Only a company is filtered to active, unblocked, undeleted 'EMP' links; a holding gets no
      // condition here. So for a holding {1} must supply a full predicate after WHERE, while for a
      // company {1} must be empty or begin with AND.
      if (!isHolding)
      {
        query += "rex.tip01_id = 'EMP' AND rex.rel01_bloqueado = 0 AND rex.rel01_desativado = 0 AND rex.rel01_dataexclusao IS NULL ";
      }
      query += "{1} ORDER BY  ee.ent01_nomeFantasia FOR JSON PATH {2}";
      // With includelargeinfo, AssinaturaEmail, Certificado and CertificadoSenha are added.
      // Otherwise the marker is removed and those fields are absent from the JSON.
      if (includelargeinfo)
      {
        query = query.Replace("{large_info}", ", ar.aux11_assinaturaemail AssinaturaEmail, ep.ent03_certificado Certificado, ep.ent03_certificadoSenha CertificadoSenha");
      }
      else
      {
        query = query.Replace("{large_info}", string.Empty);
      }
      return query;
    }
  }
}

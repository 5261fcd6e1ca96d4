/*
 * Builds a CT-e (model 57) or CT-e OS (model 67) document from a stored CTeInformacao record,
 * sends it to the SEFAZ authorization service and records the outcome; it also cancels documents.
 * SendAuthRequest loads the record and the issuing company and picks the service by model. It then
 * calls CreateCTeModel or CreateCTeOSModel, which assemble the XML groups through the Create*
 * builders, and passes the returned protocol status to a HandleRetorno_* method that saves the
 * result through the fiscal-documents repository. CreateIde computes the 44-digit access key and
 * stores it in ChaveAcesso. The model Id, the QR code data and the contingency path all read that
 * key afterwards, so CreateIde has to run first. Because ChaveAcesso and _dfeProc live on the
 * instance, two requests running at once on one instance would overwrite each other's key and
 * model.
 */
namespace FenteDex.Helpers.DFe.CTe.Servicos
{
  using BaseModels.ConhecimentoTransporte;
  using BaseModels.DocumentosFiscais;
  using BaseModels.DocumentosFiscais.Enums;
  using BaseModels.Entidades;
  using BaseModels.Leiautes.CTe;
  using BaseModels.Leiautes.CTe.Envios;
  using BaseModels.Leiautes.CTe.Retornos;
  using BaseModels.Sistema;
  using Library.DataObjects;
  using Library.Exceptions;
  using Library.Extensions;
  using Library.Helpers;
  using Repository.ConhecimentoTransporte;
  using Repository.DocumentosFiscais;
  using Repository.Entidades;
  using System;
  using System.Linq;
  using System.Text;
  using System.Text.RegularExpressions;

  /// <summary>
  /// Works through SefazServiceBase, whose SefazHelper carries the certificate, the service lookup
  /// and the transmission used below; SefazHelper is reconfigured on every send or cancel.
  /// </summary>
  public class AutorizacaoService : SefazServiceBase, IDisposable
  {
    #region Atributos

    /// <summary>
    /// Holds the most recent model built by CreateCTeModel or CreateCTeOSModel; each build replaces
    /// it with a new cteProc, and Dispose clears it.
    /// </summary>
    private cteProc _dfeProc;

    /// <summary>
    /// Backing field for cteRepos; it is created on first access, and Dispose only sets it to null
    /// without disposing it.
    /// </summary>
    private ConhecimentoTransporteRepository _cteRepos;

    /// <summary>
    /// Backing field for dfRepos; it is created on first access, and Dispose disposes it before
    /// setting it to null.
    /// </summary>
    private DocumentosFiscaisRepository _dfRepos;

    #endregion Atributos

    #region Construtores

    /// <summary>
    /// The user token goes straight to the base class; no repository is opened until a property
    /// first needs one.
    /// </summary>
    public AutorizacaoService(string usertoken)
        : base(usertoken)
    {
    }

    #endregion Construtores

    #region Métodos

    public void Dispose()
    {
      // Standard dispose pattern: managed cleanup runs here and finalization is suppressed, since
      // this class has no unmanaged resources of its own.
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// When disposing is true, the fiscal-documents repository is disposed and the other fields are
    /// dropped. The properties recreate repositories on demand, so a call made after Dispose opens
    /// new ones instead of failing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        this._dfeProc = null;
        this._cteRepos = null;
        this._dfRepos?.Dispose();
        this._dfRepos = null;
      }
    }

    /// <summary>
    /// Cálcula o dígito verificador da chave de acesso
    /// </summary>
    /// <param name="chcte"></param>
    /// <returns></returns>
    private string ChaveAcessoDV(StringBuilder chcte)
    {     
      // The builder arrives with the literal CTe prefix, so the first three characters are skipped
      // and only the 43 key digits enter the sum.
      var chvcte = chcte.ToString()?.Substring(3);
      // Modulo 11 with weights 2 to 9, applied from the rightmost digit leftwards and wrapping
      // back to 2 after 9. For example, the 9th digit from the right gets weight 2 again.
      var peso = 2;
      int total = 0;
      for (var i = chvcte.Length - 1; i >= 0; i--)
      {
        if (peso > 9)
        {
          peso = 2;
        }
        // Every character must be a digit, because int.Parse throws FormatException on anything
        // else.
        total += int.Parse(chvcte?.Substring(i, 1)) * peso;
        peso++;
      }
      // Worked example on the digits 123: 3×2 + 2×3 + 1×4 = 16, and 16 % 11 = 5, so the check
      // digit is 11 − 5 = 6. A remainder of 0 or 1 yields the check digit 0, which keeps the
      // result to a single digit.
      total = total % 11;
      if (total == 1 || total == 0)
      {
        return "0";
      }
      total = 11 - total;
      return total.ToString();
    }

    /// <summary>
    /// Cria a substituiçáo do CT-E
    /// </summary>
    /// <param name="_cte"></param>
    /// <returns></returns>
    private infCteSub CreateCTeSubstituicao(CTeInformacao _cte)
    {
      // Only TipoCTe 3 produces a substitution group, and it points to ChaveAcessoOriginal;
      // tomaICMS is always left null. Any other type returns null, so the group is left out.
      if (_cte.TipoCTe == 3)
      {
        tomaICMS _subTag = null;
        return new infCteSub()
        {
          chCte = _cte.ChaveAcessoOriginal,
          tomaICMS = _subTag
        };
      }
      return null;
    }

    /// <summary>
    /// Cria as informações complementares do ct-e
    /// </summary>
    /// <param name="_cte"></param>
    /// <returns></returns>
    private compl CreateDadosComplementares(CTeInformacao _cte)
    {
      fluxo _fluxo = null;
      // The flow group is created when at least one of origin, destination or route id is present;
      // any part that is missing stays null inside the group.
      if (_cte.Carga?.RotaOrigem != null || _cte.Carga?.RotaDestino != null || _cte.Carga?.RotaId != null)
      {
        _fluxo = new fluxo()
        {
          xOrig = _cte.Carga?.RotaOrigem?.Left(60),
          xDest = _cte.Carga?.RotaDestino?.Left(60),
          xRota = _cte.Carga?.RotaId?.Left(10),
        };
      }
      // Entrega is always built, so the date and time rules of CreateEntrega apply to every
      // document. The issuer name comes from the employee and stays null when there is no
      // employee.
      return new compl()
      {
        xCaracAd = _cte.CaracteristicasTransporte.Left(15),
        xCaracSer = _cte.CaracteristicasServico.Left(30),
        xEmi = _cte.Funcionario?.Nome.Left(20),
        fluxo = _fluxo,
        Entrega = CreateEntrega(_cte),
        xObs = _cte.Observacoes?.Left(256)
      };
    }

    /// <summary>
    /// cria o destinatário do CT-e
    /// </summary>
    /// <param name="_destinatario"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private dest CreateDestinatario(Entidade _destinatario, bool _homologacao = false)
    {
      // A null party returns null, so optional parties such as the recipient are left out of the
      // document.
      if (_destinatario == null)
      {
        return null;
      }
      // The principal address is preferred, otherwise the first one. Its fields are read without
      // null checks, so the party needs at least one address with a city and a state.
      var _enderecoDestinatario = _destinatario.Enderecos.FirstOrDefault(e => e.Principal) ?? _destinatario.Enderecos.FirstOrDefault();
      // A 14-character Codigo fills CNPJ and an 11-character one fills CPF; any other length
      // leaves both null. In homologation mode the name is replaced by the fixed test-environment
      // text. Phone and email prefer the principal entry and fall back to the first; the phone has
      // special characters and spaces removed.
      return new dest()
      {
        CNPJ = _destinatario.Codigo.Length == 14 ? _destinatario.Codigo : null,
        CPF = _destinatario.Codigo.Length == 11 ? _destinatario.Codigo : null,
        IE = _destinatario.Documentos.FirstOrDefault(d => d.TipoId == "IE")?.Numero.Left(14),
        xNome = !_homologacao ? _destinatario.Nome.Left(60) : "CT-E EMITIDO EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL",
        fone = _destinatario.Telefones.FirstOrDefault(t => t.Principal)?.Numero.RemoveSpecialChars().Replace(" ", string.Empty) ?? _destinatario.Telefones.FirstOrDefault()?.Numero.RemoveSpecialChars().Replace(" ", string.Empty),
        enderDest = new enderDest()
        {
          xLgr = _enderecoDestinatario.Logradouro.Left(60),
          nro = !string.IsNullOrEmpty(_enderecoDestinatario.Numero) ? _enderecoDestinatario.Numero : "SN",
          xCpl = _enderecoDestinatario.Complemento.Left(60),
          xBairro = _enderecoDestinatario.Bairro.Left(60),
          cMun = _enderecoDestinatario.CidadeId.ToString(),
          xMun = _enderecoDestinatario.Cidade.Nome.Left(60),
          CEP = _enderecoDestinatario.Cep.Left(8),
          UF = _enderecoDestinatario.Cidade.Estado.Sigla,
          cPais = "1058",
          xPais = "Brasil",
        },
        email = _destinatario.Emails.FirstOrDefault(e => e.Principal)?.Endereco.Left(60) ?? _destinatario.Emails.FirstOrDefault()?.Endereco.Left(60)
      };
    }

    /// <summary>
    /// Cria os dados do emitente do CT-e
    /// </summary>
    /// <param name="_emitente"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private emit CreateEmitente(Entidade _emitente, bool _homologacao = false)
    {
      // A missing issuer returns null here, and CreateCTeModel places that result in emit
      // unchanged.
      if (_emitente == null)
      {
        return null;
      }
      // The address choice is the same as for the other parties: principal first, then the first
      // address; at least one must exist.
      var _enderecoEmitente = _emitente.Enderecos.FirstOrDefault(e => e.Principal) ?? _emitente.Enderecos.FirstOrDefault();
      // Unlike the other parties, CNPJ takes Codigo as it is, with no length test and no CPF
      // branch. The address has no country fields, and the phone is placed inside the address
      // group.
      return new emit()
      {
        CNPJ = _emitente.Codigo,
        IE = _emitente.Documentos.FirstOrDefault(d => d.TipoId == "IE")?.Numero,
        xNome = !_homologacao ? _emitente.Nome.Left(60) : "CT-E EMITIDO EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL",
        xFant = _emitente.NomeFantasia.Left(60),
        enderEmit = new enderEmit()
        {
          xLgr = _enderecoEmitente.Logradouro.Left(60),
          nro = !string.IsNullOrEmpty(_enderecoEmitente.Numero) ? _enderecoEmitente.Numero : "SN",
          xCpl = _enderecoEmitente.Complemento.Left(60),
          xBairro = _enderecoEmitente.Bairro.Left(60),
          cMun = _enderecoEmitente.CidadeId.ToString(),
          xMun = _enderecoEmitente.Cidade.Nome.Left(60),
          CEP = _enderecoEmitente.Cep.Left(8),
          UF = _enderecoEmitente.Cidade.Estado.Sigla,
          fone = _emitente.Telefones.FirstOrDefault(t => t.Principal)?.Numero.RemoveSpecialChars().Replace(" ", string.Empty) ?? _emitente.Telefones.FirstOrDefault()?.Numero.RemoveSpecialChars().Replace(" ", string.Empty)
        }
      };
    }

    /// <summary>
    /// Cria a entrega do CT-E
    /// </summary>
    /// <param name="_cte"></param>
    /// <returns></returns>
    private Entrega CreateEntrega(CTeInformacao _cte)
    {
      // Both groups start as null; a TipoPrevisaoData or TipoPrevisaoHora outside 0 to 4 leaves
      // the matching group null in the result.
      comDataBase _entregaData = null;
      comHoraBase _entregaHora = null;

      // The type code is copied into tpPer and also selects the shape: 0 has no date, 1 to 3 have
      // one scheduled date, and 4 has a period.
      switch (_cte.TipoPrevisaoData)
      {
        case 0:
          _entregaData = new semData()
          {
            tpPer = _cte.TipoPrevisaoData.ToString()
          };
          break;
        case 1:
        case 2:
        case 3:
          // Codes 1 to 3 require DataPrevisao; a null value makes .Value throw
          // InvalidOperationException.
          _entregaData = new comData()
          {
            tpPer = _cte.TipoPrevisaoData.ToString(),
            dProg = _cte.DataPrevisao.Value.ToString("yyyy-MM-dd")
          };
          break;
        case 4:
          // Code 4 requires both PeriodoPrevisaoInicio and PeriodoPrevisaoFinal, and both are
          // formatted as yyyy-MM-dd.
          _entregaData = new noPeriodo()
          {
            tpPer = _cte.TipoPrevisaoData.ToString(),
            dIni = _cte.PeriodoPrevisaoInicio.Value.ToString("yyyy-MM-dd"),
            dFim = _cte.PeriodoPrevisaoFinal.Value.ToString("yyyy-MM-dd")
          };
          break;
      }

      // The time part follows the same 0 / 1 to 3 / 4 layout, using tpHor and the default ToString
      // of the hour values.
      switch (_cte.TipoPrevisaoHora)
      {
        case 0:
          _entregaHora = new semHora()
          {
            tpHor = _cte.TipoPrevisaoHora.ToString()
          };
          break;
        case 1:
        case 2:
        case 3:
          // For codes 1 to 3 only the start time is sent as the scheduled hour; HoraPrevisaoFim is
          // used only by code 4.
          _entregaHora = new comHora()
          {
            tpHor = _cte.TipoPrevisaoHora.ToString(),
            hProg = _cte.HoraPrevisaoInicio.ToString()
          };
          break;
        case 4:
          _entregaHora = new noInter()
          {
            tpHor = _cte.TipoPrevisaoHora.ToString(),
            hIni = _cte.HoraPrevisaoInicio.ToString(),
            hFim = _cte.HoraPrevisaoFim.ToString()
          };
          break;
      }

      // Both groups go into Entrega even when one is null because its code was not matched.
      return new Entrega()
      {
        data = _entregaData,
        hora = _entregaHora
      };
    }

    /// <summary>
    /// Cria os dados do expedidor
    /// </summary>
    /// <param name="_expedidor"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private exped CreateExpedidor(Entidade _expedidor, bool _homologacao = false)
    {
      // Same mapping rules as CreateDestinatario: null party gives null, CNPJ or CPF by Codigo
      // length, principal-or-first address, phone and email.
      if (_expedidor == null)
      {
        return null;
      }
      // The address fields below are read without null checks, so the shipper needs at least one
      // address.
      var _enderecoExpedidor = _expedidor.Enderecos.FirstOrDefault(e => e.Principal) ?? _expedidor.Enderecos.FirstOrDefault();
      return new exped()
      {
        CNPJ = _expedidor.Codigo.Length == 14 ? _expedidor.Codigo : null,
        CPF = _expedidor.Codigo.Length == 11 ? _expedidor.Codigo : null,
        IE = _expedidor.Documentos.FirstOrDefault(d => d.TipoId == "IE")?.Numero,
        xNome = !_homologacao ? _expedidor.Nome.Left(60) : "CT-E EMITIDO EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL",
        fone = _expedidor.Telefones.FirstOrDefault(t => t.Principal)?.Numero.RemoveSpecialChars().Replace(" ", string.Empty) ?? _expedidor.Telefones.FirstOrDefault()?.Numero.RemoveSpecialChars().Replace(" ", string.Empty),
        enderExped = new enderExped()
        {
          xLgr = _enderecoExpedidor.Logradouro.Left(60),
          nro = !string.IsNullOrEmpty(_enderecoExpedidor.Numero) ? _enderecoExpedidor.Numero : "SN",
          xCpl = _enderecoExpedidor.Complemento.Left(60),
          xBairro = _enderecoExpedidor.Bairro.Left(60),
          cMun = _enderecoExpedidor.CidadeId.ToString(),
          xMun = _enderecoExpedidor.Cidade.Nome.Left(60),
          CEP = _enderecoExpedidor.Cep.Left(8),
          UF = _enderecoExpedidor.Cidade.Estado.Sigla,
          cPais = "1058",
          xPais = "Brasil"
        },
        email = _expedidor.Emails.FirstOrDefault(e => e.Principal)?.Endereco.Left(60) ?? _expedidor.Emails.FirstOrDefault()?.Endereco.Left(60),
      };
    }

    /// <summary>
    /// Cria as informações do IDE
    /// </summary>
    /// <param name="_cte">CT-E para a criação do IDE</param>
    /// <param name="_contigencia">Indicador de contigencia</param>
    /// <returns></returns>
    private ide CreateIde(CTeInformacao _cte, bool _contigencia)
    {
      // The emission time is formatted without an offset, and TimeZoneSefaz is appended as text,
      // so that value must already be a valid offset string.
      var _dhEmissao = _cte.DataEmissao.ToString("yyyy-MM-ddTHH:mm:ss") + _cte.TimeZoneSefaz;
      // tpImp is 1 for model 57 and 4 for any other model. retira is inverted: RecebedorRetira
      // true gives "0" and false gives "1". cUF, cMunEnv and UFEnv all come from the company
      // address, so that address and its city must be loaded.
      var _ide = new ide()
      {
        cUF = _cte.Empresa.Endereco.Cidade.EstadoId.ToString(),
        cCT = _cte.Codigo,
        CFOP = _cte.CfopId,
        natOp = _cte.NaturezaOperacao.Left(60),
        mod = _cte.Modelo,
        serie = _cte.Serie.LeadZeros(),
        nCT = _cte.Numero.ToString(),
        dhEmi = _dhEmissao,
        tpImp = _cte.Modelo == "57" ? "1" : "4",
        tpAmb = _cte.AmbienteSefaz,
        tpCTe = _cte.TipoCTe.ToString(),
        procEmi = "0",
        cMunEnv = _cte.Empresa.Endereco.CidadeId.ToString(),
        xMunEnv = _cte.Empresa.Endereco.Cidade.Nome.Left(60),
        UFEnv = _cte.Empresa.Endereco.Cidade.Estado.Sigla,
        modal = _cte.Modal,
        tpServ = _cte.TipoServico,
        cMunIni = _cte.CidadePrestacaoId.ToString(),
        xMunIni = _cte.CidadePrestacao.Nome.Left(60),
        UFIni = _cte.CidadePrestacao.Estado.Sigla,
        cMunFim = _cte.CidadeTerminoId.ToString(),
        xMunFim = _cte.CidadeTermino.Nome.Left(60),
        UFFim = _cte.CidadeTermino.Estado.Sigla,
        retira = _cte.RecebedorRetira ? "0" : "1",
        xDetRetira = _cte.Detalhes.Left(160),
        indIEToma = _cte.IndicadorTomador.ToString()
      };

      // indGlobalizado is set only when the flag is true and is otherwise left unset.
      if (_cte.IndicadorTomadorGlobalizado)
      {
        _ide.indGlobalizado = "1";
      }
      // Taker code 4 needs full taker data from _cte.Tomador, built without the homologation name.
      // Every other code is sent as a bare code in toma3.
      if (_cte.TomadorServico == 4)
      {
        _ide.toma4 = this.CreateTomador(_cte.Tomador, _cte.TomadorServico.ToString(), false);
      }
      else
      {
        _ide.toma3 = new tomadorBase(_cte.TomadorServico.ToString());
      }

      // Contingency sets the fixed justification, uses the emission time as the contingency start,
      // and sets tpEmis 7; a normal emission uses tpEmis 1. tpEmis is part of the key below, so it
      // must be set before the key is built.
      if (_contigencia)
      {
        _ide.xJust = "Indisponibilidade de conexao com o servico na SEFAZ de origem.";
        _ide.dhCont = _cte.DataEmissao.ToString("yyyy-MM-ddTHH:mm:ss") + _cte.TimeZoneSefaz;
        _ide.tpEmis = "7";
      }
      else
      {
        _ide.tpEmis = "1";
      }

      // Key layout: cUF, yyMM of emission, the company code zero-padded to 14, model, series
      // padded to 3, number padded to 9, tpEmis, then cCT. The fixed parts add up to 35 characters
      // when cUF has two digits, so cCT must supply 8 characters for the key to reach 43 before
      // the check digit.
      var _chCTe = new StringBuilder();
      _chCTe.Append("CTe");
      _chCTe.Append(_ide.cUF);
      _chCTe.Append(_cte.DataEmissao.ToString("yyMM"));
      _chCTe.Append(_cte.Empresa.Codigo.PadLeft(14, '0'));
      _chCTe.Append(_ide.mod);
      _chCTe.Append(_ide.serie.PadLeft(3, '0'));
      _chCTe.Append(_ide.nCT.PadLeft(9, '0'));
      _chCTe.Append(_ide.tpEmis);
      _chCTe.Append(_ide.cCT);
      // The check digit is computed on the builder, prefix included, and appended as the last
      // character.
      _chCTe.Append(this.ChaveAcessoDV(_chCTe));
      // ChaveAcesso keeps the key without the CTe prefix. CreateCTeModel, CreateCTeOSModel and
      // SendAuthRequest read it after this method returns.
      this.ChaveAcesso = _chCTe.ToString().Substring(3);
      // Position 43 is the 44th character, which is the check digit appended above when the key
      // has the expected length.
      _ide.cDV = this.ChaveAcesso.Substring(43);
      // verProc is a constant written into every document this service produces.
      _ide.verProc = "Evnobex 0.0.1";
      return _ide;
    }

    /// <summary>
    /// Cria as informações dos impostos
    /// </summary>
    /// <param name="_cteImposto"></param>
    /// <param name="_simplesNacional"></param>
    /// <returns></returns>
    private imp CreateImpostos(CTeImposto _cteImposto, bool _simplesNacional)
    {
      // A CST that is not listed below leaves _imposto null, and that null is returned.
      imp _imposto = null;
      // The ICMS group is chosen by CstIcms. In every branch ValorIcms is divided by 100 before
      // formatting, while BaseCalculo and the rates are formatted as stored; for example,
      // ValorIcms 1234 becomes 12.34.
      switch (_cteImposto.CstIcms)
      {
        case "00":
          // CST 00 sends the base, the rate and the tax value.
          _imposto = new imp()
          {
            ICMS = new ICMS()
            {
              ICMS00 = new ICMS00()
              {
                vBC = _cteImposto.BaseCalculo.FormatValueDFe(),
                pICMS = _cteImposto.AliquotaIcms.FormatValueDFe(),
                vICMS = (_cteImposto.ValorIcms / 100.00M).FormatValueDFe()
              }
            }
          };
          break;
        case "20":
          // CST 20 adds the base-reduction rate to the CST 00 fields.
          _imposto = new imp()
          {
            ICMS = new ICMS()
            {
              ICMS20 = new ICMS20()
              {
                pRedBC = _cteImposto.AliquotaReducaoBaseCalculo.FormatValueDFe(),
                vBC = _cteImposto.BaseCalculo.FormatValueDFe(),
                pICMS = _cteImposto.AliquotaIcms.FormatValueDFe(),
                vICMS = (_cteImposto.ValorIcms / 100.00M).FormatValueDFe()
              }
            }
          };
          break;
        case "40":
        case "41":
        case "51":
          // CSTs 40, 41 and 51 share the ICMS45 slot; the CST code itself is passed to ICMSIsento,
          // which tells them apart.
          _imposto = new imp { ICMS = new ICMS { ICMS45 = new ICMSIsento(_cteImposto.CstIcms) } };
          break;
        case "60":
          // For CST 60 the same ValorIcms/100 amount fills both the retained ICMS value and vCred.
          _imposto = new imp()
          {
            ICMS = new ICMS()
            {
              ICMS60 = new ICMS60()
              {
                vBCSTRet = _cteImposto.BaseCalculo.FormatValueDFe(),
                vICMSSTRet = (_cteImposto.ValorIcms / 100.00M).FormatValueDFe(),
                pICMSSTRet = _cteImposto.AliquotaIcms.FormatValueDFe(),
                vCred = (_cteImposto.ValorIcms / 100.00M).FormatValueDFe()
              }
            }
          };
          break;
        case "90":
          // CST 90 is split by the description text. The exact match "Outros" goes first and the
          // substring test second; any other description falls through to the ICMSSN group.
          if (_cteImposto.CstIcmsDescricao == "Outros") //Tds que não são os abaixo
          {
            _imposto = new imp { ICMS = new ICMS { ICMS90 = new ICMS90() { vBC = _cteImposto.BaseCalculo.FormatValueDFe(), pRedBC = _cteImposto.AliquotaReducaoBaseCalculo.FormatValueDFe(), pICMS = _cteImposto.AliquotaIcms.FormatValueDFe(), vICMS = (_cteImposto.ValorIcms / 100.00M).FormatValueDFe(), vCred = (_cteImposto.ValorIcms / 100.00M).FormatValueDFe() } } };
          }
          else if (_cteImposto.CstIcmsDescricao.Contains("ICMS devido a UF de origem")) //= ICMS - Deson parcial ou ICMS devido a UF de origem da prest do serv qnd dif
          {
            _imposto = new imp { ICMS = new ICMS { ICMSOutraUF = new ICMSOutraUF() { pRedBCOutraUF = _cteImposto.AliquotaReducaoBaseCalculo.FormatValueDFe(), vBCOutraUF = _cteImposto.BaseCalculo.FormatValueDFe(), pICMSOutraUF = _cteImposto.AliquotaIcms.FormatValueDFe(), vICMSOutraUF = (_cteImposto.ValorIcms / 100.00M).FormatValueDFe() } } };
          }
          else
          {
            // The fallback sets indSN to 1 only for Simples Nacional companies, always sends a
            // zero tax total, and passes the additional information through Left(2000).
            _imposto = new imp()
            {
              ICMS = new ICMS()
              {
                ICMSSN = new ICMSSN()
                {
                  indSN = _simplesNacional ? "1" : "0",
                  vTotTrib = 0.0M.FormatValueDFe(),
                  infAdFisco = _cteImposto.InformacoesAdicionais.Left(2000),
                }
              }
            };
          }
          break;
      }

      // When interstate collection is on, an ICMSUFFim block is added to the ICMS group chosen
      // above. The FCP values are fixed at zero and the partition share at 100.
      if (_cteImposto.CobrancaIcmsInterestadual)
      {
        // The ICMS group is created only when the chosen branch left none.
        if (_imposto.ICMS == null){_imposto.ICMS = new ICMS();}
        _imposto.ICMS.ICMSUFFim = new ICMSUFFim()
        {
          vBCUFFim = _cteImposto.BaseCalculoInterestadual.FormatValueDFe(),
          pFCPUFFim = 0.0M.FormatValueDFe(),
          pICMSUFFim = _cteImposto.PartilhaUfTerminoAliquota.FormatValueDFe(),
          pICMSInter = _cteImposto.PartilhaUfInternaAliquota.FormatValueDFe(),
          pICMSInterPart = 100.0M.FormatValueDFe(),
          vFCPUFFim = 0.0M.FormatValueDFe(),
          vICMSUFFim = (_cteImposto.ValorIcmsUfInterna / 100.00M).FormatValueDFe(),
          vICMSUFIni = (_cteImposto.ValorIcmsUfPartilhaInicio / 100.00M).FormatValueDFe(),
        };
      }
      return _imposto;
    }

    /// <summary>
    /// Cria a o informe de carga
    /// </summary>
    /// <returns></returns>
    private infCarga CreateInformacoesCarga(CTeCarga _cteCarga)
    {
      // One infQ is produced for each quantity line; when there are no lines, the list is empty
      // rather than null.
      var _infQuantidades = new System.Collections.Generic.List<infQ>();
      foreach (var _cteQuantidade in _cteCarga.QuantidadesCargas)
      {
        _infQuantidades.Add(
          new infQ()
          {
            cUnid = _cteQuantidade.CodigoMedida,
            tpMed = _cteQuantidade.TipoMedida.Left(20),
            qCarga = _cteQuantidade.Quantidade.FormatQtdDFe()
          });
      }
      // vCargaAverb is set only for a positive insured value; zero or a negative value leaves it
      // null.
      return new infCarga()
      {
        vCarga = _cteCarga.ValorCarga.FormatValueDFe(),
        proPred = _cteCarga.ProdutoPredominante.Left(60),
        xOutCat = _cteCarga.OutrasCaracteristicas.Left(30),
        infQ = _infQuantidades,
        vCargaAverb = _cteCarga.ValorAverbado > 0M ? _cteCarga.ValorAverbado.FormatValueDFe() : null
      };
    }

    /// <summary>
    /// Cria as informações do CT-e
    /// </summary>
    /// <param name="_cte"></param>
    /// <param name="_versao"></param>
    /// <returns></returns>
    private infCTeNorm CreateInformacoesCTe(CTeInformacao _cte, string _versao)
    {
      // The modal is always road (rodo), and RNTRC is left-padded with zeros to 8 characters; for
      // example, 12345 becomes 00012345. The vehicle, billing, globalized and linked-service
      // groups are always null.
      return new infCTeNorm()
      {
        infCarga = this.CreateInformacoesCarga(_cte.Carga),
        infDoc = this.CreateInformacoesDocumentos(_cte.Documentos.ToList()),
        docAnt = this.CreateInformacoesDocumentosAnteriores(_cte.DocumentosAnteriores.ToList()),
        infModal = new infModal()
        {
          versaoModal = _versao,
          ModalTransporte = new rodo()
          {
            RNTRC = _cte.RNTRC.PadLeft(8, '0')
          }
        },
        veicNovos = null,
        cobr = null,
        infCteSub = this.CreateCTeSubstituicao(_cte),
        infGlobalizado = null,
        infServVinc = null
      };
    }

    /// <summary>
    /// Cria informações dos documentos
    /// </summary>
    /// <param name="_cteDocumentos"></param>
    /// <returns></returns>
    private infDoc CreateInformacoesDocumentos(System.Collections.Generic.List<CTeDocumento> _cteDocumentos)
    {
      // An empty document list returns null, so no infDoc group is produced.
      if (_cteDocumentos.Count == 0 || _cteDocumentos == null)
      {
        return null;
      }
      System.Collections.Generic.List<infNF> _infNF = null;
      System.Collections.Generic.List<infNFe> _infNFe = null;
      System.Collections.Generic.List<infOutros> _infOutros = null;
      // The cargo-unit and transport-unit lists are declared inside this loop, so they start empty
      // for each document and belong only to that document.
      foreach (CTeDocumento _cteDocumento in _cteDocumentos)
      {
        System.Collections.Generic.List<infUnidCarga> _infUnidCarga = null;
        System.Collections.Generic.List<infUnidTransp> _infUnidTransp = null;
        // Seals and unit lists are created only when their first item arrives, so a unit with no
        // seals gets a null seal list rather than an empty one.
        foreach (var _cteUnidTransporte in _cteDocumento.UnidadesTransporte)
        {
          System.Collections.Generic.List<lacreCarga> listaLacresCarga = null;
          foreach (var _lacre in _cteUnidTransporte.Lacres)
          {
            if (listaLacresCarga == null)
            {
              listaLacresCarga = new System.Collections.Generic.List<lacreCarga>();
            }
            listaLacresCarga.Add(new lacreCarga() { nLacre = _lacre.Numero.Left(20) });
          }

          // TipoUnidade "1" is treated as a cargo unit carrying its own seals. Any other type is
          // treated as a transport unit that wraps the cargo units listed under it.
          if (_cteUnidTransporte.TipoUnidade == "1")
          {
            if (_infUnidCarga == null)
            {
              _infUnidCarga = new System.Collections.Generic.List<infUnidCarga>();
            }

            _infUnidCarga.Add(
              new infUnidCarga()
              {
                tpUnidCarga = _cteUnidTransporte.TipoUnidade.ToString(),
                idUnidCarga = _cteUnidTransporte.Identificacao.Left(20),
                lacUnidCarga = listaLacresCarga,
                qtdRat = _cteUnidTransporte.QuantidadeRateada.FormatQtdDFe()
              });
          }
          else
          {
            // Each cargo unit nested in a transport unit gets its own seals list and its own
            // shared quantity.
            System.Collections.Generic.List<infUnidCarga> _infUnidCargas = null;
            foreach (var _cteUnidCarga in _cteUnidTransporte.UnidadesCarga)
            {
              System.Collections.Generic.List<lacreCarga> _listaLacresCarga = null;
              foreach (var _lacre in _cteUnidCarga.Lacres)
              {
                if (_listaLacresCarga == null)
                {
                  _listaLacresCarga = new System.Collections.Generic.List<lacreCarga>();
                }
                _listaLacresCarga.Add(new lacreCarga() { nLacre = _lacre.Numero.Left(20) });
              }
              if (_infUnidCargas == null)
              {
                _infUnidCargas = new System.Collections.Generic.List<infUnidCarga>();
              }
              _infUnidCargas.Add(
                new infUnidCarga()
                {
                  tpUnidCarga = _cteUnidCarga.TipoUnidade.ToString(),
                  idUnidCarga = _cteUnidCarga.Identificacao.Left(20),
                  lacUnidCarga = _listaLacresCarga,
                  qtdRat = _cteUnidCarga.QuantidadeRateada.FormatQtdDFe()
                });
            }
            if (_infUnidTransp == null)
            {
              _infUnidTransp = new System.Collections.Generic.List<infUnidTransp>();
            }

            // The transport unit receives the seals collected for itself in the loop above, not
            // the seals of its nested cargo units.
            _infUnidTransp.Add(new infUnidTransp()
            {
              tpUnidTransp = _cteUnidTransporte.TipoUnidade.ToString(),
              idUnidTransp = _cteUnidTransporte.Identificacao.Left(20),
              lacUnidTransp = listaLacresCarga,
              infUnidCarga = _infUnidCargas,
              qtdRat = _cteUnidTransporte.QuantidadeRateada.FormatQtdDFe()
            });
          }
        }

        // TipoDocumento 1 becomes an infNFe entry, which needs DataPrevista because .Value throws
        // when it is null. Every other type becomes infOutros, where the expected date is
        // optional.
        if (_cteDocumento.TipoDocumento == 1)
        {
          if (_infNFe == null)
          {
            _infNFe = new System.Collections.Generic.List<infNFe>();
          }
          _infNFe.Add(
            new infNFe()
            {
              chave = _cteDocumento.ChaveAcesso,
              PIN = _cteDocumento.PinSuframa,
              dPrev = _cteDocumento.DataPrevista.Value.ToString("yyyy-MM-dd"),
              infUnidCarga = _infUnidCarga,
              infUnidTransp = _infUnidTransp
            });
        }
        else
        {
          if (_infOutros == null)
          {
            _infOutros = new System.Collections.Generic.List<infOutros>();
          }
          _infOutros.Add(
            new infOutros()
            {
              tpDoc = _cteDocumento.Modelo,
              descOutros = _cteDocumento.Descricao.Left(100),
              nDoc = _cteDocumento.Numero,
              dEmi = _cteDocumento.DataEmissao.ToString("yyyy-MM-dd"),
              vDocFisc = _cteDocumento.ValorDocumento.FormatValueDFe(),
              dPrev = _cteDocumento.DataPrevista?.ToString("yyyy-MM-dd"),
              infUnidCarga = _infUnidCarga,
              infUnidTransp = _infUnidTransp
            });
        }
      }

      // Each list stays null when no document of its kind was seen; infNF is never filled in this
      // method.
      return new infDoc()
      {
        infNF = _infNF,
        infNFe = _infNFe,
        infOutros = _infOutros
      };
    }

    /// <summary>
    /// Cria as informações dos documentos anteriores
    /// </summary>
    /// <param name="_cteDocumentosAnteriores"></param>
    /// <returns></returns>
    private docAnt CreateInformacoesDocumentosAnteriores(System.Collections.Generic.List<CTeDocumentoAnterior> _cteDocumentosAnteriores)
    {
      // An empty list of previous documents returns null, which leaves docAnt out.
      if (_cteDocumentosAnteriores.Count == 0 || _cteDocumentosAnteriores == null)
      {
        return null;
      }
      System.Collections.Generic.List<emiDocAnt> _emiDocAnt = null;
      // Each previous document produces one emiDocAnt holding one idDocAnt, which carries both the
      // paper and the electronic lists; either list stays null when it is empty.
      foreach (CTeDocumentoAnterior _cteDocumentoAnterior in _cteDocumentosAnteriores)
      {
        if (_emiDocAnt == null)
        {
          _emiDocAnt = new System.Collections.Generic.List<emiDocAnt>();
        }
        System.Collections.Generic.List<idDocAntPap> _docAntPap = null;
        foreach (var _docAntPapel in _cteDocumentoAnterior.DocumentosAnterioresPapel)
        {
          if (_docAntPap == null)
          {
            _docAntPap = new System.Collections.Generic.List<idDocAntPap>();
          }
          _docAntPap.Add(
            new idDocAntPap()
            {
              tpDoc = _docAntPapel.TipoDocumento,
              serie = _docAntPapel.Serie,
              subser = _docAntPapel.SubSerie,
              nDoc = _docAntPapel.Numero,
              dEmi = _docAntPapel.DataEmissao.ToString("yyyy-MM-dd")
            });
        }

        System.Collections.Generic.List<idDocAntEle> _docAntEle = null;
        foreach (var _doc in _cteDocumentoAnterior.DocumentosAnterioresEletronico)
        {
          if (_docAntEle == null)
          {
            _docAntEle = new System.Collections.Generic.List<idDocAntEle>();
          }
          _docAntEle.Add(new idDocAntEle()
          {
            chCTe = _doc.ChaveAcesso
          });
        }

        // Every identification field uses null-conditional access, so a missing Entidade gives
        // null fields instead of an exception. UF comes only from the principal address, with no
        // fallback to the first address.
        _emiDocAnt.Add(new emiDocAnt()
        {
          CNPJ = _cteDocumentoAnterior.Entidade?.Codigo.Length == 14 ? _cteDocumentoAnterior.Entidade?.Codigo : null,
          CPF = _cteDocumentoAnterior.Entidade?.Codigo.Length == 11 ? _cteDocumentoAnterior.Entidade?.Codigo : null,
          IE = _cteDocumentoAnterior.Entidade?.Documentos?.FirstOrDefault(d => d.TipoId == "IE")?.Numero,
          UF = _cteDocumentoAnterior.Entidade?.Enderecos?.FirstOrDefault(e => e.Principal)?.Cidade?.Estado?.Sigla,
          xNome = _cteDocumentoAnterior.Entidade?.Nome.Left(60),
          idDocAnt = new System.Collections.Generic.List<idDocAnt>
          {
            new idDocAnt()
            {
              idDocAntEle = _docAntEle,
              idDocAntPap = _docAntPap
            }
          }
        });
      }
      return new docAnt()
      {
        emiDocAnt = _emiDocAnt
      };
    }

    /// <summary>
    /// cria o recebedor
    /// </summary>
    /// <param name="_recebedor"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private receb CreateRecebedor(Entidade _recebedor, bool _homologacao = false)
    {
      // Same rules as the other parties: null gives null, CNPJ or CPF by Codigo length, and the
      // homologation name replacement.
      if (_recebedor == null)
      {
        return null;
      }
      // The principal address is used, otherwise the first; the receiver must have at least one
      // address.
      var _enderecoRecebedor = _recebedor.Enderecos.FirstOrDefault(e => e.Principal) ?? _recebedor.Enderecos.FirstOrDefault();
      return new receb()
      {
        CNPJ = _recebedor.Codigo.Length == 14 ? _recebedor.Codigo : null,
        CPF = _recebedor.Codigo.Length == 11 ? _recebedor.Codigo : null,
        IE = _recebedor.Documentos.FirstOrDefault(d => d.TipoId == "IE")?.Numero,
        xNome = !_homologacao ? _recebedor.Nome.Left(60) : "CT-E EMITIDO EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL",
        fone = _recebedor.Telefones.FirstOrDefault(t => t.Principal)?.Numero.RemoveSpecialChars().Replace(" ", string.Empty) ?? _recebedor.Telefones.FirstOrDefault()?.Numero.RemoveSpecialChars().Replace(" ", string.Empty),
        enderReceb = new enderReceb()
        {
          xLgr = _enderecoRecebedor.Logradouro.Left(60),
          nro = !string.IsNullOrEmpty(_enderecoRecebedor.Numero) ? _enderecoRecebedor.Numero : "SN",
          xCpl = _enderecoRecebedor.Complemento.Left(60),
          xBairro = _enderecoRecebedor.Bairro.Left(60),
          cMun = _enderecoRecebedor.CidadeId.ToString(),
          xMun = _enderecoRecebedor.Cidade.Nome.Left(60),
          CEP = _enderecoRecebedor.Cep.Left(8),
          UF = _enderecoRecebedor.Cidade.Estado.Sigla,
          cPais = "1058",
          xPais = "Brasil",
        },
        email = _recebedor.Emails.FirstOrDefault(e => e.Principal)?.Endereco.Left(60) ?? _recebedor.Emails.FirstOrDefault()?.Endereco.Left(60)
      };
    }

    /// <summary>
    /// Cria os dados do remetente
    /// </summary>
    /// <param name="_remetente"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private rem CreateRemetente(Entidade _remetente, bool _homologacao = false)
    {
      // A null sender returns null, and the rem group is left out of the model.
      if (_remetente == null)
      {
        return null;
      }
      var _enderecoRemetente = _remetente.Enderecos.FirstOrDefault(e => e.Principal) ?? _remetente.Enderecos.FirstOrDefault();
      // Unlike the recipient, this group also carries xFant from NomeFantasia; the address and
      // contact rules are the same as for the other parties.
      return new rem()
      {
        CNPJ = _remetente.Codigo.Length == 14 ? _remetente.Codigo : null,
        CPF = _remetente.Codigo.Length == 11 ? _remetente.Codigo : null,
        IE = _remetente.Documentos.FirstOrDefault(d => d.TipoId == "IE")?.Numero,
        xNome = !_homologacao ? _remetente.Nome.Left(60) : "CT-E EMITIDO EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL",
        xFant = _remetente.NomeFantasia.Left(60),
        fone = _remetente.Telefones.FirstOrDefault(t => t.Principal)?.Numero.RemoveSpecialChars().Replace(" ", string.Empty) ?? _remetente.Telefones.FirstOrDefault()?.Numero.RemoveSpecialChars().Replace(" ", string.Empty),
        enderReme = new enderReme()
        {
          xLgr = _enderecoRemetente.Logradouro.Left(60),
          nro = !string.IsNullOrEmpty(_enderecoRemetente.Numero) ? _enderecoRemetente.Numero : "SN",
          xCpl = _enderecoRemetente.Complemento.Left(60),
          xBairro = _enderecoRemetente.Bairro.Left(60),
          cMun = _enderecoRemetente.CidadeId.ToString(),
          xMun = _enderecoRemetente.Cidade.Nome.Left(60),
          CEP = _enderecoRemetente.Cep.Left(8),
          UF = _enderecoRemetente.Cidade.Estado.Sigla,
          cPais = "1058",
          xPais = "Brasil",
        },
        email = _remetente.Emails.FirstOrDefault(e => e.Principal)?.Endereco.Left(60) ?? _remetente.Emails.FirstOrDefault()?.Endereco.Left(60)
      };
    }

    /// <summary>
    /// Cria o tomador do xml
    /// </summary>
    /// <param name="_tomador"></param>
    /// <param name="_tipoTomador"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private tomador CreateTomador(Entidade _tomador, string _tipoTomador = null,  bool _homologacao = false)
    {
      // Called with a taker type code from CreateIde (toma4) and with null from CreateCTeOSModel;
      // a null taker returns null.
      if (_tomador == null)
      {
        return null;
      }
      var _enderecoTomador = _tomador.Enderecos.FirstOrDefault(e => e.Principal) ?? _tomador.Enderecos.FirstOrDefault();
      // The type code goes to the tomador constructor. Here the phone is always the first one, not
      // the principal one, and the street name is passed through Left(255) rather than 60.
      return new tomador(_tipoTomador)
      {
        CNPJ = _tomador.Codigo.Length == 14 ? _tomador.Codigo : null,
        CPF = _tomador.Codigo.Length == 11 ? _tomador.Codigo : null,
        IE = _tomador.Documentos.FirstOrDefault(d => d.TipoId == "IE")?.Numero,
        xNome = !_homologacao ? _tomador.Nome.Left(60) : "CT-E EMITIDO EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL",
        xFant = _tomador.NomeFantasia,
        fone = _tomador.Telefones.FirstOrDefault()?.Numero.RemoveSpecialChars().Replace(" ", string.Empty),
        enderToma = new enderToma()
        {
          xLgr = _enderecoTomador.Logradouro.Left(255),
          nro = !string.IsNullOrEmpty(_enderecoTomador.Numero) ? _enderecoTomador.Numero : "SN",
          xCpl = _enderecoTomador.Complemento.Left(60),
          xBairro = _enderecoTomador.Bairro.Left(60),
          cMun = _enderecoTomador.CidadeId.ToString(),
          xMun = _enderecoTomador.Cidade?.Nome.Left(60),
          CEP = _enderecoTomador.Cep.Left(8),
          UF = _enderecoTomador.Cidade.Estado.Sigla,
          cPais = "1058",
          xPais = "Brasil",
        },
        email = _tomador.Emails.FirstOrDefault(e => e.Principal)?.Endereco.Left(60) ?? _tomador.Emails.FirstOrDefault()?.Endereco.Left(60)
      };
    }

    /// <summary>
    /// Cria os dados do ct-e para ser utilizado na serialização
    /// </summary>
    /// <param name="_cte"></param>
    /// <param name="_versao"></param>
    /// <param name="_contigencia"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private cteProc CreateCTeModel(CTeInformacao _cte, string _versao, bool _contigencia, bool _homologacao = false)
    {
      // The stored model is replaced before the model check, so even a rejected call leaves a new
      // empty cteProc in _dfeProc.
      this._dfeProc = new cteProc();
      // Only model 57 is accepted here; CT-e OS records go through CreateCTeOSModel.
      if(_cte.Modelo != "57")
      {
        throw new DFeException("Documento informado não é um CT-e válido"); 
      }

      // CreateIde runs first in this initializer and sets ChaveAcesso, which the Id assignment
      // after the initializer depends on. TipoCTe 1 adds the complement group and TipoCTe 2 adds
      // the annulment group; type 2 requires DataEmissaoDeclaracaoNaoContribuinte to have a value.
      var _cteModel = new infCte()
      {
        versao = _versao,
        ide = this.CreateIde(_cte, _contigencia),
        compl = this.CreateDadosComplementares(_cte),
        emit = this.CreateEmitente(_cte.Empresa, _homologacao),
        rem = this.CreateRemetente(_cte.Remetente, _homologacao),
        exped = this.CreateExpedidor(_cte.Expedidor, _homologacao),
        receb = this.CreateRecebedor(_cte.Recebedor, _homologacao),
        dest = this.CreateDestinatario(_cte.Destinatario, _homologacao),
        vPrest = this.CreateValoresPrestacaoServico(_cte),
        imp = this.CreateImpostos(_cte.Imposto, _cte.Empresa.SimplesNacional),
        infCTeNorm = this.CreateInformacoesCTe(_cte, _versao),
        infCteComp = _cte.TipoCTe != 1 ? null : new infCteComp { chCTe = _cte.ChaveAcessoOriginal },
        infCteAnu = _cte.TipoCTe != 2 ? null : new infCteAnu { chCte = _cte.ChaveAcessoOriginal, dEmi = _cte.DataEmissaoDeclaracaoNaoContribuinte.Value.ToString("yyyy-MM-dd") },
        autXML = null
      };
      // The Id is the CTe prefix followed by the 44-digit key that CreateIde produced during this
      // same build.
      _cteModel.Id = "CTe" + this.ChaveAcesso;
      // Only the CTe root is filled; CTeOS stays unset for model 57.
      this._dfeProc.CTe = new CTeRoot()
      {
        infCte = _cteModel
      };

      return this._dfeProc;
    }

    /// <summary>
    /// Cria os dados do ct-e os para ser utilizado na serialização
    /// </summary>
    /// <param name="_cte"></param>
    /// <param name="_versao"></param>
    /// <param name="_contigencia"></param>
    /// <param name="_homologacao"></param>
    /// <returns></returns>
    private cteProc CreateCTeOSModel(CTeInformacao _cte, string _versao, bool _contigencia, bool _homologacao = false)
    {
      // Same sequence as CreateCTeModel, but only model 67 is accepted.
      this._dfeProc = new cteProc();
      if (_cte.Modelo != "67")
      {
        throw new DFeException("Documento informado não é um CT-e OS válido");
      }
      // CT-e OS has no sender, shipper, receiver or recipient groups; the taker comes from
      // CreateTomador with no type code. The complement and annulment groups follow the same
      // TipoCTe 1 and 2 rules as model 57.
      var _cteOsModel = new infCteOS()
      {
        versao = _versao,
        ide = this.CreateIde(_cte, _contigencia),
        compl = this.CreateDadosComplementares(_cte),
        emit = this.CreateEmitente(_cte.Empresa, _homologacao),
        toma = this.CreateTomador(_cte.Tomador, null, _homologacao),
        vPrest = this.CreateValoresPrestacaoServico(_cte),
        imp = this.CreateImpostos(_cte.Imposto, _cte.Empresa.SimplesNacional),
        infCTeNorm = this.CreateInformacoesCTe(_cte, _versao),
        infCteComp = _cte.TipoCTe != 1 ? null : new infCteComp { chCTe = _cte.ChaveAcessoOriginal },
        infCteAnu = _cte.TipoCTe != 2 ? null : new infCteAnu { chCte = _cte.ChaveAcessoOriginal, dEmi = _cte.DataEmissaoDeclaracaoNaoContribuinte.Value.ToString("yyyy-MM-dd") },
        autXML = null
      };
      // This Id also relies on the ChaveAcesso set by CreateIde in the initializer just above.
      _cteOsModel.Id = "CTe" + this.ChaveAcesso;
      // The model goes into the CTeOS root; the CTe root stays unset.
      this._dfeProc.CTeOS = new CTeOSRoot()
      {
        infCte = _cteOsModel
      };

      return this._dfeProc;
    }

    /// <summary>
    /// Cria as informações do valor de prestação do serviço
    /// </summary>
    /// <param name="_cte"></param>
    /// <returns></returns>
    private vPrest CreateValoresPrestacaoServico(CTeInformacao _cte)
    {
      // One component is added per service item, with its description passed through Left(15);
      // with no items, Comp stays null.
      System.Collections.Generic.List<Comp> _comp = null;
      foreach (var item in _cte.Itens)
      {
        if (_comp == null)
        {
          _comp = new System.Collections.Generic.List<Comp>();
        }
        _comp.Add(new Comp()
        {
          xNome = item.Descricao.Left(15),
          vComp = item.Valor.FormatValueDFe()
        });
      }
      // The total and the receivable amount come directly from the record and are not recomputed
      // from the items.
      return new vPrest()
      {
        vTPrest = _cte.ValorTotalServicos.FormatValueDFe(),
        vRec = _cte.ValorReceber.FormatValueDFe(),
        Comp = _comp
      };
    }

    /// <summary>
    /// Processa o retorno da consulta na base do governo como sefaz autorizada.
    /// </summary>
    /// <param name="dfid">ID do documento fiscal</param>
    /// <param name="infProt">Informações do protocolo de retorno</param>
    /// <param name="versao">Versão do documento</param>
    /// <param name="xmlenviado">XML a ser processado</param>
    private void HandleRetorno_100(long dfid, infProt infProt, string versao, string xmlenviado, string xmlretorno)
    {
      // The sent and returned XML are combined into a processed document for the given version.
      // That document is stored with the key, receipt time and protocol number, and the final
      // argument is false, unlike the contingency path.
      var _xmlProc = this.SefazHelper.CriaProcesso(xmlenviado, xmlretorno, versao);
      dfRepos.ConfirmaAutorizacao(
        dfid,
        infProt.chCTe,
        infProt.dhRecbto,
        infProt.nProt,
        _xmlProc,
        false);
    }

    /// <summary>
    /// Processa o retorno da consulta na base do governo como sefaz autorizada, desde que dentro
    /// do período de 10 dias
    /// </summary>
    /// <param name="dfid">ID do documento fiscal</param>
    /// <param name="infProt">Informações do protocolo de retorno</param>
    /// <param name="versao">Versão do documento</param>
    /// <param name="xmlenviado">XML a ser processado</param>
    private void HandleRetorno_204(long dfid, infProt infProt, string versao, string xmlenviado, string xmlretorno)
    {
      // The current situation is queried by key and environment; the protocol and XML from that
      // query replace the ones that arrived with status 204.
      var _retorno = this.ConsultaSituacaoDFe(infProt.chCTe, infProt.tpAmb);
      // Only a status of 100 from the query is accepted; any other status raises a rejection
      // carrying the query's code and reason.
      if (int.Parse(_retorno.cStat) == 100)
      {
        HandleRetorno_100(dfid, _retorno.protCTe.infProt, versao, xmlenviado, _retorno.XmlRetorno);
      }
      else
      {
        throw new DFeRejeicaoException(_retorno.cStat, _retorno.xMotivo);
      }
    }

    /// <summary>
    /// Processa o retorno da consulta na base do governo como sefaz autorizada, desde que
    /// seja possível encontrar a chave de acesso no texto do motivo
    /// </summary>
    /// <param name="dfid">ID do documento fiscal</param>
    /// <param name="infProt">Informações do protocolo de retorno</param>
    /// <param name="versao">Versão do documento</param>
    /// <param name="xmlenviado">XML a ser processado</param>
    private void HandleRetorno_539(long dfid, infProt infProt, string versao, string xmlenviado)
    {
      // The situation is queried again by the submitted key; when the query returns 562, the
      // reason text is searched for another access key.
      var _retorno = this.ConsultaSituacaoDFe(infProt.chCTe, infProt.tpAmb);
      if (int.Parse(_retorno.cStat) == 562)
      {
        // The pattern takes the first run of 44 digits in xMotivo; when there is none, the 562
        // status is raised as a rejection.
        Regex rgChave = new Regex(@"\d{44}");
        var _match = rgChave.Match(_retorno.xMotivo);
        if (!_match.Success)
        {
          throw new DFeRejeicaoException(_retorno.cStat, _retorno.xMotivo);
        }
        // The key from the query and the key found in the text are split into their parts so they
        // can be compared field by field.
        var _chave = StringExtensions.GetDataFromChaveDFe(_retorno.protCTe.infProt.chCTe);
        var _chaveRetorno = StringExtensions.GetDataFromChaveDFe(_match.Value);
        // Year, month, UF, issuer, model, series, number and numeric code must all match. Emission
        // type and check digit may differ; any other difference is a rejection.
        if (_chave.Ano != _chaveRetorno.Ano ||
            _chave.CodigoEmitente != _chaveRetorno.CodigoEmitente ||
            _chave.CodigoNF != _chaveRetorno.CodigoNF ||
            _chave.Mes != _chaveRetorno.Mes ||
            _chave.Modelo != _chaveRetorno.Modelo ||
            _chave.NumeroNF != _chaveRetorno.NumeroNF ||
            _chave.Serie != _chaveRetorno.Serie ||
            _chave.UF != _chaveRetorno.UF)
        {
          throw new DFeRejeicaoException(_retorno.cStat, _retorno.xMotivo);
        }

        // Only when the submitted key has emission type 9 or 1 and the found key has type 1 is the
        // found key queried. In any other combination the 562 result is carried into the final
        // status check below.
        if (_chave.TipoEmissao == "9" || _chave.TipoEmissao == "1")
        {
          if (_chaveRetorno.TipoEmissao == "1")
          {
            _retorno = this.ConsultaSituacaoDFe(_match.Value, infProt.tpAmb);
          }
        }
      }

      // Whatever query result reached this point, only status 100 is saved as authorized; anything
      // else becomes a rejection.
      if (int.Parse(_retorno.cStat) == 100)
      {
        HandleRetorno_100(dfid, _retorno.protCTe.infProt, versao, xmlenviado, _retorno.XmlRetorno);
      }
      else
      {
        throw new DFeRejeicaoException(_retorno.cStat, _retorno.xMotivo);
      }
    }

    /// <summary>
    /// Cria o xml de contingência de uso do sistema sem comunicação com a SEFAZ.
    /// </summary>
    /// <param name="dfid">ID do documento fiscal</param>
    /// <param name="chnfe">Chave de acesso</param>
    /// <param name="dhrecbto">Data/hora de recebimento</param>
    /// <param name="versao">Versão do documento</param>
    /// <param name="xmlenviado">XML a ser processado</param>
    private void HandleRetorno_EmContingencia(long dfid, string chnfe, string dhrecbto, string versao, string xmlenviado)
    {
      // The generated CONT- number takes the place of the protocol number in ConfirmaAutorizacao.
      // SendAuthRequest later looks for protocols starting with CONT- to detect contingency.
      var _cont = $"CONT-{DateTime.Now:yyyyMMddHHmmsss}";
      // The sent XML is wrapped as a processed document with no return, then read back into a
      // cteProc so its ide can be edited.
      var _proc = XmlHelper.UnSerializer<cteProc>(this.SefazHelper.CriaProcesso(xmlenviado, null, versao));
      _proc.CTe.infCte.ide.xJust = "Indisponibilidade de conexao com o servico na SEFAZ de origem.";
      _proc.CTe.infCte.ide.dhCont = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
      // Model 55 gets tpEmis 7 and any other model gets 9. The contingency time here is the
      // current local time without an offset.
      _proc.CTe.infCte.ide.tpEmis = _proc.CTe.infCte.ide.mod == "55" ? "7" : "9";
      // The edited model is serialized again, and that XML is what gets stored.
      xmlenviado = XmlHelper.DoSerializer(_proc, this.SefazHelper.NamespaceXml);
      // The final argument is true, unlike HandleRetorno_100, which marks this record as saved
      // under contingency.
      dfRepos.ConfirmaAutorizacao(
          dfid,
          chnfe,
          dhrecbto,
          _cont,
          xmlenviado,
          true);
    }

    #endregion Métodos

    #region Propriedades

    /// <summary>
    /// Repositorio para lidar com os CT-es
    /// </summary>
    private ConhecimentoTransporteRepository cteRepos
    {
      get
      {
        // Lazy creation: the first access opens the repository, and later accesses reuse it until
        // Dispose clears the field.
        if (this._cteRepos == null)
        {
          this._cteRepos = new ConhecimentoTransporteRepository();
        }

        return this._cteRepos;
      }
    }

    /// <summary>
    /// Repositório para os documentos fiscais dos CT-es
    /// </summary>
    private DocumentosFiscaisRepository dfRepos
    {
      get
      {
        // Created on first use and shared by the HandleRetorno_* methods and SendAuthRequest; only
        // this repository is disposed by Dispose.
        if (this._dfRepos == null)
        {
          this._dfRepos = new DocumentosFiscaisRepository();
        }

        return this._dfRepos;
      }
    }

    /// <summary>
    /// Holds the 44-digit key without the CTe prefix. CreateIde overwrites it on every build, and
    /// it is read after the build by the model Id, the QR code data and the contingency path.
    /// </summary>
    public string ChaveAcesso { get; set; }

    #endregion Propriedades
    /// <summary>
    /// Evento de cancelamento de uma CT-e
    /// </summary>
    /// <param name="id">ID do registro no sistema</param>
    /// <param name="justificativa">Justificativa do cancelamento</param>
    /// <returns>Indica se o cancelamento foi realizado</returns>
    public bool SendCancelRequest(long id, string justificativa)
    {
      // The company repository lives only for this call and is disposed when the method returns or
      // throws.
      using (var empresaRepos = new EmpresaRepository())
      {
        // The result depends on the stored situation: authorized documents are cancelled at SEFAZ,
        // pending ones are deleted, already cancelled ones raise an error, and any other state
        // returns false.
        var cteInfo = this.cteRepos.SearchTyped(null, id);
        if (cteInfo != null)
        {
          if (cteInfo.Situacao == SituacaoDFe.Autorizado)
          {
            // The justification must be 15 to 255 characters; null, empty, too short or too long
            // each raise DFeInvalidJustificationException before any service call.
            if (string.IsNullOrEmpty(justificativa))
            {
              throw new DFeInvalidJustificationException("Justificativa informada inválida.");
            }
            else if (justificativa.Length < 15)
            {
              throw new DFeInvalidJustificationException("Justificativa informada não possui o tamanho mínimo necessário. (15)");
            }
            else if (justificativa.Length > 255)
            {
              throw new DFeInvalidJustificationException("Justificativa informada excede o tamanho máximo permitido. (255)");
            }


            // The company is loaded only for authorized documents, because only this path needs a
            // certificate.
            var emitente = empresaRepos.Find(cteInfo.EmpresaId);
            if (emitente == null)
            {
              throw new DFeInvalidEmitDataException($"Não foi possível encontrar os dados da empresa com o id: {cteInfo.EmpresaId}");
            }
            // The company certificate is installed on the shared helper before the event is sent,
            // and it stays there for later calls on this instance.
            this.SefazHelper.Certificate = emitente.ParametroFiscal.Certificado.ToX509Certificate2(emitente.ParametroFiscal.CertificadoSenha);
            // The cancellation event carries the key, the justification and the number of the
            // first protocol, which is null when there are no protocols.
            if (this.EnviaEvento(
              emitente,
              cteInfo.ChaveAcesso,
              Enumeradores.SefazEventoEnum.Cancelamento,
              justificativa,
              cteInfo.Protocolos?.FirstOrDefault()?.Numero,
              null,
              ""))
            {
              // The local record is marked cancelled only after EnviaEvento reports success; a
              // false result returns false and leaves the record unchanged.
              return this.cteRepos.CancelCTe(id);
            }
            return false;
          }
          else if (cteInfo.Situacao == SituacaoDFe.Pendente)
          {
            // A pending document was never authorized, so its record is deleted instead of being
            // cancelled at SEFAZ.
            return cteRepos.Delete(cteInfo.Id.ToString());
          }
          else if (cteInfo.Situacao == SituacaoDFe.Cancelado)
          {
            throw new DFeException("CT-e já estornado!");
          }
          else
          {
            // Any other situation, such as denied or contingency, is neither cancelled nor
            // deleted.
            return false;
          }
        }

        // A missing record raises a plain Exception here, whereas SendAuthRequest raises
        // DFeException for the same case.
        throw new Exception($"CT-e com ID:{id} não encontrado!");
      }
    }

    #region Gravação

    /// <summary>
    /// Envia o CT-e para autorização na SEFAZ e registra o retorno
    /// </summary>
    /// <param name="cteId">ID do CT-e no sistema</param>
    /// <param name="allowrejeicoesoffline">Permite tratar rejeições como contingência off-line</param>
    /// <returns>Boleano indicando se o envio foi realizado</returns>
    public bool SendAuthRequest(long cteId, bool allowrejeicoesoffline = false)
    {
      var xmlenviado = string.Empty;
      var mensagemErro = string.Empty;
      QrCodeData qrCodeData = null;
      // The offline-rejection flag is set on the shared helper before anything else and stays set
      // for later calls on this instance.
      this.SefazHelper.Utils.AllowRejeicoesOffLine = allowrejeicoesoffline;
      using (var empresaRepos = new EmpresaRepository())
      {
        // Only a found record goes further; a missing one raises DFeException at the end.
        var cteInfo = this.cteRepos.SearchTyped(null, cteId);
        if (cteInfo != null)
        {
          // This first guess reads only the first protocol's offline flag. The block after the
          // service lookup replaces it, except for a pending document with no protocols, where the
          // guess is already false.
          var _contigencia = (cteInfo.Protocolos.Count > 0 && cteInfo.Protocolos.FirstOrDefault().ContingenciaOffLine);
          var emitente = empresaRepos.Find(cteInfo.EmpresaId);
          if (emitente == null)
          {
            throw new DFeInvalidEmitDataException($"Não foi possível encontrar os dados da empresa com o id: {cteInfo.EmpresaId}");
          }
          // The environment is chosen from the company's fiscal parameters and the model, and is
          // used for both the authorization and the QR code service lookups.
          var _ambiente = this.GetAmbiente(emitente.ParametroFiscal, cteInfo.Modelo);
          // The certificate is installed before the address checks, so a company without an
          // address still leaves its certificate on the helper.
          this.SefazHelper.Certificate = emitente.ParametroFiscal.Certificado.ToX509Certificate2(emitente.ParametroFiscal.CertificadoSenha);
          if (emitente.Endereco == null)
          {
            throw new DFeInvalidEmitDataException("Empresa sem informações de endereço! id: " + emitente.Codigo);
          }
          if (emitente.Endereco.Cidade == null)
          {
            throw new DFeInvalidEmitDataException("Endereço da empresa incompleto! id: " + emitente.Codigo);
          }

          // The numeric state id selects the SEFAZ endpoint for both services looked up below.
          var _estado = emitente.Endereco.Cidade.EstadoId.ToString();

          // Model 57 uses the synchronous reception service, and any other model uses the OS
          // reception service; a missing service entry stops the send with the state, environment
          // and model in the message.
          var _servicoAutorizacao = this.SefazHelper.Utils.GetSefazService( ((cteInfo.Modelo == "57") ? Enumeradores.SefazServicesEnum.CTeRecepcaoSincV4 :  Enumeradores.SefazServicesEnum.CTeRecepcaoOSV4), _estado, _ambiente, cteInfo.Modelo);
          if (_servicoAutorizacao == null)
          {
            throw new DFeInvalidServiceDataException("Não foi possível encontrar os dados do serviço: [CTeRecepcaoSincV4/CTeRecepcaoOSV4 - UF: " + _estado + "  - Ambiente: " + _ambiente + " - Modelo: " + cteInfo.Modelo + "]");
          }

          // This replaces the first-protocol check above. Documents awaiting submission look at
          // all their protocols, while any other state counts as contingency only when it is
          // Contigencia.
          if (cteInfo.Situacao == SituacaoDFe.Pendente)
          {
            if (cteInfo.Protocolos != null && cteInfo.Protocolos.Count > 0)
            {
              // A protocol counts as contingency when its number starts with CONT-, the prefix
              // written by HandleRetorno_EmContingencia, or when it carries the offline flag.
              _contigencia = cteInfo.Protocolos?.Any(p => p.Numero.StartsWith(cteInfo.DataEmissao.ToString("CONT-")) || p.ContingenciaOffLine) == true;
            }
          }
          else
          {
            _contigencia = cteInfo.Situacao == SituacaoDFe.Contigencia;
          }
          // Model 57 is built as a CT-e and any other model as a CT-e OS. The homologation flag
          // from the fiscal parameters switches the party names to the test text.
          cteProc model = null;
          if(cteInfo.Modelo == "57")
          {
            model = this.CreateCTeModel(cteInfo, _servicoAutorizacao.VersaoLayout, _contigencia, emitente.ParametroFiscal.AmbienteHomologacaoDFe);
          }
          else
          {
            model = this.CreateCTeOSModel(cteInfo, _servicoAutorizacao.VersaoLayout, _contigencia, emitente.ParametroFiscal.AmbienteHomologacaoDFe);
          }
          if (model == null)
          {
            throw new DFeException("Informações não carregadas!");
          }
          retCTe _retorno = null;
          try
          {
            // The QR code service is looked up with the same state, environment and model as the
            // authorization service.
            var _servicoQrCode = this.SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.ConsultaQRCode, _estado, _ambiente, cteInfo.Modelo);
            // DiaEmissao takes characters 8 and 9 of dhEmi, which begins yyyy-MM-dd, so it is the
            // day of the month. ValorNF is the formatted service total.
            qrCodeData = new QrCodeData
            {
              ChaveAcesso = this.ChaveAcesso,
              DiaEmissao = cteInfo.Modelo == "57" ? model.CTe.infCte.ide.dhEmi.Substring(8, 2) : model.CTeOS.infCte.ide.dhEmi.Substring(8, 2),
              TpAmb = _ambiente,
              Url = _servicoQrCode.Url,
              ValorNF = cteInfo.Modelo == "57" ? model.CTe.infCte.vPrest.vTPrest : model.CTeOS.infCte.vPrest.vTPrest
            };
            // This locally serialized XML is what the catch and finally blocks record if the
            // transmission fails before it returns.
            xmlenviado = XmlHelper.DoSerializer(model.CTe, this.SefazHelper.NamespaceXml);
            // The CTe root, the service entry and the QR code data go to the helper. The returned
            // retCTe carries the XML as sent and as received, along with the outer and protocol
            // statuses.
            _retorno = this.SefazHelper.Autorizacao(model.CTe, _servicoAutorizacao, true, qrCodeData);
            // From here on, the XML the helper reports as sent replaces the local serialization.
            xmlenviado = _retorno.XmlEnviado;
            // The protocol is examined only when the outer status is 104; any other outer status
            // becomes a rejection with the outer code and reason.
            if (int.Parse(_retorno.cStat) == 104)
            {
              // Protocol statuses 100 and 150 are saved directly, 204 and 539 trigger a situation
              // query first, and every other status is raised as a rejection.
              switch (int.Parse(_retorno.protCTe.infProt.cStat))
              {
                case 100:
                case 150:
                  HandleRetorno_100(cteId, _retorno.protCTe.infProt, _retorno.versao, _retorno.XmlEnviado, _retorno.XmlRetorno);
                  break;
                case 204:
                  HandleRetorno_204(cteId, _retorno.protCTe.infProt, _retorno.versao, _retorno.XmlEnviado, _retorno.XmlRetorno);
                  break;
                case 539:
                  HandleRetorno_539(cteId, _retorno.protCTe.infProt, _retorno.versao, _retorno.XmlEnviado);
                  break;
                default:
                  throw new DFeRejeicaoException(_retorno.protCTe.infProt.cStat, _retorno.protCTe.infProt.xMotivo);
              }
            }
            else
            {
              throw new DFeRejeicaoException(_retorno.cStat, _retorno.xMotivo);
            }
          }
          catch (ContingenciaOffLineException e)
          {
            // The offline exception is logged and its message kept for the finally block; the
            // document is then saved under contingency.
            Logger.Error(e);
            // When a return exists its status and reason form the message; otherwise the full
            // exception text is used.
            mensagemErro =
              _retorno != null
              ? $"{_retorno?.cStat} - {_retorno?.xMotivo}"
              : e.FullMessageException();
            // The contingency record uses the current key, the model's emission time as the
            // receipt time, and the XML carried by the exception, not xmlenviado.
            this.HandleRetorno_EmContingencia(
                cteId,
                this.ChaveAcesso,
                model.CTe.infCte.ide.dhEmi,
                _servicoAutorizacao.VersaoLayout,
                e.XmlEnviado);
          }
          catch (UsoDenegadoException e)
          {
            // Denial is logged and recorded as Denegado with the message and the latest XML. It is
            // not rethrown, so the method goes on to return true.
            Logger.Error(e);
            mensagemErro =
              _retorno != null
              ? $"{_retorno?.cStat} - {_retorno?.xMotivo}"
              : e.FullMessageException();
            dfRepos.AtualizaSituacaoDFe(cteId, SituacaoDFe.Denegado, mensagemErro, xmlenviado);
          }
          catch (DFeRejeicaoException e)
          {
            Logger.Error(e);
            // When a return exists, the exception's own code and reason form the message; the
            // error then goes up as a plain Exception built from the full message.
            mensagemErro =
              _retorno != null
              ? $"{e?.cStat} - {e?.Motivo}"
              : e.FullMessageException();
            throw new Exception(e.FullMessageException());
          }
          catch (Exception e)
          {
            Logger.Error(e);
            // Any other error is logged and rethrown unchanged; the finally block still runs
            // first.
            throw;
          }
          finally
          {
            // Runs on every exit from the try: success, rethrow, and after the Denegado update. It
            // records EmitidaLote with mensagemErro, which is empty on success, and the latest
            // xmlenviado.
            dfRepos.AtualizaSituacaoDFe(
              cteId,
              SituacaoDFe.EmitidaLote,
              mensagemErro,
              xmlenviado);
          }
        }
        else
        {
          // The record must exist; nothing is built or sent for an unknown id.
          throw new DFeException($"CT-e com ID:{cteId} não encontrado!");
        }
      }
      // True whenever no exception escaped, which includes the contingency and denied outcomes as
      // well as authorization.
      return true;
    }
    #endregion
  }
}

/*
 * Builds fiscal document events (correction, cancellation, financial conference and its
 * cancellation, and recipient manifestation), sends them to the SEFAZ event reception service, and
 * records accepted results. EnviaEvento chooses the endpoint and organ code by event type, numbers
 * the event through EventosDFeRepository, fills the fields that vary by event, calls
 * SefazHelper.RecepcaoEvento, and on acceptance saves the event row and the protocol XML.
 * Rejections surface as DFeRejeicaoException. A cancellation answered with 580 is checked through
 * ConsultaSituacaoDFe and, if the document is already cancelled, recorded as a success.
 * CreateDetPag supplies the payment list for the financial conference event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Leiautes.DFe.Retornos;
using FenteDex.BaseModels.Sistema;
using FenteDex.EFModel;
using FenteDex.Library;
using FenteDex.Library.DataObjects;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Repository.Auxiliares;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Financeiro;

namespace FenteDex.Helpers.DFe.Servicos
{
  /// <summary>
  /// Abstract base for SEFAZ services. Derived classes pass the user token, and all of them share
  /// one SefazHelper instance for service lookup and web service calls.
  /// </summary>
  public abstract class SefazServiceBase
  {
    protected static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Used as cOrgao and as the service lookup state when a financial conference event must go to
    /// SVRS instead of the company's own state.
    /// </summary>
    protected const string CONST_SVRS_UF = "92";
    protected const string CONST_AN_UF = "91";
    /// <summary>
    /// Used as the environment in the manifestation service lookup, so those events ignore
    /// empresa.AmbienteSefaz.
    /// </summary>
    protected const string CONST_AN_Ambiente = "1";

    protected SefazHelper SefazHelper { get; set; } = new SefazHelper();
    public SefazServiceBase(string usertoken)
    {
      UserToken = usertoken;
    }
    #region Properties Conditional/Mandatory Get and Set Accessors

    /// <summary>
    /// Fixed text sent as xCondUso only on correction events; the builder recreates the same string
    /// on every read.
    /// </summary>
    private string CondicaoUsoCorrecao
    {
      get
      {
        var buff = new System.Text.StringBuilder();
        buff.Append("A Carta de Correcao e disciplinada pelo paragrafo 1o-A do art. 7o do Convenio S/N, de 15 de dezembro de 1970 ");
        buff.Append("e pode ser utilizada para regularizacao de erro ocorrido na emissao de documento fiscal, desde que o erro nao esteja relacionado com: ");
        buff.Append("I - as variaveis que determinam o valor do imposto tais como: base de calculo, aliquota, diferenca de preco, quantidade, valor da operacao ou da prestacao; ");
        buff.Append("II - a correcao de dados cadastrais que implique mudanca do remetente ou do destinatario; ");
        buff.Append("III - a data de emissao ou de saida.");
        return buff.ToString();
      }
    }

    public string UserToken { get; set; }

    /// <summary>
    /// Returns one detPagEvento per negotiation found for idOrigem; when there is none, it returns
    /// one per payment in dfInf; when neither exists, it returns an empty list. The payer is the
    /// document's entity, falling back to the company when dfInf or its entity data is null, and
    /// the receiver is always the company.
    /// </summary>
    private List<detPagEvento> CreateDetPag(EmpresaInfo empresa, DFInformacao dfInf, string idOrigem)
    {
      List<detPagEvento> pagamentos = new List<detPagEvento>();
      using (var financeiroRepo = new TitulosFinanceirosRepository())
      {
        var negociacoes = financeiroRepo.GetNegociacaoInfo(idOrigem);
        // Negotiations take priority: once any exist, dfInf.Pagamentos is not read at all.
        if (negociacoes.Any())
        {
          foreach (var negociacao in negociacoes)
          {
            var pagEvento = new detPagEvento
            {
              dPag = negociacao.DataPagamento.ToString("yyyy-MM-dd"),
              CNPJPag = dfInf?.EntidadeDF?.Codigo?.RemoveSpecialChars() ?? empresa.Codigo.RemoveSpecialChars(),
              UFPag = (dfInf?.EntidadeDF?.Endereco?.EstadoSigla) ?? (empresa.Endereco.EstadoSigla),
              CNPJReceb = empresa.Codigo.RemoveSpecialChars(),
              UFReceb = empresa.Endereco.EstadoSigla,
              indPag = (negociacao.TipoPagamentoDFe == "01" ? "0" : "1"),
              tPag = negociacao.TipoPagamentoDFe,
              vPag = negociacao.ValorTotal.FormatValueDFePagamentoEvento()
            };

            // BandeiraCartao e código de credenciadora de cartão(tBand e cAut)
            switch (pagEvento.tPag)
            {
              // cartão credito, debito, alimentação e outros
              case "03":
              case "04":
              case "13":
              case "18":
                // A null brand leaves tBand null; otherwise the value is padded to two digits,
                // e.g. 3 becomes "03". When the authorization code sanitizes to empty, the NSU is
                // sent as cAut instead.
                pagEvento.tBand = negociacao.CartaoBandeiraDFe?.ToInt().ToString("00");
                pagEvento.cAut = negociacao.Autorizacao.Sanitize();
                if (string.IsNullOrEmpty(pagEvento.cAut))
                {
                  pagEvento.cAut = negociacao.NSU.Sanitize();
                }
                break;
              // outros -> descrição do cartão
              case "99":
                // Type "99" carries a free text description of the payment instead of card data.
                pagEvento.xPag = negociacao.CartaoDescricao.Sanitize();
                break;
            }
            pagamentos.Add(pagEvento);
          }
        }
        else
        {
          // No negotiation date exists on this path, so dPag is the current local date. indPag
          // follows the same rule as above: type "01" gives "0" and any other type gives "1".
          if (dfInf?.Pagamentos?.Any() == true)
          {
            foreach (var pagamento in dfInf.Pagamentos)
            {
              var pagEvento = new detPagEvento
              {
                dPag = DateTime.Now.ToString("yyyy-MM-dd"),
                CNPJPag = dfInf?.EntidadeDF?.Codigo?.RemoveSpecialChars() ?? empresa.Codigo.RemoveSpecialChars(),
                UFPag = (dfInf?.EntidadeDF?.Endereco?.EstadoSigla) ?? (empresa.Endereco.EstadoSigla),
                CNPJReceb = empresa.Codigo.RemoveSpecialChars(),
                UFReceb = empresa.Endereco.EstadoSigla,
                indPag = (pagamento.DocumentoFinanceiro.TipoPagamentoDFe == "01" ? "0" : "1"),
                tPag = pagamento.DocumentoFinanceiroInfo?.TipoPagamentoDFe ?? pagamento.DocumentoFinanceiro.TipoPagamentoDFe,
                vPag = pagamento.Valor.FormatValueDFePagamentoEvento()
              };

              // BandeiraCartao e código de credenciadora de cartão(tBand e cAut)
              switch (pagEvento.tPag)
              {
                // cartão credito, debito, alimentação e outros
                case "03":
                case "04":
                case "13":
                case "18":
                  // For card types a null DocumentoFinanceiroInfo leaves tBand and cAut null; tPag
                  // itself falls back to DocumentoFinanceiro when the info is null.
                  pagEvento.tBand = pagamento.DocumentoFinanceiroInfo?.CartaoBandeiraDFe.ToString("00");
                  pagEvento.cAut = pagamento.DocumentoFinanceiroInfo?.Autorizacao.Sanitize();
                  if (string.IsNullOrEmpty(pagEvento.cAut))
                  {
                    pagEvento.cAut = pagamento.DocumentoFinanceiroInfo?.NSU.Sanitize();
                  }
                  break;
                // outros -> descrição do cartão
                case "99":
                  // The description comes from DocumentoFinanceiro even though tPag may have come
                  // from DocumentoFinanceiroInfo.
                  pagEvento.xPag = pagamento.DocumentoFinanceiro?.Descricao.Sanitize();
                  break;
              }
              pagamentos.Add(pagEvento);
            }
          }
        }
        return pagamentos;
      }
    }

    #endregion
    #region Metodos Internos

    /// <summary>
    /// Returns true when SEFAZ accepts the event, or when a 580 cancellation is confirmed by a
    /// status query. Every other outcome throws, so the shown code never returns false. Only the
    /// parameters that match tipoevento are used: protocolo for cancellation and conference
    /// cancellation, correcao for correction, and dfInf with idOrigemDf for the financial
    /// conference.
    /// </summary>
    protected bool EnviaEvento(EmpresaInfo empresa, string chnfe, Enumeradores.SefazEventoEnum tipoevento, string justificativa = null,
      string protocolo = "", string correcao = null, string protocoloExt = "", Guid? usuarioCancId = null, DFInformacao dfInf = null, string idOrigemDf = "")
    {
      string codEvento, estadoemp;
      // codEvento is the enum's integer value as text. It is used for the repository sequence
      // lookup, the Id prefix, tpEvento and the stored EventoCodigo.
      int iCodEvento = (int)tipoevento;
      codEvento = iCodEvento.ToString();
      estadoemp = empresa.Endereco.EstadoId.ToString();
      // The offset is fixed at -03:00 and the time is derived from UTC shifted by that offset,
      // independent of the server's zone. Example: 2024-05-10T14:30:00-03:00.
      var dhEvento = DateTime.UtcNow.AddHours(-3).ToString("yyyy-MM-ddTHH:mm:ss") + "-03:00";

      using (var auxiliaresRepo = new AuxiliaresRepository())
      {
        using (var docRepo = new DocumentosFiscaisRepository())
        {
          using (var evtRepo = new EventosDFeRepository())
          {
            // The sequence is scoped to company, key and event code. It fills both idLote and
            // nSeqEvento, and it is padded to two digits in the Id: sequence 3 gives "ID" +
            // codEvento + chnfe + "03".
            short idLote = evtRepo.GetSequencialEvento(empresa.Id, chnfe, codEvento);
            ChaveDFeData chdata = chnfe.GetDataFromChaveDFe();
            string modelo = chdata.Modelo;

            #region Retorna a configuração do serviço a ser enviado

            // For an event type without a case here, the default-constructed service stays in
            // place, so its layout version and environment fields are whatever ServicoSefaz sets
            // by default.
            ServicoSefaz servicoevt = new ServicoSefaz();
            switch (tipoevento)
            {
              case Enumeradores.SefazEventoEnum.Correcao:
              case Enumeradores.SefazEventoEnum.Cancelamento:
                servicoevt = SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.RecepcaoEvento, estadoemp, empresa.AmbienteSefaz, modelo);
                break;

              //Para os eventos de EConf
              // Atenção: Envio deve ser para a SVRS exceto em UF que permitem o envio pela própria UF
              //  - Se em outro estado, envia para a SVRS 
              //  - Se não for NFCe, envia para a SVRS 
              case Enumeradores.SefazEventoEnum.ConferenciaFinanceira:
              case Enumeradores.SefazEventoEnum.ConferenciaFinanceiraCancelamento:
                // Model "55", or a state where EConf through NFC-e is not allowed, routes to SVRS.
                // estadoemp is overwritten, so the same code also becomes cOrgao in the event.
                // Example: an NFC-e (model "65") in a permitting state keeps the company's own
                // state code.
                estadoemp = (chdata.Modelo == "55" || !auxiliaresRepo.GetEstadoPermiteEconfFromNFCe(estadoemp)) ? CONST_SVRS_UF : estadoemp;
                servicoevt = SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.RecepcaoEvento, estadoemp, empresa.AmbienteSefaz, modelo);
                break;

              case Enumeradores.SefazEventoEnum.Confirmacao:
              case Enumeradores.SefazEventoEnum.Ciencia:
              case Enumeradores.SefazEventoEnum.Desconhecimento:
              case Enumeradores.SefazEventoEnum.NaoRealizada:
                // Manifestation events always use the national organ code as cOrgao, whatever the
                // company's state.
                estadoemp = CONST_AN_UF;
                servicoevt = SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.RecepcaoEvento, CONST_AN_UF, CONST_AN_Ambiente, modelo);
                break;

              default:
                break;
            }

            #endregion
            // Exactly one of CNPJ or CPF is filled, based on the company code's type. The other
            // stays null, so only the matching element is serialized.
            envEvento nenv = new envEvento
            {
              idLote = idLote.ToString(),
              Versao = servicoevt.VersaoLayout,
              evento = new evento
              {
                Versao = servicoevt.VersaoLayout,
                infEvento = new infEvento
                {
                  Id = $"ID{codEvento}{chnfe}{idLote:00}",
                  cOrgao = estadoemp,
                  tpAmb = servicoevt.Ambiente,
                  CNPJ = empresa.Codigo.CpfOuCnpj() == Library.Enumerations.TipoCodigoEntidade.CNPJ ? empresa.Codigo : null,
                  CPF = empresa.Codigo.CpfOuCnpj() == Library.Enumerations.TipoCodigoEntidade.CPF ? empresa.Codigo : null,
                  chNFe = chnfe,
                  dhEvento = dhEvento,
                  tpEvento = codEvento,
                  nSeqEvento = idLote.ToString(),
                  verEvento = servicoevt.VersaoLayout,
                  detEvento = new detEvento
                  {
                    descEvento = tipoevento.GetEnumDescription(),
                    xJust = justificativa.RemoveSpecialChars(),
                    Versao = servicoevt.VersaoLayout,
                    xCorrecao = correcao.RemoveSpecialChars()
                  }
                }
              }
            };

            #region Completando os dados específicos de acordo com o Evento
            // reason is never changed and is passed to RecepcaoEvento as an empty string.
            string reason = "";
            // tipoevt labels the protocol row saved on success. It stays empty for event types
            // without a case below.
            string tipoevt = "";
            switch (tipoevento)
            {
              case Enumeradores.SefazEventoEnum.Correcao:
                nenv.evento.infEvento.detEvento.xCondUso = CondicaoUsoCorrecao;
                tipoevt = "evento_cce";
                break;

              case Enumeradores.SefazEventoEnum.Cancelamento:
                nenv.evento.infEvento.detEvento.nProt = protocolo;
                tipoevt = "evento_cancelamento";
                break;

              case Enumeradores.SefazEventoEnum.ConferenciaFinanceira:
                nenv.evento.infEvento.detEvento.verAplic = docRepo.SystemInfo.VersaoSistema;
                // Payments are attached only to the financial conference event. Its cancellation
                // carries only the original event protocol in nProtEvento.
                nenv.evento.infEvento.detEvento.Pagamentos = this.CreateDetPag(empresa, dfInf, idOrigemDf);
                tipoevt = "evento_econf";
                break;

              case Enumeradores.SefazEventoEnum.ConferenciaFinanceiraCancelamento:
                nenv.evento.infEvento.detEvento.nProtEvento = protocolo;
                tipoevt = "evento_cancelamentoeconf";
                break;

              case Enumeradores.SefazEventoEnum.Confirmacao:
              case Enumeradores.SefazEventoEnum.Ciencia:
              case Enumeradores.SefazEventoEnum.Desconhecimento:
              case Enumeradores.SefazEventoEnum.NaoRealizada:
                tipoevt = "evento_manifestacao";
                break;

              default:
                break;
            }
            #endregion

            #region Chamando o Web Service

            retEnvEvento retornoevt = SefazHelper.RecepcaoEvento(nenv, servicoevt, reason);

            // Batch status 128 means the batch was processed; acceptance of the single event is
            // decided by the inner infEvento.cStat below. int.Parse throws FormatException if
            // either status is not numeric.
            if (int.Parse(retornoevt.cStat) == 128)
            {
              // The request event and the SEFAZ reply are serialized together once, before the
              // status switch. Both success branches then store this XML with the protocol.
              string xmlretevt = XmlHelper.DoSerializer(new procEventoNFe
              {
                Evento = nenv.evento,
                retEvento = retornoevt.retEvento
              }, SefazHelper.NamespaceXml);

              switch (int.Parse(retornoevt.retEvento.infEvento.cStat))
              {
                //Evento vinculado a NFe e retornou no web service ou já constava na base da SEFAZ
                case 128:
                case 135:
                case 573:
                  // The event row is written before the protocol. UsuarioCancelamentoId is kept
                  // only for cancellations, and RetornoData is parsed from SEFAZ's registration
                  // timestamp.
                  evtRepo.AddOrUpdate(new DFEventoDFe
                  {
                    Correcao = correcao,
                    Data = DateTime.Parse(dhEvento),
                    EmpresaId = empresa.Id.ToGuid(),
                    EventoCodigo = codEvento,
                    EventoDescricao = tipoevento.GetEnumDescription(),
                    EventoSequencial = idLote,
                    Justificativa = justificativa,
                    Id = chnfe,
                    ProtocoloCancelamentoExt = protocoloExt,
                    // Se tive protocolo é porque foi sucesso a operação
                    RetornoData = DateTime.Parse(retornoevt.retEvento.infEvento.dhRegEvento),
                    RetornoProtocolo = retornoevt.retEvento.infEvento.nProt,
                    UsuarioCancelamentoId = tipoevento == Enumeradores.SefazEventoEnum.Cancelamento ? usuarioCancId : (Guid?)null
                  });

                  // Grava protocolo
                  using (var protocolosRepo = new DFeProtocolosRepository())
                  {
                    protocolosRepo.SaveProtocolo(chnfe, retornoevt.retEvento.infEvento.dhRegEvento, retornoevt.retEvento.infEvento.nProt, tipoevt, chnfe, xmlretevt);
                  }

                  return true;

                #region Consulta se fez o envio do Evento de Cancelamento por outro sistema ou forma de contingência
                // For a cancellation, a 580 reply leads to a status query instead of failing at
                // once. For any other event type it falls through to the throw below.
                case 580:
                  // Atenção, caso fez a consulta de Cancelamento e retorno de NF cancelada tem que enviar COMO SUCESSO a requisição
                  //    Por que , como retornou NF cancelada, vai ocorrer a atualização da NOTA para que seja apresentado para o usuário
                  if (tipoevento == Enumeradores.SefazEventoEnum.Cancelamento)
                  {
                    // The query uses the environment of the event service, so it runs against the
                    // same environment the event was sent to.
                    var sefazCons = ConsultaSituacaoDFe(chnfe, servicoevt.Ambiente);
                    // Only status 101 from the query counts as an existing cancellation. The
                    // defaults (current time, "NAO_RET_CONSULT") are stored when the reply carries
                    // no cancellation details.
                    if (int.Parse(sefazCons.cStat) == 101)
                    {
                      DateTime dataCancelamento = DateTime.Now;
                      string numeroProtCancelamento = "NAO_RET_CONSULT";
                      // Cancellation details are taken in this order: retCancNFe first, then the
                      // event inside procEventoNFe, then its retEvento. The first one present
                      // wins.
                      if (sefazCons.retCancNFe != null)
                      {
                        dataCancelamento = DateTime.Parse(sefazCons.retCancNFe.infCanc.dhRecbto);
                        numeroProtCancelamento = sefazCons.retCancNFe.infCanc.nProt;
                      }
                      else if (sefazCons.procEventoNFe != null)
                      {
                        if (sefazCons.procEventoNFe?.Evento != null)
                        {
                          dataCancelamento = DateTime.Parse(sefazCons.procEventoNFe.Evento.infEvento.dhEvento);
                          numeroProtCancelamento = sefazCons.procEventoNFe.Evento.infEvento.detEvento.nProt;
                        }
                        else if (sefazCons.procEventoNFe?.retEvento != null)
                        {
                          dataCancelamento = DateTime.Parse(sefazCons.procEventoNFe.retEvento.infEvento.dhRegEvento);
                          numeroProtCancelamento = sefazCons.procEventoNFe.retEvento.infEvento.nProt;
                        }
                      }

                      evtRepo.AddOrUpdate(new DFEventoDFe
                      {
                        Correcao = correcao,
                        Data = DateTime.Parse(dhEvento),
                        EmpresaId = empresa.Id.ToGuid(),
                        EventoCodigo = codEvento,
                        EventoDescricao = tipoevento.GetEnumDescription(),
                        EventoSequencial = idLote,
                        Justificativa = justificativa,
                        Id = chnfe,
                        ProtocoloCancelamentoExt = protocoloExt,
                        // Se tive protocolo é porque foi sucesso a operação
                        RetornoData = dataCancelamento,
                        RetornoProtocolo = numeroProtCancelamento,
                        UsuarioCancelamentoId = tipoevento == Enumeradores.SefazEventoEnum.Cancelamento ? usuarioCancId : (Guid?)null
                      });

                      // Grava protocolo
                      using (var protocolosRepo = new DFeProtocolosRepository())
                      {
                        // Unlike the accepted path, the date here is written with
                        // DateTime.ToString(), so its format follows the current culture rather
                        // than the ISO text returned by SEFAZ. The stored XML is the 580 reply.
                        protocolosRepo.SaveProtocolo(chnfe, dataCancelamento.ToString(), numeroProtCancelamento, tipoevt, chnfe, xmlretevt);
                      }
                      return true;
                    }
                    else
                    {
                      // Any query status other than 101 is reported with the query's own status
                      // and message, not the event's 580.
                      throw new DFeRejeicaoException(sefazCons.cStat, sefazCons.xMotivo);
                    }
                  }
                  // Reached for a 580 on any event type other than cancellation.
                  throw new DFeRejeicaoException(retornoevt.retEvento.infEvento.cStat, retornoevt.retEvento.infEvento.xMotivo);
                #endregion
                default:
                  // Evento Rejeitado pela SEFAZ
                  throw new DFeRejeicaoException(retornoevt.retEvento.infEvento.cStat, retornoevt.retEvento.infEvento.xMotivo);
              }
            }
            else
            {
              // Evento Rejeitado pela SEFAZ
              throw new DFeRejeicaoException(retornoevt.cStat, retornoevt.xMotivo);
            }
            #endregion
          }
        }
      }
    }

    #endregion

    #region Métodos Públicos

    /// <summary>
    /// Reads the state code from the first two characters of the key and the model from characters
    /// 20–21; for example, a key starting "35" with "65" at position 20 looks up state "35", model
    /// "65". A key shorter than 22 characters makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    public retConsSitNFe ConsultaSituacaoDFe(string chnfe, string tpamb)
    {
      string codEstado = chnfe.Substring(0, 2);
      string codmodelo = chnfe.Substring(20, 2);

      ServicoSefaz serconssit = SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.NfeConsultaProtocolo, codEstado, tpamb, codmodelo);
      // A missing service configuration throws with UF, environment and model in the message
      // instead of sending a request with no endpoint.
      if (serconssit == null)
      {
        throw new DFeInvalidServiceDataException($"Não foi possível encontrar os dados do serviço: [NfeConsultaProtocolo - UF: {codEstado}  - Ambiente: {tpamb} - Modelo: {codmodelo}]");
      }
      // The request environment comes from the resolved service, not from the tpamb argument,
      // although tpamb drove the lookup.
      var req = new consSitNFe()
      {
        Versao = serconssit.VersaoLayout,
        tpAmb = serconssit.Ambiente,
        xServ = "CONSULTAR",
        chNFe = chnfe
      };


      return SefazHelper.ConsultaSituacao(req, serconssit);
    }

    #endregion
  }
}

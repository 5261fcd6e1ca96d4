/*
 * Builds, sends and records CT-e events and status queries against SEFAZ web services for a
 * company. EnviaEvento takes the environment from the company's fiscal parameters and the access
 * key, and the endpoint from the event type. It fills an eventoCTe whose detail block depends on
 * that type, sends it through SefazHelper.RecepcaoEvento and saves accepted results through
 * EventosDFeRepository. For a cancellation answered with cStat 580 it calls ConsultaSituacaoDFe
 * and records the protocol that query reports. Every other answer becomes a DFeRejeicaoException,
 * so a true return always means an event row was written.
 */
namespace FenteDex.Helpers.DFe.CTe.Servicos
{
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using FenteDex.BaseModels.DocumentosFiscais;
    using FenteDex.BaseModels.Entidades;
    using FenteDex.BaseModels.Leiautes.CTe.Envios;
    using FenteDex.BaseModels.Leiautes.CTe.Eventos;
    using FenteDex.BaseModels.Leiautes.CTe.Retornos;
    using FenteDex.BaseModels.Sistema;
    using FenteDex.Library;
    using FenteDex.Library.Exceptions;
    using FenteDex.Library.Extensions;
    using FenteDex.Repository.DocumentosFiscais;

    public abstract class SefazServiceBase
    {
        /// <summary>
        /// Replaces the company's state code as both cOrgao and lookup UF for the Confirmacao,
        /// Ciencia, Desconhecimento and NaoRealizada events.
        /// </summary>
        protected const string CONST_AN_UF = "91";
        /// <summary>
        /// Passed as the lookup environment for those same events whatever the company setting is;
        /// GetAmbiente also returns it when the homologação flag is off.
        /// </summary>
        protected const string CONST_AN_Ambiente = "1";

        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created with the object, so every call on one instance goes through the same helper and
        /// its Utils service lookup.
        /// </summary>
        protected SefazHelper SefazHelper { get; set; } = new SefazHelper();

        public SefazServiceBase(string usertoken)
        {
            this.UserToken = usertoken;
        }

        /// <summary>
        /// Fixed legal text sent as xCondUso in correction events; it is rebuilt on each read and
        /// holds no per-call data.
        /// </summary>
        private string CondicaoUsoCorrecao
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append("A Carta de Correcao e disciplinada pelo paragrafo 1o-A do art. 7o do Convenio S/N, de 15 de dezembro de 1970 ");
                sb.Append("e pode ser utilizada para regularizacao de erro ocorrido na emissao de documento fiscal, desde que o erro nao esteja relacionado com: ");
                sb.Append("I - as variaveis que determinam o valor do imposto tais como: base de calculo, aliquota, diferenca de preco, quantidade, valor da operacao ou da prestacao; ");
                sb.Append("II - a correcao de dados cadastrais que implique mudanca do remetente ou do destinatario; ");
                sb.Append("III - a data de emissao ou de saida.");
                return sb.ToString();
            }
        }

        public string UserToken { get; set; }

        /// <summary>
        /// protocolo fills nProt for cancellation and delivery-proof events and justificativa fills
        /// xJust for cancellation. correcao is sent only as xOBS of a service-disagreement event,
        /// but it is stored with every recorded event.
        /// </summary>
        protected bool EnviaEvento(Entidade empresa, string chcte, Enumeradores.SefazEventoEnum tipoevento, string justificativa = null, string protocolo = "", string correcao = null, string protocoloExt = "")
        {
            var eventoCodigo = ((int)tipoevento).ToString();
            // The company's state id becomes cOrgao and the lookup UF unless the event type
            // overrides it below.
            var eventoCUF = empresa.Endereco.Cidade.EstadoId.ToString();
            // The offset is fixed at -03:00 and the time is derived from UTC shifted by that offset,
            // whatever the server's time zone is. The same string is later parsed back with
            // DateTime.Parse to fill Data, and for delivery proofs it is also sent as dhEntrega.
            var eventoData = DateTime.UtcNow.AddHours(-3).ToString("yyyy-MM-ddTHH:mm:ss") + "-03:00";

            var eventoRepository = new EventosDFeRepository();
            // The sequence comes from stored events for this company, key and event code, so
            // recording each accepted event feeds the next number. In the Id it is padded to two
            // digits: sequence 3 gives an Id ending in "03", while nSeqEvento stays "3".
            var eventoSequencial = eventoRepository.GetSequencialEvento(empresa.Id.ToString(), chcte, eventoCodigo);

            // Characters 20 and 21 of the access key hold the model. GetAmbiente accepts only 57
            // or 67 and throws for anything else before any service is contacted.
            var uf = chcte.Substring(20, 2);
            var tpAmb = GetAmbiente(empresa.ParametroFiscal, uf);

            ServicoSefaz serviceSefaz = new ServicoSefaz();
            // Both groups use the same V4 event service and differ only in the UF and environment
            // passed to the lookup.
            switch (tipoevento)
            {
                case Enumeradores.SefazEventoEnum.Correcao:
                case Enumeradores.SefazEventoEnum.Cancelamento:
                case Enumeradores.SefazEventoEnum.InformacoesGTV:
                case Enumeradores.SefazEventoEnum.ComprovanteEntrega:
                case Enumeradores.SefazEventoEnum.CancelamentoComprovante:
                case Enumeradores.SefazEventoEnum.ServicoEmDesacordo:
                    serviceSefaz = this.SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.CteRecepcaoEventoV4, eventoCUF, tpAmb, uf);
                    break;
                case Enumeradores.SefazEventoEnum.Confirmacao:
                case Enumeradores.SefazEventoEnum.Ciencia:
                case Enumeradores.SefazEventoEnum.Desconhecimento:
                case Enumeradores.SefazEventoEnum.NaoRealizada:
                    // Overwritten here so the event body names the same UF that was used for the
                    // lookup.
                    eventoCUF = CONST_AN_UF;
                    serviceSefaz = this.SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.CteRecepcaoEventoV4, CONST_AN_UF, CONST_AN_Ambiente, uf);
                    break;
            }

            // tpAmb and versao come from the resolved service record, not from the tpAmb value
            // computed above.
            var eventoCTe = new eventoCTe()
            {
                infEvento = new cteInfEvento()
                {
                    chCTe = chcte,
                    CNPJ = empresa.Codigo,
                    cOrgao = eventoCUF,
                    dhEvento = eventoData,
                    Id = string.Format("ID{0}{1}{2:00}",eventoCodigo, chcte, eventoSequencial),
                    nSeqEvento = eventoSequencial.ToString(),
                    tpAmb = serviceSefaz.Ambiente,
                    tpEvento = eventoCodigo
                },
                versao = serviceSefaz.VersaoLayout
            };

            // The service's layout version is appended to eventoCTe_v and passed with the event to
            // RecepcaoEvento.
            var leiaute = "eventoCTe_v" + serviceSefaz.VersaoLayout;

            eventoCTe.detEvento = new cteDetEvento()
            {
                versaoEvento = serviceSefaz.VersaoLayout
            };

            // At most one detail element is set per type; the recipient-side types fall through
            // with only versaoEvento filled.
            switch (tipoevento)
            {
                case Enumeradores.SefazEventoEnum.Correcao:
                    eventoCTe.detEvento.evCCeCTe = new evCCeCTe()
                    {
                        descEvento = "Carta Correcao",
                        xCondUso = CondicaoUsoCorrecao
                    };
                    break;
                case Enumeradores.SefazEventoEnum.Cancelamento:
                    eventoCTe.detEvento.evCancCTe = new evCancCTe()
                    {
                        descEvento = "Cancelamento",
                        nProt = protocolo,
                        xJust = justificativa
                    };
                    break;
                case Enumeradores.SefazEventoEnum.InformacoesGTV:
                    // The GTV event carries a single empty infGTV entry.
                    eventoCTe.detEvento.evGTV = new evGTV()
                    {
                        descEvento = "Informações da GTV",
                        infGTV = new List<infGTV>() { new infGTV() }
                    };
                    break;
                case Enumeradores.SefazEventoEnum.ComprovanteEntrega:
                    // The delivery time sent is the event timestamp itself.
                    eventoCTe.detEvento.evCECTe = new evCECTe()
                    {
                        descEvento = "Comprovante de Entrega do CT-e",
                        nProt = protocolo,
                        dhEntrega = eventoData
                    };
                    break;
                case Enumeradores.SefazEventoEnum.CancelamentoComprovante:
                    eventoCTe.detEvento.evCancCECTe = new evCancCECTe()
                    {
                        descEvento = "Cancelamento do Comprovante de Entrega do CT-e",
                        nProt = protocolo
                    };
                    break;
                case Enumeradores.SefazEventoEnum.ServicoEmDesacordo:
                    eventoCTe.detEvento.evPrestDesacordo = new evPrestDesacordo()
                    {
                        descEvento = "Prestação do Serviço em Desacordo",
                        xOBS = correcao,
                        indDesacordoOper = "1"
                    };
                    break;
            }

            var resultado = this.SefazHelper.RecepcaoEvento(eventoCTe, serviceSefaz, leiaute);

            // int.Parse throws if cStat is not numeric, and in that case nothing is stored.
            var cod = int.Parse(resultado.infEvento.cStat);
            switch (cod)
            {
                // Both accepted codes store the registration time and protocol taken from the
                // event response.
                case 135:
                case 573:
                    // Data is parsed back from the string with its -03:00 offset, so
                    // DateTime.Parse converts it to the server's local time.
                    eventoRepository.AddOrUpdate(new DFEventoDFe()
                    {
                        Correcao = correcao,
                        Data = DateTime.Parse(eventoData),
                        EmpresaId = empresa.Id,
                        EventoCodigo = eventoCodigo,
                        EventoDescricao = tipoevento.GetEnumDescription(),
                        EventoSequencial = eventoSequencial,
                        Justificativa = justificativa,
                        Id = chcte,
                        ProtocoloCancelamentoExt = protocoloExt,
                        RetornoData = DateTime.Parse(resultado.infEvento.dhRegEvento),
                        RetornoProtocolo = resultado.infEvento.nProt
                    });
                    break;
                case 580:
                    // Caso seja um cancelamento já existente nos serviços da SEFAZ, devido à algum erro após o cancelamento ser efetuado,
                    // deve-se atualizar o registro na tabela EventoDFE com os dados do retorno da consulta situação (quando for entrar no IF a funcão irá retornar true)
                    if (tipoevento == Enumeradores.SefazEventoEnum.Cancelamento)
                    {
                        // The status query takes the environment from the event service and the UF
                        // from the key's first two characters, not from eventoCUF.
                        var consulta = this.ConsultaSituacaoDFe(chcte, serviceSefaz.Ambiente);
                        if (int.Parse(consulta.cStat) == 101)
                        {
                            // These defaults apply when the query returns no cancellation block:
                            // the current local time and a fixed marker protocol.
                            DateTime retProtDateTime = DateTime.Now;
                            string retProtNro = "NAO_RET_CONSULT";

                            if (consulta.retCancCTe != null)
                            {
                                retProtDateTime = DateTime.Parse(consulta.retCancCTe.infCanc.dhRecbto);
                                retProtNro = consulta.retCancCTe.infCanc.nProt;
                            }

                            eventoRepository.AddOrUpdate(new DFEventoDFe()
                            {
                                Correcao = correcao,
                                Data = DateTime.Parse(eventoData),
                                EmpresaId = empresa.Id,
                                EventoCodigo = eventoCodigo,
                                EventoDescricao = tipoevento.GetEnumDescription(),
                                EventoSequencial = eventoSequencial,
                                Justificativa = justificativa,
                                Id = chcte,
                                ProtocoloCancelamentoExt = protocoloExt,
                                RetornoData = retProtDateTime,
                                RetornoProtocolo = retProtNro
                            });

                            return true;
                        }
                        else
                        {
                            // A query status other than 101 is reported with the query's own cStat
                            // and xMotivo, not the event's.
                            throw new DFeRejeicaoException(consulta.cStat, consulta.xMotivo);
                        }
                    }
                    else
                    {
                        throw new DFeRejeicaoException(resultado.infEvento.cStat, resultado.infEvento.xMotivo);
                    }
                default:
                    // Every other event status, including 580 for a non-cancellation event, throws
                    // with the event response's code and message.
                    throw new DFeRejeicaoException(resultado.infEvento.cStat, resultado.infEvento.xMotivo);
            }

            // Reached only from the 135 or 573 branch.
            return true;
        }

        /// <summary>
        /// Queries the document status for a key; tpamb selects the environment row in the service
        /// lookup.
        /// </summary>
        public retConsSitCTe ConsultaSituacaoDFe(string chcte, string tpamb)
        {
            // The key's first two characters give the UF and characters 20-21 give the model. For
            // example, a key starting with 35 that has 57 at offset 20 looks up UF 35 and model
            // 57.
            var cUF = chcte.Substring(0, 2);
            var modelo = chcte.Substring(20, 2);

            var sefaz = this.SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.CteConsultaV4, cUF, tpamb, modelo);

            // A missing service row is reported with its UF, environment and model so the failed
            // lookup can be traced.
            if (sefaz == null)
            {
                throw new DFeInvalidServiceDataException("Não foi possível encontrar os dados do serviço: [CteConsultaV4 - UF: " + cUF + "  - Ambiente: " + tpamb + " - Modelo: " + modelo + "]");
            }

            var cons = new consSitCTe()
            {
                versao = sefaz.VersaoLayout,
                tpAmb = sefaz.Ambiente,
                xServ = "CONSULTAR",
                chCTe = chcte
            };

            // The answer is returned unchanged; callers read cStat, xMotivo and retCancCTe
            // themselves.
            return this.SefazHelper.ConsultaSituacao(cons, sefaz);
        }

        /// <summary>
        /// Maps the homologação flag to an environment code: off gives CONST_AN_Ambiente and on
        /// gives "2".
        /// </summary>
        public string GetAmbiente(EntidadeParametroFiscal parametro, string modelo)
        {
            // Any other model, including null, throws a plain Exception.
            if (modelo == "57" || modelo == "67")
            {
                if (!parametro.AmbienteHomologacaoDFe)
                    return CONST_AN_Ambiente;
                else
                    return "2";
            }
            else
                throw new Exception("Modelo desconhecido.($" + modelo);
        }
    }
}

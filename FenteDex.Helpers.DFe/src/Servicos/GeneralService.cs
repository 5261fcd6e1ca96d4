/*
 * Sends pending number-voiding requests for fiscal documents to the state tax authority and
 * records the results through InutilizacoesNumerosDFsRepository. Each pending range is read from
 * the repository, built into an inutNFe request and sent by ExecutarEnvioSefaz. When a range of
 * more than one number comes back with status 241, each number in it is resent on its own.
 * SendInutilizacoes stores the outcomes and returns summaries. SendInutilizacoesProcessadas
 * returns one detail row per number or range and stores only the single numbers that succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using FenteDex.BaseModels.Leiautes.DFe.Retornos;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Proxy;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.Extensions;
using FenteDex.Repository.DocumentosFiscais;
using static FenteDex.Helpers.DFe.Enumeradores;

namespace FenteDex.Helpers.DFe.Servicos
{
    public class GeneralService : SefazServiceBase
    {
        public GeneralService(string usertoken) : base(usertoken)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so creating this service
            // switches every later connection in the process to TLS 1.2.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Copies company, model, series and justification, and sets both the start and the end to
        /// the given number, so the request covers exactly that one number.
        /// </summary>
        private DFInutilizacaoDeNumero ClonarParaNumeroUnico(DFInutilizacaoDeNumero original, int numero)
        {
            return new DFInutilizacaoDeNumero
            {
                EmpresaInfo = original.EmpresaInfo,
                Modelo = original.Modelo,
                Serie = original.Serie,
                Justificativa = original.Justificativa,
                NumeroInicial = numero,
                NumeroFinal = numero
            };
        }

        /// <summary>
        /// DataProcessamento is stamped with the local server time at creation, not with a time
        /// taken from the authority's reply.
        /// </summary>
        private RetornoInutilizacoes CriarRetorno(string protocolo, string mensagem)
        {
            return new RetornoInutilizacoes
            {
                Protocolo = protocolo,
                DataProcessamento = DateTime.Now,
                MensagemRetorno = mensagem
            };
        }

        private retInutNFe ExecutarEnvioSefaz(DFInutilizacaoDeNumero item)
        {
            // The certificate is decrypted and set on SefazHelper before every send, so each
            // request is signed with the certificate of its own item's company even when items
            // from different companies are mixed in one run.
            SefazHelper.Certificate = item.EmpresaInfo.Certificado.ToX509Certificate2(item.EmpresaInfo.CertificadoSenha.Decrypt());
            var stateCode = item.EmpresaInfo.Endereco.EstadoId.ToString();
            // The endpoint and layout version are chosen from the company's state, its environment
            // and the document model.
            var sefaz = SefazHelper.Utils.GetSefazService(SefazServicesEnum.NfeInutilizacao, stateCode, item.EmpresaInfo.AmbienteSefaz, item.Modelo.ToString());

            // int.Parse on Serie throws if the series is not numeric, and it strips leading zeros,
            // so "001" is sent as "1". The Id instead pads the raw series to 3 digits and both
            // numbers to 9 digits: series "1" with numbers 15 to 20 gives "001", "000000015" and
            // "000000020" after the state code, the two-digit year, the CNPJ and the model.
            var inutilizacao = new inutNFe
            {
                infInut = new infInut()
                {
                    tpAmb = item.EmpresaInfo.AmbienteSefaz,
                    xServ = "INUTILIZAR",
                    cUF = stateCode,
                    ano = DateTime.Now.ToString("yy"),
                    CNPJ = item.EmpresaInfo.Codigo,
                    mod = item.Modelo,
                    serie = int.Parse(item.Serie).ToString(),
                    nNFIni = item.NumeroInicial.ToString(),
                    nNFFin = item.NumeroFinal.ToString(),
                    xJust = (item.Justificativa ?? "Inutilizacao de numero nao utilizado").RemoveSpecialChars().Trim(),
                    Id = string.Format("ID{0}{1:yy}{2}{3}{4}{5}{6}",
                    stateCode,
                    DateTime.Now,
                    item.EmpresaInfo.Codigo, item.Modelo, item.Serie.ToString().PadLeft(3, '0'), item.NumeroInicial.ToString().PadLeft(9, '0'),
                    item.NumeroFinal.ToString().PadLeft(9, '0'))
                },
                versao = sefaz.VersaoLayout,
            };

            return SefazHelper.Inutilizacao(inutilizacao, sefaz);
        }

        /// <summary>
        /// A null result from the repository yields an empty list. Otherwise each range is sent
        /// once, and either split into single numbers or saved with the authority's reply.
        /// </summary>
        public List<RetornoInutilizacoes> SendInutilizacoes()
        {
            var retorno = new List<RetornoInutilizacoes>();
            using (var repo = new InutilizacoesNumerosDFsRepository())
            {
                var itens = repo.GetInutilizacoes();
                if (itens == null) return retorno;

                foreach (var item in itens)
                {
                    var resp = ExecutarEnvioSefaz(item);
                    // A missing response or a missing status becomes 0. A status that is not
                    // numeric makes int.Parse throw and stops the whole run.
                    var status = int.Parse(resp?.Dados?.cStat ?? "0");

                    // A single-number range with status 241 is not split; it falls through to the
                    // else branch and is stored like any other reply.
                    if (status == 241 && item.NumeroFinal > item.NumeroInicial)
                    {
                        for (int num = item.NumeroInicial; num <= item.NumeroFinal; num++)
                        {
                            var itemNumUnico = ClonarParaNumeroUnico(item, num);
                            var respUnico = ExecutarEnvioSefaz(itemNumUnico);
                            int sUnico = int.Parse(respUnico?.Dados?.cStat ?? "0");

                            // Only 102, 563 and 206 count as voided; a number without a response
                            // is saved as its own pending row, sent again on the next run; any
                            // other per-number status is neither saved nor added to the summary,
                            // so used numbers drop out silently.
                            if ((new[] { 102, 563, 206 }).Contains(sUnico))
                            {
                                // Saves the single number with its protocol and its return XML
                                // compressed to Base64.
                                repo.RegistrarSucessoIndividual(itemNumUnico, respUnico.Dados.nProt, respUnico.XmlRetorno.CompressToBase64());
                                retorno.Add(CriarRetorno(respUnico.Dados.nProt, $"Nro {num}: Inutilizado"));
                            }
                            else if (sUnico == 0)
                                repo.RegistrarSucessoIndividual(itemNumUnico, null, null);
                        }
                        // Runs after every number has been tried, whatever their outcomes, and
                        // closes the original range with a conflict message.
                        repo.FinalizarFaixaOriginalComErro(item.Id, "CONFLITO: Faixa continha números já utilizados. Processamento individual realizado.");
                    }
                    else
                    {
                        // The authority's protocol, status/reason and return XML are stored with
                        // the range, the XML compressed as in RegistrarSucessoIndividual.
                        if (resp != null)
                        {
                            item.Protocolo = resp.Dados?.nProt;
                            item.MensagemRetorno = $"{resp.Dados?.cStat} - {resp.Dados?.xMotivo}";
                            item.Xml = resp.XmlRetorno.CompressToBase64();
                            item.DataProcessamento = DateTime.Now;
                        }
                        // Runs even when resp is null, in which case the item is saved without
                        // reply data. The repository's returned summary is what goes into the
                        // list.
                        var dto = repo.UpdateInutilizacao(item);
                        retorno.Add(dto);
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Follows the same send-and-split flow as SendInutilizacoes but returns detail rows
        /// instead. The original range is never updated or closed, and single numbers are stored
        /// only when they succeed.
        /// </summary>
        public List<Evnobex.BaseModels.DocumentosFiscais.Proxy.DFDetalheProcessamentoInutilizacao> SendInutilizacoesProcessadas()
        {
            var retorno = new List<Evnobex.BaseModels.DocumentosFiscais.Proxy.DFDetalheProcessamentoInutilizacao>();
            using (var repo = new InutilizacoesNumerosDFsRepository())
            {
                var itens = repo.GetInutilizacoes();
                if (itens == null) return retorno;

                foreach (var item in itens)
                {
                    var resp = ExecutarEnvioSefaz(item);
                    var status = int.Parse(resp?.Dados?.cStat ?? "0");

                    if (status == 241 && item.NumeroFinal > item.NumeroInicial)
                    {
                        for (int num = item.NumeroInicial; num <= item.NumeroFinal; num++)
                        {
                            var itemNumUnico = ClonarParaNumeroUnico(item, num);
                            var respUnico = ExecutarEnvioSefaz(itemNumUnico);

                            // Numbers with no response get status 0 and are marked as failed,
                            // without being saved as pending.
                            var stat = int.Parse(respUnico?.Dados?.cStat ?? "0");
                            var detalhe = new Evnobex.BaseModels.DocumentosFiscais.Proxy.DFDetalheProcessamentoInutilizacao
                            {
                                Numero = num.ToString(),
                                Status = stat,
                                Motivo = respUnico?.Dados?.xMotivo,
                                Sucesso = (new[] { 102, 206, 563 }).Contains(stat),
                                Protocolo = respUnico?.Dados?.nProt
                            };

                            if (detalhe.Sucesso)
                                repo.RegistrarSucessoIndividual(itemNumUnico, detalhe.Protocolo, respUnico.XmlRetorno.CompressToBase64());

                            retorno.Add(detalhe);
                        }
                    }
                    else
                    {
                        // The label is the number alone for a single-number range, such as "15",
                        // or start and end joined by a dash, such as "15-20".
                        var numero = item.NumeroInicial == item.NumeroFinal ? item.NumeroInicial.ToString() : $"{item.NumeroInicial}-{item.NumeroFinal}";
                        var detalhe = new Evnobex.BaseModels.DocumentosFiscais.Proxy.DFDetalheProcessamentoInutilizacao
                        {
                            Numero = numero,
                            Status = status,
                            Motivo = resp?.Dados?.xMotivo,
                            Sucesso = (new[] { 102, 206, 563 }).Contains(status),
                            Protocolo = resp?.Dados?.nProt
                        };
                        retorno.Add(detalhe);
                    }
                }
            }
            return retorno;
        }
    }
}

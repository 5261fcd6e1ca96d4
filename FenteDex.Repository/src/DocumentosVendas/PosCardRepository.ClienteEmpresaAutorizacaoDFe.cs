/*
 * Serves the POS terminal side of sales: looking up customers, finding a nominal customer record,
 * building a terminal's company configuration, and reporting whether a fiscal document is
 * authorized. The customer and nominal lookups build SQL strings and run them with Dapper. The
 * configuration method resolves the company from the terminal id. When asked, it first writes PDV
 * settings from JSON and re-reads them, then projects everything into one anonymous object.
 * Unknown terminals are registered as clients and rejected with an exception.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Enums;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Cadastros;
using FenteDex.Repository.Combustiveis;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Produtos;
using FenteDex.Repository.Seguranca;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.DocumentosVendas
{
    public partial class PosCardRepository : RepositoryCommom
    {
        /// <summary>
        /// Returns dynamic rows, one per distinct customer, with address, city, state, credit
        /// limit, balance, main email and main phone. The entity type code in the WHERE is chosen
        /// from eOrigem. The optional documento narrows the result to one code, and filter appends
        /// extra SQL conditions.
        /// </summary>
        public IEnumerable<object> Obtem_Cliente(BaseModels.DocumentosVendas.PosCard.enum_TipoEntidade eOrigem, string documento = "", string filter = "")
        {
            // eOrigem is written into the select list as a constant so every row reports its
            // origin. Carro, Motorista, Placa and KM come back as empty strings and
            // IsPossueBiometria as 0, so the row shape matches nominal customers. ClienteNominal
            // selects type "NML"; any other value selects "CLI".
            string sql = "SELECT " +
                               "e.ent01_codigo AS Codigo," +
                               "e.ent01_nome AS Nome," +
                               "e.ent01_nomeFantasia AS NomeFantasia," +
                               "c.cad02_logradouro AS Endereco," +
                               "c.cad02_bairro AS Bairro," +
                               $"{(int)eOrigem} AS eOrigem," +
                               "ISNULL(c.cad02_cep, '') AS CEP," +
                               "ISNULL(r.rel01_bloqueado, 0) AS Bloqueado," +
                               "a2.aux02_nome AS Cidade," +
                               "e.ent01_codigo AS CnpjCpf," +
                               "ISNULL(c.cad02_ie, '') AS IE," +
                               "e.ent01_habilitaassinaturadigital AS IsAssinaturaDigital," +
                               "e.ent01_fornecerdadosvendanominalnopdv AS IsForcarNominal," +
                               "ISNULL(c4.cad04_endereco, '') AS EMail," +
                               "ISNULL(f.fin07_limite, 0) AS Limite," +
                               "ISNULL(f.fin07_saldoatual, 0) AS Saldo," +
                               "a1.aux01_sigla AS UF," +
                               "ISNULL(c3.cad03_numero, '') AS Telefone," +
                               "c.cad02_numero AS Numero," +
                               "c.cad02_complemento AS Complemento," +
                               "'' AS Carro," +
                               "'' AS Motorista," +
                               "'' AS Placa," +
                               "'' AS KM," +
                               "ISNULL(e3.ent03_modelodfepadrao, '') AS TipoDFePadrao," +
                               "0 AS IsPossueBiometria " +
                          "FROM ent01_entidades e " +
                              "INNER JOIN rel01_ent01xtip01 r ON e.ent01_id = r.ent01_id " +
                              "INNER JOIN cad02_enderecos c ON e.ent01_id = c.ent01_id " +
                              "INNER JOIN aux02_cidades a2 ON c.aux02_id = a2.aux02_id " +
                              "INNER JOIN aux01_estados a1 ON a2.aux01_id = a1.aux01_id " +
                              "LEFT JOIN ent03_parametrosfiscais e3 ON e.ent01_id = e3.ent01_id " +
                              "LEFT JOIN fin07_contascorrentes f ON r.fin07_controleid = f.fin07_id AND f.fin07_tipo = 'CLI' " +
                              "LEFT JOIN cad04_emails c4 ON e.ent01_id = c4.ent01_id AND c4.cad04_principal = 1 " +
                              "LEFT JOIN cad03_telefones c3 ON e.ent01_id = c3.ent01_id AND c3.cad03_principal = 1 " +
                    $"WHERE (r.rel01_desativado = 0) AND (r.tip01_id IN ('{(eOrigem == BaseModels.DocumentosVendas.PosCard.enum_TipoEntidade.ClienteNominal ? "NML" : "CLI")}')) ";

            // Stays null when no documento is given, so Dapper runs the query with no parameters.
            object parametros = null;

            if (!string.IsNullOrEmpty(documento))
            {
                sql = sql + " AND (e.ent01_codigo = @documento) ";
                // Special characters and diacritics are stripped first, so only a stored code kept
                // in that stripped form will match.
                parametros = new { documento = documento.RemoveSpecialChars().RemoveSymbolsDiacritics() };
            }

            // The filter text is appended right after the WHERE conditions and before GROUP BY. It
            // must therefore be a further condition, such as " AND ...", with its own leading
            // space.
            if (!string.IsNullOrEmpty(filter))
            {
                sql += filter;
            }

            // Every non-constant select expression is repeated here. A column added to the SELECT
            // must be added here too, or SQL Server rejects the query. Grouping merges rows that
            // come out identical from the joins.
            sql += "GROUP BY e.ent01_codigo,e.ent01_nome,e.ent01_nomeFantasia,c.cad02_logradouro,c.cad02_bairro,ISNULL(c.cad02_cep, ''),ISNULL(r.rel01_bloqueado, 0),a2.aux02_nome,e.ent01_codigo,ISNULL(c.cad02_ie, ''),e.ent01_habilitaassinaturadigital,e.ent01_fornecerdadosvendanominalnopdv,ISNULL(c4.cad04_endereco, ''),ISNULL(f.fin07_limite, 0),ISNULL(f.fin07_saldoatual, 0),a1.aux01_sigla,ISNULL(c3.cad03_numero, ''),c.cad02_numero,c.cad02_complemento,ISNULL(e3.ent03_modelodfepadrao, '')";

            // The non-generic Query returns dynamic rows whose members can be reassigned, which
            // the formatting loop below relies on.
            IEnumerable<object> result = Dapper.SqlMapper.Query(this.ModelContext.DbConnection, sql, parametros);

            // The rows are changed in place, so the formatted values appear in the sequence
            // returned.
            result.ToList().ForEach(delegate (dynamic a)
            {
                if (!string.IsNullOrEmpty(a.Codigo))
                {
                    // Only Codigo is formatted as CNPJ or CPF. CnpjCpf keeps the value as stored
                    // in ent01_codigo.
                    a.Codigo = ((string)a.Codigo.ToString()).ToCNPJorCPF();
                }

                if (!string.IsNullOrEmpty(a.Telefone))
                {
                    a.Telefone = ((string)a.Telefone.ToString()).ToPhoneFormat();
                }
            });

            return result;
        }

        /// <summary>
        /// Finds one row of ent10_nominais where the column named by parametro equals valor.
        /// QueryFirstOrDefault gives null when nothing matches.
        /// </summary>
        public Nominal Obtem_ClienteNominal(string parametro, string valor, string filterorder = "")
        {
            // parametro is placed into the SQL as a column name after "en.", while valor is bound
            // as @valor. filterorder follows the WHERE, so an ORDER BY there decides which row
            // TOP(1) returns.
            string sql =
                 "SELECT TOP(1) " +
                            "en.ent10_id Id " +
                            ",en.ent10_codigo Codigo " +
                            ",en.ent10_email Email " +
                            ",en.ent01_id EntidadeId " +
                            ",en.ent10_km KM " +
                            ",en.ent10_motorista Motorista " +
                            ",en.ent10_nome Nome " +
                            ",en.ent10_placa Placa " +
                            ",en.ent10_telefone Telefone " +
                      "FROM dbo.ent10_nominais AS en " +
                      $"WHERE (en.{parametro} = @valor) " + (string.IsNullOrEmpty(filterorder) ? string.Empty : filterorder);

            return this.ModelContext.QueryFirstOrDefault<Nominal>(sql, new { valor });
        }

        /// <summary>
        /// Builds the settings object a terminal receives at startup. If the terminal has no
        /// company, it records the terminal as a client and throws instead.
        /// </summary>
        public object ObtemEmpresaAtualContainsVersion(string idterminal, string idVersao, string idEquipamento, string idAdquirinte, bool isSendVersion, string jsonEquip = "", string jsonApi = "")
        {
            // A null id skips the whole configuration block and goes to client registration and
            // the exception.
            Guid? empId = this.Obtem_IdEmpresa(idterminal);

            if (empId != null)
            {
                using (MonitoresCombustivelRepository repa = new MonitoresCombustivelRepository())
                {
                    using (PontosDeVendaRepository pdv = new PontosDeVendaRepository())
                    {
                        using (EmpresaRepository emp = new EmpresaRepository())
                        {
                            // The first automation monitor of type "ABS" for the company decides
                            // how Auto_Conferencia is filled.
                            var automacao = repa.Get(a => a.EmpresaId == empId && a.Tipo == "ABS").FirstOrDefault();
                            var pdvAtual = pdv.Get(a => a.ClientId == idterminal).FirstOrDefault();

                            // PDV records are changed only when the terminal reports its version.
                            // Otherwise the projection uses pdvAtual as first read.
                            if (isSendVersion)
                            {
                                #region EVNOBEX API

                                if (!string.IsNullOrEmpty(jsonApi))
                                {
                                    ProxySettingDB proxyApi = jsonApi.Deserializejson<ProxySettingDB>();

                                    // Only a positive IdPDV is used. The PDV with that Id gets its
                                    // ClientId set to this terminal, which links it to the
                                    // terminal for the lookups that follow.
                                    if (proxyApi is not null && proxyApi.IdPDV > 0)
                                    {
                                        var updateApi = this.ModelContext.PontosDeVenda.FirstOrDefault(a => a.Id == proxyApi.IdPDV);

                                        if (updateApi is not null)
                                        {
                                            updateApi.ClientId = idterminal;

                                            this.ModelContext.SaveChanges();
                                        }
                                    }
                                }

                                // Read again because the save above may have just linked a PDV to
                                // this terminal.
                                pdvAtual = pdv.Get(a => a.ClientId == idterminal).FirstOrDefault();

                                #endregion EVNOBEX API

                                #region Equipamentos Conectados

                                // The raw JSON is stored as it came in, in JsonConfigPos of the
                                // PDV linked to the terminal.
                                if (!string.IsNullOrEmpty(jsonEquip))
                                {
                                    ProxySetting proxySetting = jsonEquip.Deserializejson<ProxySetting>();

                                    // When no PDV is linked to the terminal, update stays null and
                                    // nothing is saved.
                                    var update = pdvAtual is null ? null : this.ModelContext.PontosDeVenda.FirstOrDefault(a => a.Id == pdvAtual.Id);

                                    if (update is not null)
                                    {
                                        update.JsonConfigPos = jsonEquip;

                                        this.ModelContext.SaveChanges();
                                    }
                                }

                                // Read again after the possible save, so DataConfig and the PDV
                                // flags in the projection use the current record.
                                pdvAtual = pdv.Get(a => a.Client?.Id == idterminal).FirstOrDefault();

                                #endregion Equipamentos Conectados
                            }

                            // Auto_Conferencia is the automation Id when one exists, otherwise the
                            // company id, a pipe, and the name, e.g. "<empId>|Loja". CnpjCpf drops
                            // dots, dash and slash before long.Parse. For example,
                            // "12.345.678/0001-90" becomes 12345678000190. Leading zeros are lost,
                            // and any other non-digit throws FormatException. Each UsaTEF_* flag
                            // is true only when idAdquirinte parses to its own fixed number, so at
                            // most one is true, and non-numeric input leaves all false. If the
                            // company row is absent, the result is null.
                            return emp.Get(a => a.Id == empId.Value).ToList().Select(a => new
                            {
                                Auto_Conferencia = automacao != null && a.Id == automacao.EmpresaId ? automacao.Id.ToString() : empId + "|" + a.Nome
                              ,
                                DataConfig = pdvAtual != null ? pdvAtual.DataInclAlter.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ") : string.Empty
                              ,
                                Ativo = !a.Bloqueado
                              ,
                                a.Id
                              ,
                                IdPosVersion = idVersao
                              ,
                                IdDevice = idterminal
                              ,
                                Logo = a.LogoEmpresa
                              ,
                                RazaoSocial = a.Nome
                              ,
                                CnpjCpf = long.Parse(a.Codigo.NullableToString().Trim().Replace(".", "").Replace("-", "").Replace("/", ""))
                              ,
                                EMail = a.Emails?.FirstOrDefault(e => e.Principal)?.Endereco
                              ,
                                LogoName = a.LogoEmpresa
                              ,
                                Site = a.Site
                              ,
                                a.StatusCielo
                              ,
                                a.StatusTEF_ConceitoTodos
                              ,
                                a.StatusTEF_Pafi
                              ,
                                a.StatusTEF_Rede
                              ,
                                a.StatusTEF_Software
                              ,
                                UF_Destino = a.Endereco != null ? a.Endereco.EstadoSigla : string.Empty
                              ,
                                UsaTef = pdvAtual != null && pdvAtual.UtilizarTEF
                              ,
                                UsaTEF_CappytaTEF = int.TryParse(idAdquirinte, out int idAdquirenteCappyta) && idAdquirenteCappyta == 5
                              ,
                                UsaTEF_CieloTEF = int.TryParse(idAdquirinte, out int idAdquirenteCielo) && idAdquirenteCielo == 2
                              ,
                                UsaTEF_ConceitoTEF = int.TryParse(idAdquirinte, out int idAdquirenteConceito) && idAdquirenteConceito == 3
                              ,
                                UsaTEF_CredHosTEF = int.TryParse(idAdquirinte, out int idAdquirenteCredHos) && idAdquirenteCredHos == 31
                              ,
                                UsaTEF_GPTEF = int.TryParse(idAdquirinte, out int idAdquirenteGP) && idAdquirenteGP == 19
                              ,
                                UsaTEF_PafITEF = int.TryParse(idAdquirinte, out int idAdquirentePafi) && idAdquirentePafi == 13
                              ,
                                UsaTEF_RedeTEF = int.TryParse(idAdquirinte, out int idAdquirenteRede) && idAdquirenteRede == 4
                              ,
                                UsaTEF_Stone = int.TryParse(idAdquirinte, out int idAdquirenteStone) && idAdquirenteStone == 10
                              ,
                                a.EndWebService
                              ,
                                a.ConsumidorFinal
                              ,
                                AutorizacaoVendaPOS = pdvAtual != null && pdvAtual.LiberaVendaSemPagamento
                              ,
                                AutorizacaoBloquearTeclasPerifericos = pdvAtual != null && pdvAtual.BloqueiaTecladoEPerifericos
                            }).FirstOrDefault();
                        }
                    }
                }
            }

            // Salva o cliente Desconhecido
            using (ClientRepository client = new ClientRepository())
            {
                // Identifies the terminal by its id, with type "P" and fixed host name and
                // security texts built from that id.
                Client idclient = new Client
                {
                    Id = idterminal
                    ,
                    HostName = ("POS [IdDevice: " + idterminal + "]")
                    ,
                    PrivateIP = "0.0.0.0"
                    ,
                    PublicIP = ipCliente
                    ,
                    SecurityString = ("Terminal POS: " + idterminal)
                    ,
                    Tipo = "P"
                };

                // Records the unrecognized terminal before the request is refused.
                client.AddOrUpdate(idclient);
            }

            // Reached only when no company was found for the terminal, so such terminals always
            // end here.
            throw new Exception("Terminal não liberado no Sistema!");
        }

        /// <summary>
        /// Returns 2 when the fiscal document idnf of the terminal's company is authorized, and 1
        /// otherwise. This includes the case where the document is not found. isimprimirdanfe does
        /// not affect the result.
        /// </summary>
        public long ObtemFlagAutorizacaoDFe(string idterminal, long idnf, bool isimprimirdanfe)
        {
            using (DocumentosFiscaisRepository docRep = new DocumentosFiscaisRepository())
            {
                // The company id may be null here; it is passed on to SearchTyped as is.
                var id = Obtem_IdEmpresa(idterminal);

                var docFiscal = docRep.SearchTyped(id, idnf);

                if (docFiscal == null)
                {
                    return 1;
                }

                // For example, a document in any situation other than SituacaoDFe.Autorizado
                // returns 1, and an authorized one returns 2.
                return docFiscal.Situacao == SituacaoDFe.Autorizado ? 2 : 1;
            }
        }
    }
}

/*
 * Reads and writes point-of-sale (PDV) records in cad05_pdvs. It uses raw SQL through the base
 * class's Query helpers and, in GetPDVByClientId, also the Entity Framework context. Sync methods
 * find rows by their external dtk id, list rows whose dtk stamp is still null, and stamp them with
 * the current Unix time so they drop off that list. Single and company-wide lookups ask SQL Server
 * for JSON (FOR JSON PATH) and deserialize it into PDV objects. The "NENHUM" client placeholder
 * offered by GetClientsDisponiveis is turned back into a null ClientId by AddOrUpdate. Delete
 * refuses any PDV that is referenced by rows in fin05_caixas.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Cadastros.Combos;
using FenteDex.BaseModels.Cadastros.Lists;
using FenteDex.BaseModels.Cadastros.Proxy;
using FenteDex.BaseModels.Sistema.Combos;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Cadastros
{
    public class PontosDeVendaRepository : RepositoryBase<PDV>
    {
        public PontosDeVendaRepository() : base(null)
        {
        }

        /// <summary>
        /// When empresaid is given, the stored key is "dtkid:empresaid"; for example, dtkid "15"
        /// and a Guid g are looked up as "15:g". With no matching row the result is default(int),
        /// which is 0.
        /// </summary>
        public int DtkGetIdByDtkId(string dtkid, Guid? empresaid = null)
        {
            var cmd = "SELECT cp.cad05_id FROM cad05_pdvs cp WHERE cp.cad05_dtkid = @dtkid;";
            return QueryFirstOrDefault<int>(cmd, new
            {
                dtkid = empresaid.HasValue ? string.Format("{0}:{1}", dtkid, empresaid) : dtkid
            });
        }

        /// <summary>
        /// Quotes in empresaid are doubled before it is placed inside the string literal. FOR JSON
        /// PATH returns a JSON array, which is read into a List&lt;PDV&gt; and serialized back into
        /// a string.
        /// </summary>
        public string DtkGetList(string empresaid)
        {
            var qry =
                PDV.GetSqlQuery() +
                " WHERE cp.ent01_empresaid = '" + empresaid?.Replace("'", "''") + "' FOR JSON PATH;";

            var pdvs = JsonQuery<List<PDV>>(qry);
            return pdvs.SerializeJson(true);
        }

        /// <summary>
        /// A null cad05_dtkstamp marks a row as not yet stamped. Ids are read back as strings so
        /// they can be passed straight to DtkStampId.
        /// </summary>
        public IEnumerable<string> DtkGetPendingPayloadIds()
        {
            var cmd = "SELECT cp.cad05_id FROM dbo.cad05_pdvs cp WHERE cp.cad05_dtkstamp IS NULL;";
            return Query<string>(cmd);
        }

        /// <summary>
        /// Stores the current Unix time in seconds as a quoted literal. The method returns false
        /// when no row has that id. After stamping, the row no longer appears in
        /// DtkGetPendingPayloadIds.
        /// </summary>
        public bool DtkStampId(string id)
        {
            var cmd = "UPDATE dbo.cad05_pdvs SET " +
                $"cad05_dtkstamp = '{DateTimeOffset.Now.ToUnixTimeSeconds()}' " +
                "WHERE cad05_id = @id;";
            var parameters = new DynamicParameters();
            parameters.Add("id", id);
            return ExecuteSqlCommand(cmd, CommandType.Text, parameters) > 0;
        }

        /// <summary>
        /// Replaces the payload's Id with the local cad05_id matched on DtkId alone, without the
        /// company suffix. An unmatched DtkId gives Id 0. The method returns true in every case, so
        /// no payload is rejected here.
        /// </summary>
        protected override bool DtkVerifyPayload(ref PDV payload)
        {
            payload.Id = DtkGetIdByDtkId(payload.DtkId);
            return true;
        }

        public override object AddOrUpdate(PDV entity)
        {
            // "NENHUM" is the placeholder entry that GetClientsDisponiveis puts at the top of the
            // client combo. Mapping it to null saves the PDV with no client.
            if (entity.ClientId == "NENHUM")
            {
                entity.ClientId = null;
            }

            // The base result is discarded, and the entity object itself is returned to the
            // caller.
            base.AddOrUpdate(entity);
            return entity;
        }

        public override bool Delete(string id)
        {
            // Any fin05_caixas row that references this PDV blocks deletion with an exception,
            // before base.Delete runs.
            if (this.QueryFirstOrDefault<object>("SELECT * FROM fin05_caixas cx WHERE cx.cad05_id = @id", new { id }) != null)
            {
                throw new Exception("Não é possível excluir PDV´s que possuem movimentações!");
            }

            return base.Delete(id);
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            return SearchTyped(empresaid, keyValues);
        }

        /// <summary>
        /// Only keyValues[0] is used, and empresaid is not part of the filter. long.Parse throws on
        /// a non-numeric key, and an empty keyValues throws on the index.
        /// </summary>
        public override PDV SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            var _id = long.Parse(keyValues[0].ToString());

            // The parsed long is embedded directly in the SQL. WITHOUT_ARRAY_WRAPPER makes SQL
            // Server return a single JSON object instead of an array.
            var qry =
                PDV.GetSqlQuery() +
                " WHERE " +
                $"cp.cad05_id = {_id} " +
                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            return JsonQuery<PDV>(qry);
        }

        public override bool CheckValueExists<T>(string query, params object[] args)
        {
            return base.CheckValueExists<T>(query, args);
        }

        public List<ClientCombo> GetClientsDisponiveis(int id, string clientid, string empresaid, string tipo)
        {
            // Because of this "NENHUM" entry, the result always has at least one item, even when
            // the query finds no clients.
            var result = new List<ClientCombo>()
            {
                new ClientCombo()
                {
                    Id = "NENHUM",
                    Descricao = "NENHUM"
                }
            };

            // The WHERE clause has no parentheses, and SQL evaluates AND before OR. It therefore
            // matches three cases: clients of @tipo with no PDV, the client @clientid, or clients
            // whose PDV is id, belongs to @empresaid and has tipo 'D'.
            var qry =
                "SELECT " +
                    "sc.sis03_id Id " +
                    ",sc.sis03_hostname Descricao " +
                "FROM sis03_clients sc " +
                "LEFT JOIN cad05_pdvs cp ON cp.sis03_id = sc.sis03_id " +
                "WHERE sc.sis03_tipo = @tipo " +
                    "AND cp.cad05_id IS NULL " +
                    "OR sc.sis03_id = @clientid " +
                    $"OR cp.cad05_id = {id} " +
                    "AND cp.ent01_empresaid = @empresaid " +
                    "AND sc.sis03_tipo = 'D' " +
                        "ORDER BY sc.sis03_hostname ";

            var clients = Query<ClientCombo>(qry, new { tipo, clientid, empresaid });
            if (clients.Any())
            {
                result.AddRange(clients);
            }

            return result;
        }

        /// <summary>
        /// Lists non-deactivated bicos of the company's stocks, ordered by bico number. Tanque is
        /// built from the tank number and the stock description, such as "2 - " followed by the
        /// description.
        /// </summary>
        public List<object> GetBicosAssociadosPdv(string empresaId, int? pdvId = null)
        {
            var cmd =
                "SELECT " +
                    "cb.cmb02_id BicoId " +
                    ",cb.cmb02_numero Bico " +
                    ",bb.cmb01_numero Bomba " +
                    ",CONCAT (ev.est09_tanquenumero, ' - ', ee.est01_descricao) Tanque ";

            // Only a positive pdvId adds the Selecionado column. It holds 1 when the bico is
            // linked through rel23 to any parameter row of that PDV, and NULL otherwise. Without
            // pdvId the column is absent.
            if (pdvId.HasValue && pdvId.Value > 0)
            {
                cmd +=
                    ",(SELECT " +
                    " 1 " +
                    " FROM " +
                    " dbo.rel23_cad06xcmb02 rc " +
                    " INNER JOIN cad06_pdvparametros cp ON cp.cad06_id = rc.cad06_id " +
                    " WHERE " +
                    " rc.cmb02_id = cb.cmb02_id " +
                    $" AND cp.cad05_id = {pdvId.Value} ) Selecionado ";
            }

            cmd +=
                "FROM " +
                    "dbo.cmb02_bicos cb " +
                    "INNER JOIN dbo.cmb01_bombas bb ON bb.cmb01_id = cb.cmb01_id " +
                    "INNER JOIN dbo.est09_volumes ev ON ev.est09_id = cb.est09_id " +
                    "INNER JOIN dbo.est01_estoques ee ON ee.est01_id = ev.est01_id " +
                    "WHERE " +
                    " ee.ent01_empresaid = @empresaId " +
                    " AND cb.cmb02_desativado = 0 " +
                    " ORDER BY " +
                    " cb.cmb02_numero; ";

            return Query<dynamic>(cmd, new { empresaId }).ToList();
        }

        public PDVInfo GetPDVByClientId(string clientid, string empresaid, string horarioclient)
        {
            var client = ModelContext.Clients.FirstOrDefault(x => x.Id == clientid);
            // Guid.Parse runs before the client check, so a malformed empresaid throws
            // FormatException even for an unknown client.
            var empresaId = Guid.Parse(empresaid);

            if (client == null)
            {
                throw new Exception("Client informado não registrado!");
            }

            // Include("Empresa") loads the company with the PDV so that LogoEmpresa can be filled
            // below.
            var pdv = ((DbQuery<PDV>)ModelContext.PontosDeVenda)
                .Include("Empresa")
                .FirstOrDefault(x => x.ClientId == clientid && x.EmpresaId == empresaId);

            // A client with no PDV in this company returns null instead of throwing. Callers must
            // therefore tell this apart from the error cases.
            if (pdv == null)
            {
                return null;
            }

            if (pdv.Desativado)
            {
                throw new Exception("Client associado ao um pondo e venda desativado!");
            }

            // The client time must fall inside the parameter row's start and end times, with both
            // bounds inclusive. If several windows overlap, QueryFirstOrDefault keeps only the
            // first row returned.
            var qryparm =
                "SELECT " +
                "cp.cad06_id Id," +
                "cp.cad06_desativado Desativado," +
                "cp.cad06_horariofim HorarioFim," +
                "cp.cad06_horarioinicio HorarioInicio," +
                "cp.cad06_individualizado Individualizado," +
                "cp.cad05_id PDVId," +
                "cp.cad05_principalid PDVPrincipalId," +
                "cp.cad06_principal Principal," +
                "cp.cad06_possuicaixeiro PossuiCaixeiro ," +
                "pd.est01_id EstoqueId " +
                "FROM " +
                "cad06_pdvparametros cp " +
                "INNER JOIN cad05_pdvs pd ON pd.cad05_id = cp.cad05_id " +
                "WHERE " +
                $"cp.cad05_id = {pdv.Id} " +
                "AND @horarioclient >= cp.cad06_horarioinicio " +
                "AND " +
                "@horarioclient <= cp.cad06_horariofim;";

            var pdvparm = QueryFirstOrDefault<PDVParametro>(qryparm, new { horarioclient })
                ?? throw new Exception("Ponto de venda sem parâmetros para o horário do client: " + horarioclient);

            if (pdvparm.Desativado)
            {
                throw new Exception("Ponto de venda desativado para o horário do client: " + horarioclient);
            }

            // When TEF is off, this list stays empty, so RedesTef is never null.
            var redes = new List<dynamic>();

            // Loads the TEF networks linked to this PDV through rel06_cad05xaux13.
            if (pdv.UtilizarTEF)
            {
                var qryredes =
                    "SELECT " +
                    "ar.aux13_id Id " +
                    ",ar.aux13_nome Nome " +
                    "FROM dbo.aux13_redestef ar " +
                    "INNER JOIN dbo.rel06_cad05xaux13 rc ON rc.aux13_id = ar.aux13_id " +
                    $"WHERE rc.cad05_id = {pdv.Id}";

                redes = Query(qryredes).ToList();
            }

            // Copies the PDV flags into the result, together with the matched parameter row and
            // the TEF networks. LogoEmpresa is null when no company was loaded.
            return new PDVInfo()
            {
                AtivaCheckout = pdv.AtivaCheckout,
                AtivaConsumacao = pdv.AtivaConsumacao,
                AtivaGaveta = pdv.AtivaGaveta,
                AtivaSolicitacaoCPF = pdv.AtivaSolicitacaoCPF,
                BloquearVendaSemEstoque = pdv.BloquearVendaSemEstoque,
                ClientId = pdv.ClientId,
                Codigo = pdv.Codigo,
                Descricao = pdv.Descricao,
                EstoqueId = pdv.EstoqueId,
                FechamentoVendaRapida = pdv.FechamentoVendaRapida,
                Id = pdv.Id,
                ImpressaoDFe = pdv.ImpressaoDFe,
                ImpressaoFechamentoCaixa = pdv.ImpressaoFechamentoCaixa,
                ImpressaoPromissoria = pdv.ImpressaoPromissoria,
                ImpressaoTicketCozinha = pdv.ImpressaoTicketCozinha,
                ImpressaoTicketTef = pdv.ImpressaoTicketTEF,
                ImpressaoTicketVenda = pdv.ImpressaoTicketVenda,
                ImpressaoVendaComplementar = pdv.ImpressaoVendaComplementar,
                LogoEmpresa = pdv.Empresa?.LogoEmpresa,
                NumeroViasImpressaoRequisicao = pdv.NumeroViasImpressaoRequisicao,
                Parametro = pdvparm,
                PermitirViasImpressaoRequisicao = pdv.PermitirViasImpressaoRequisicao,
                PermiteMultiplosCaixas = pdv.PermitirMultiplosCaixas,
                PermitirPlanoDeContasDespesa = pdv.PermitirPlanoDeContasDespesa,
                TipoImpressaoVendaComplementar = pdv.TipoImpressaoVendaComplementar,
                TransacaoId = pdv.TransacaoId,
                UtilizarTEF = pdv.UtilizarTEF,
                RedesTef = redes,
            };
        }

        public IEnumerable<PDVCombo> GetPDVPrincipais(string empresaid, int? pdvId)
        {
            // The filter on cpp.cad06_principal makes the LEFT JOIN behave like an inner join, so
            // only PDVs with at least one principal parameter row are returned. GROUP BY folds
            // several principal rows into one line per PDV.
            var qry =
                "SELECT " +
                    " cp.cad05_id Id " +
                    ",cp.cad05_descricao Descricao " +
                    // Subquery para pegar o primeiro cad06_horarioinicio na ordem em que a query retorna
                    ",(SELECT TOP 1 cpp1.cad06_horarioinicio " +
                    "  FROM cad06_pdvparametros cpp1 " +
                    "  WHERE cpp1.cad05_id = cp.cad05_id) AS HorarioAbertura " +
                    // Subquery para pegar o último cad06_horariofim na ordem em que a query retorna
                    ",(SELECT TOP 1 cpp2.cad06_horariofim " +
                    "  FROM cad06_pdvparametros cpp2 " +
                    "  WHERE cpp2.cad05_id = cp.cad05_id " +
                    "  ORDER BY cpp2.cad06_horariofim DESC) AS HorarioFechamento " +
                    "FROM " +
                    " cad05_pdvs cp " +
                    " LEFT JOIN cad06_pdvparametros cpp ON cpp.cad05_id = cp.cad05_id " +
                    "WHERE " +
                    " cp.ent01_empresaid = @empresaid " +
                    " AND  cpp.cad06_principal = 1 ";

            // A positive pdvId limits the result to that single PDV, while 0 or null lists all of
            // the company's principal PDVs.
            if (pdvId.HasValue && pdvId.Value > 0)
            {
                qry += $" AND cp.cad05_id = {pdvId} ";
            }

            qry +=
                    "GROUP BY " +
                    "cp.cad05_id " +
                    ",cp.cad05_descricao";

            return Query<PDVCombo>(qry, new { empresaid });
        }


        /// <summary>
        /// Returns the company's other PDVs whose principal parameter window fully contains the
        /// given interval, with inclusive bounds. For example, 09:00–11:00 fits a window of
        /// 08:00–12:00 but not one of 10:00–12:00. A PDV with several qualifying rows appears once
        /// per row.
        /// </summary>
        public IEnumerable<PDVCombo> GetPDVPrincipaisPorHorario(string empresaid, int currentpdvid, string horarioinicio, string horariofim)
        {
            var qry =
                "SELECT " +
                "cp.cad05_id Id, cp.cad05_descricao Descricao " +
                "FROM " +
                "cad05_pdvs cp " +
                "INNER JOIN cad06_pdvparametros cpp ON cpp.cad05_id = cp.cad05_id " +
                "WHERE " +
                "cp.ent01_empresaid = @empresaid " +
                $"AND cp.cad05_id != {currentpdvid} " +
                "AND " +
                "@horarioinicio >= cpp.cad06_horarioinicio AND " +
                "@horariofim <= cpp.cad06_horariofim AND " +
                "cpp.cad06_principal = 1";

            return Query<PDVCombo>(qry, new { empresaid, horarioinicio, horariofim });
        }

        /// <summary>
        /// Filters View_List_PDVs by company and appends auxiliar verbatim as an extra condition
        /// when it is not empty. ToODataSource then applies the OData options to this query.
        /// </summary>
        public ODataSource<PDVList> ODataList(string empresaid, ODataQueryOptions<PDVList> options, string auxiliar = null)
        {
            var qry = "SELECT Id, BloquearVendaSemEstoque, ClientNome, Codigo, Desativado, Descricao, Estoque, Principal, SerieNFe, SerieNFCe, Tipo, TransmissaoTipo FROM View_List_PDVs vlpv " +
                "WHERE ent01_empresaid = '" + empresaid?.Replace("'", "''") + "'";

            if (!string.IsNullOrEmpty(auxiliar))
            {
                qry += "AND " + auxiliar;
            }

            return ToODataSource<PDVList>(qry, options);
        }
    }
}

/*
 * Reads and updates the auxiliary lookup tables behind combo boxes, searches and validations:
 * banks, CEST, CFOP, CST, tax classifications, financial documents, cities and states, tributes
 * and card, TEF and series data. Two styles sit side by side: Entity Framework LINQ over the
 * inherited ModelContext, and raw SQL run through the inherited Query, QueryFirstOrDefault,
 * ExecuteSqlCommand and ToODataSource helpers, which take Dapper-style anonymous parameter
 * objects. Some methods call HTTP services through RestHelper and then fill in local data, as
 * GetCepWs does with GetCidade and GetClienteWs with GetCidadeNome and GetUFId. UpdatePMPFData and
 * UpdateVMERPData download CSV text and bulk-merge the parsed rows. Where a value goes into SQL
 * text rather than a parameter, EscapeSqlValue doubles its quotes first.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Repository.Sistema;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro.Combos;
using FenteDex.Repository.Financeiro;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Auxiliares.Combos;
using FenteDex.BaseModels.Financeiro;
using Newtonsoft.Json;
using System.Data.Entity;
using FenteDex.BaseModels.Auxiliares.Lists;

namespace FenteDex.Repository.Auxiliares
{
    /// <summary>
    /// Keeps no fields of its own; the context, the query helpers and ToODataSource all come from
    /// RepositoryCommom.
    /// </summary>
    public class AuxiliaresRepository : RepositoryCommom
    {
        public AuxiliaresRepository() : base(null)
        {
        }

        /// <summary>
        /// Builds the combo label as the id, " - " and the description cut to 60 characters. For
        /// example, id 11 with a 75-character description gives "11 - " followed by the first 60
        /// characters and "...". A description of 60 characters or fewer is shown whole.
        /// </summary>
        public List<AlineaDevolucaoChequesList> GetAlineasCombo()
        {

            var sql = "SELECT al.aux18_id Id ,"
                + "CONCAT(al.aux18_id , ' - ', IIF(LEN(al.aux18_descricao) > 60, CONCAT(SUBSTRING(al.aux18_descricao, 1, 60), '...'), al.aux18_descricao)) Descricao,"
                + "al.aux18_bloqueiorecebimentonovosdocumentos BloqueiaRecebimentoNovosDocumentos ,"
                + "al.aux18_listainadimplente ListaInadimplente ,"
                + "al.aux18_permitirreapresentar PermitirReapresentar "
                + "FROM aux18_alineasdevolucaocheques al ";

            return Query<AlineaDevolucaoChequesList>(sql).ToList();
        }

        /// <summary>
        /// Unlike GetAlineasCombo, this returns the full, untruncated description through an EF
        /// projection.
        /// </summary>
        public List<AlineaDevolucaoChequesList> GetAlineasList()
        {
            return ModelContext.AlineaDevolucaoCheques.Select(
                    a => new AlineaDevolucaoChequesList
                    {
                        Id = a.Id,
                        Descricao = a.Descricao,
                        BloqueiaRecebimentoNovosDocumentos = a.BloqueiaRecebimentoNovosDocumentos,
                        ListaInadimplente = a.ListaInadimplente,
                        PermitirReapresentar = a.PermitirReapresentar
                    }
                ).ToList();
        }

        /// <summary>
        /// Runs one UPDATE per item inside a database transaction started on ModelContext. Commit
        /// is reached only after every item's update has returned without throwing. On the first
        /// exception the transaction is rolled back and the exception is rethrown, so callers see
        /// the failure rather than a false return.
        /// </summary>
        public bool SaveAlineasDevolucaoCheques(List<AlineaDevolucaoChequesList> alineasDevolucaoCheques)
        {

            using (DbContextTransaction dbContextTransaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    foreach (AlineaDevolucaoChequesList alinea in alineasDevolucaoCheques)
                    {
                        var parametros = new DynamicParameters();
                        // Only the description is bound as a parameter. The three flags are
                        // written into the SQL as literal 1 or 0, and the id is written in as it
                        // stands.
                        parametros.Add("@descricao", alinea.Descricao);

                        // Each flag is compared with true, so both false and null become 0. A list
                        // item whose Id has no row updates nothing and raises no error.
                        ExecuteSqlCommand("UPDATE aux18_alineasdevolucaocheques SET " +
                            $"aux18_descricao = @descricao " +
                            $", aux18_bloqueiorecebimentonovosdocumentos = {(alinea.BloqueiaRecebimentoNovosDocumentos == true ? 1 : 0)} " +
                            $", aux18_listainadimplente = {(alinea.ListaInadimplente == true ? 1 : 0)} " +
                            $", aux18_permitirreapresentar = {(alinea.PermitirReapresentar == true ? 1 : 0)} " +
                            $"WHERE " +
                            $"aux18_id = {alinea.Id};",
                            CommandType.Text,
                            parametros
                        );
                    }
                    // Reached only when the loop has finished, so an empty list commits an empty
                    // transaction and returns true.
                    dbContextTransaction.Commit();
                    return true;
                }
                catch
                {
                    dbContextTransaction.Rollback();
                    throw;
                }
            }
        }

        #region Bancos

        /// <summary>
        /// Returns true when no bank has this id, and false when one does.
        /// </summary>
        public bool BancoInvalidSearchValue(string id)
        {
            return !ModelContext.Bancos.Any(n => n.Id == id);
        }

        public List<FenteDex.BaseModels.Auxiliares.Lists.BancoList> GetBancosList()
        {
            return ModelContext.Bancos.Select(
                    b => new FenteDex.BaseModels.Auxiliares.Lists.BancoList
                    {
                        Nome = b.Nome,
                        Id = b.Id
                    }
                ).ToList();
        }

        public string GetBancoPorId(string id)
        {
            // Returns the bank name, or null when no bank has the id.
            return ModelContext.Bancos.Where(b => b.Id == id).Select(b => b.Nome).FirstOrDefault() ?? (string)null;
        }

        /// <summary>
        /// Passes the unfiltered bank SELECT to the inherited ToODataSource together with the OData
        /// options, with columns aliased to the BancoList property names.
        /// </summary>
        public ODataSource<FenteDex.BaseModels.Auxiliares.Lists.BancoList> GetBancoSearch(
            ODataQueryOptions<FenteDex.BaseModels.Auxiliares.Lists.BancoList> options)
        {
            var cSql = "SELECT ab.aux09_id AS Id," +
                "ab.aux09_nome AS Nome " +
                    "FROM aux09_bancos ab";

            return ToODataSource<FenteDex.BaseModels.Auxiliares.Lists.BancoList>(cSql, options);
        }
        #endregion

        #region CEP
        /// <summary>
        /// Strips hyphens from the postal code before putting it into the request path, so
        /// "12345-678" and "12345678" make the same request. A null response is returned unchanged.
        /// </summary>
        public CepData GetCepWs(string id)
        {
            CepData cepData = RestHelper.DoRequest<CepData>("https://viacep.com.br/ws/" + id.Replace("-", string.Empty) + "/json/");
            if (cepData != null)
            {
                // Uses a second repository instance only for the city lookup and disposes it
                // straight after.
                using (AuxiliaresRepository auxiliaresRepository = new AuxiliaresRepository())
                {
                    int result;
                    // The city and state ids are filled in only when the service's ibge value
                    // parses as an int and a local city has that id. Otherwise the returned data
                    // keeps whatever the service sent.
                    if (int.TryParse(cepData.ibge, out result))
                    {
                        Cidade cidade = auxiliaresRepository.GetCidade(result);
                        if (cidade != null)
                        {
                            cepData.cidadeid = cidade.Id;
                            cepData.ufid = cidade.EstadoId;
                        }
                    }
                }
            }
            return cepData;
        }
        #endregion

        #region CEST
        /// <summary>
        /// Returns true when the CEST id is absent and false when it exists.
        /// </summary>
        public bool CESTInvalidSearchValue(string id)
        {
            return ModelContext.CESTs.Any(n => n.Id == id) ? false : true;
        }

        public string GetCESTbyNCM(string codigoncm)
        {
            // Builds the call text for the database function FN_GetCESTByNCM with an @ncm
            // parameter, then binds codigoncm to it. Returns null when the function yields no row.
            string functionCall = ModelContext.GetFunctionCall("FN_GetCESTByNCM", "@ncm");
            return QueryFirstOrDefault<string>(functionCall, new { ncm = codigoncm });
        }

        /// <summary>
        /// Returns the CEST id and description, or null when the id does not exist.
        /// </summary>
        public BaseModels.Auxiliares.Lists.CESTList GetCESTData(string value)
        {
            var cSql = "SELECT " +
                "ces.aux05_id AS Id," +
                "ces.aux05_descricao AS Descricao " +
                    "FROM aux05_cest ces " +
                        "WHERE ces.aux05_id = @value";

            return QueryFirstOrDefault<BaseModels.Auxiliares.Lists.CESTList>(cSql, new { value });
        }

        public ODataSource<BaseModels.Auxiliares.Lists.CESTList> GetCESTSearch(ODataQueryOptions<BaseModels.Auxiliares.Lists.CESTList> options)
        {
            var cSql = "SELECT " +
                "ces.aux05_id AS Id," +
                "ces.aux05_descricao AS Descricao " +
                    "FROM aux05_cest ces ";

            return ToODataSource<BaseModels.Auxiliares.Lists.CESTList>(cSql, options);
        }
        #endregion

        #region CFOP
        /// <summary>
        /// Returns true when a CFOP matching the rules exists. "T" is first rewritten to "S", so a
        /// transfer is checked against the outgoing CFOPs.
        /// </summary>
        public bool CFOPInvalidSearchValue(string id, string tipooperacao, string origemoperacao, bool nfce = false, bool cte = false)
        {
            if (tipooperacao == "T")
                tipooperacao = "S";

            // The branches are tried in this order: NFC-e, then CT-e, then return, then the plain
            // type and origin check. The NFC-e and CT-e branches are skipped when the type is "D".
            // For example, nfce=true with "T" becomes "S" and also requires the CFOP's NFCe flag.
            if (nfce && tipooperacao != "D")
                return ModelContext.CFOPs.Any(x => x.Id == id && x.TipoOperacao == tipooperacao && x.OrigemOperacao == origemoperacao && x.NFCe == nfce);
            else if (cte && tipooperacao != "D")
            {
                // The CT-e check ignores the operation type and the origin; it needs only the id
                // and the CTe flag.
                return ModelContext.CFOPs.Any(x => x.Id == id && x.CTe == cte);
            }
            else if (tipooperacao == "D")
                return ModelContext.CFOPs.Any(x => x.Id == id && x.Devolucao == true && x.OrigemOperacao == origemoperacao);
            else
                return ModelContext.CFOPs.Any(x => x.Id == id && x.TipoOperacao == tipooperacao && x.OrigemOperacao == origemoperacao);
        }

        /// <summary>
        /// Loads every CFOP flag column for one id into a CFOP model, or null when the id does not
        /// exist.
        /// </summary>
        public CFOP GetCfopData(string value)
        {
            var cSql = $" SELECT " +
                " ac.aux03_id Id" +
                ", ac.aux03_aplicacao Aplicacao" +
                ", ac.aux03_cfopId CFOPId" +
                ", ac.aux03_cte CTe" +
                ", ac.aux03_dfe DFe" +
                ", ac.aux03_devolucao Devolucao" +
                ", ac.aux03_descricao Descricao" +
                ", ac.aux03_exigegrupocombustivel ExigeGrupoCombustivel" +
                ", ac.aux03_exigegrupoencerrantes ExigeGrupoEncerrantes" +
                ", ac.aux03_exigetransportador ExigeTransportador" +
                ", ac.aux03_naogeracreditoicms NaoGeraCreditoICMS" +
                ", ac.aux03_naogeracreditopiscofins NaoGeraCreditoPISCOFINS" +
                ", ac.aux03_nfce NFCe" +
                ", ac.aux03_origemoperacao OrigemOperacao" +
                ", ac.aux03_tipooperacao TipoOperacao" +
                " FROM aux03_cfop ac WHERE ac.aux03_id = @value";

            return QueryFirstOrDefault<CFOP>(cSql, new { value });
        }

        public bool VerifyExigeTransportador(IEnumerable<string> cfops)
        {
            var cSql = $"SELECT ac.aux03_exigetransportador " +
                $"FROM aux03_cfop ac " +
                $"WHERE ac.aux03_id IN @cfops AND ac.aux03_exigetransportador = 1";
            return QueryFirstOrDefault<bool>(cSql, new { cfops });
        }


        /// <summary>
        /// Builds the CFOP search SQL from the enum filters. Enum values are cast to char and
        /// written straight into the SQL as the stored one-letter codes.
        /// </summary>
        public ODataSource<CFOPList> GetCfopSearch(ODataQueryOptions<CFOPList> options, TipoOperacaoEnum tipooperacao, OrigemOperacaoEnum origemoperacao, bool nfce = false, bool cte = false)
        {
            var cSql = $"SELECT cfop.aux03_id AS Id" +
                $", cfop.aux03_descricao AS Descricao " +
                $", cfop.aux03_naogeracreditoicms AS GeraCreditoIcms " +
                $", cfop.aux03_naogeracreditopiscofins AS GeraCreditoPisCofins " +
                $"FROM aux03_cfop cfop ";


            // For CT-e only the CTe flag filters; the type, origin and NFC-e arguments are
            // ignored.
            if (cte)
            {
                cSql += $"WHERE cfop.aux03_cte = 1 ";
                return ToODataSource<CFOPList>(cSql, options);
            }

            cSql += $"WHERE ";

            // A return selects by the devolucao flag instead of the type column, and a transfer
            // searches the "S" CFOPs. Every other type uses its own char code.
            if (tipooperacao == TipoOperacaoEnum.Devolucao)
                cSql += $"cfop.aux03_devolucao = 1";
            else if (tipooperacao == TipoOperacaoEnum.Transferencia)
                cSql += $"cfop.aux03_tipooperacao = 'S' ";
            else
                cSql += $"cfop.aux03_tipooperacao = '{(char)tipooperacao}' ";

            cSql += $"AND cfop.aux03_origemoperacao = '{(char)origemoperacao}' ";

            // The NFC-e restriction is not applied to returns, matching CFOPInvalidSearchValue.
            if (nfce && tipooperacao != TipoOperacaoEnum.Devolucao)
                cSql += $"AND cfop.aux03_nfce = 1";

            return ToODataSource<CFOPList>(cSql, options);
        }
        #endregion

        #region CST
        /// <summary>
        /// tributo may hold several codes separated by '|'. "X|Y" becomes the list ["X","Y"], which
        /// Dapper expands for IN. Returns true when the classification exists for one of those
        /// tributes under a CST of the given operation type.
        /// </summary>
        public bool ClassificacaoTributariaInvalidSearchValue(string tipoOperacao, string tributo, string classTrib)
        {
            var cSql = $"SELECT ct.aux19_id AS Id " +
                $"FROM aux19_classificacaotributaria ct " +
                $"INNER JOIN aux08_cst cst ON ct.aux08_id = cst.aux08_id " +
                $"WHERE " +
                $"cst.aux08_tipooperacao = @tipoOperacao " +
                $"AND cst.aux07_id IN @tributos " +
                $"AND ct.aux19_id = @classTrib " +
                $"ORDER BY ct.aux19_id";
            return Query(cSql, new { tipoOperacao, tributos = tributo.Split('|'), classTrib }).Any();
        }

        /// <summary>
        /// Lists the tax classifications whose CST belongs to the given tributes and has either the
        /// operation code 'A' or the requested type's own code. The operation code is written into
        /// the SQL as text; the tributes and the optional CST are bound as parameters.
        /// </summary>
        public List<BaseModels.Auxiliares.Combos.ComboClassTrib> GetClassificacoesTributarias(TipoOperacaoEnum tipoOperacao, string tributo, string cst)
        {
            var codigoTipoOperacao = ((char)tipoOperacao).ToString();

            var cSql = $"SELECT " +
                $"ct.aux19_id AS Id," +
                $"ct.aux19_descricao AS Descricao " +
                $"FROM aux19_classificacaotributaria ct " +
                $"INNER JOIN aux08_cst cst ON ct.aux08_id = cst.aux08_id " +
                $"WHERE " +
                $"cst.aux08_tipooperacao IN ('A', ";
            cSql += $"'" + codigoTipoOperacao + "') ";
            cSql += $"AND cst.aux07_id IN @tributos ";

            // The CST filter is added only for a non-empty cst. The cst property is still passed
            // to Query either way, and the SQL simply does not reference it when the filter is
            // left out.
            if (!string.IsNullOrEmpty(cst))
            {
                cSql += $"AND ct.aux08_id = @cst ";
            }

            cSql += $"ORDER BY ct.aux19_id";

            return ModelContext.Query<FenteDex.BaseModels.Auxiliares.Combos.ComboClassTrib>(cSql, new { tributos = tributo.Split('|'), cst }).ToList();
        }

        /// <summary>
        /// Embeds the CST into the SQL as a quoted literal after EscapeSqlValue, then hands the
        /// text to ToODataSource ordered by classification id.
        /// </summary>
        public ODataSource<FenteDex.BaseModels.Auxiliares.Lists.ClassificacaoFiscalList> GetClassificacaoTributariaSearch(
            ODataQueryOptions<FenteDex.BaseModels.Auxiliares.Lists.ClassificacaoFiscalList> options, string cst)
        {
            var cSql = "SELECT ct.aux19_id AS Id," +
                "ct.aux19_descricao AS Descricao " +
                    "FROM aux19_classificacaotributaria ct " +
                    "WHERE " +
                    "ct.aux08_id = '" + EscapeSqlValue(cst) + "' ORDER BY ct.aux19_id";

            return ToODataSource<FenteDex.BaseModels.Auxiliares.Lists.ClassificacaoFiscalList>(cSql, options);
        }

        /// <summary>
        /// Checks in two steps. A tribute whose TipoTributoId equals tributoid and whose CRT text
        /// contains crt as a substring must exist, or an exception is thrown. Only then does it
        /// report whether a CST with that tribute, operation code and id exists.
        /// </summary>
        public bool CheckCST(FenteDex.Library.Enumerations.TipoOperacaoEnum tipoOperacao, string crt, string tributoid, string cst)
        {
            var codigoTipoOperacao = ((char)tipoOperacao).ToString();


            FenteDex.BaseModels.Auxiliares.Tributo tributo = ModelContext.Tributos.FirstOrDefault(t => t.TipoTributoId == tributoid && t.CRT.Contains(crt));
            if (tributo == null)
            {
                throw new Exception("Relação tributo (" + tributoid + ") crt (" + crt + ") não encontrado!");
            }

            return ModelContext.CSTs.Any(c => c.TributoId == tributoid && c.TipoOperacao == codigoTipoOperacao && c.Id == cst);

        }

        /// <summary>
        /// Returns true when the CST exists for the operation type and one of the '|'-separated
        /// tributes, and false when it does not.
        /// </summary>
        public bool CSTInvalidSearchValue(string tipoOperacao, string tributo, string cst)
        {
            var cSql = $"SELECT cst.aux08_id AS Id " +
                $"FROM aux08_cst cst " +
                $"WHERE " +
                $"cst.aux08_tipooperacao = @tipoOperacao " +
                $"AND cst.aux07_id IN @tributos " +
                $"AND cst.aux08_id = @cst " +
                $"ORDER BY cst.aux08_id";
            return Query(cSql, new { tipoOperacao, tributos = tributo.Split('|'), cst }).Any();
        }

        /// <summary>
        /// Returns the CST entity for the tribute and id, or null.
        /// </summary>
        public FenteDex.BaseModels.Auxiliares.CST GetCSTInfo(string tributo, string cst)
        {
            return ModelContext.CSTs.FirstOrDefault(c => c.TributoId == tributo && c.Id == cst);
        }

        /// <summary>
        /// Includes the CSTs of the requested operation type and also those marked 'A', limited to
        /// the tribute. The query is the same as GetCSTs.
        /// </summary>
        public List<BaseModels.Auxiliares.Combos.ComboCST> GetComboCSTCSOSN(TipoOperacaoEnum tipoOperacao, string tributoid)
        {
            var codigoTipoOperacao = ((char)tipoOperacao).ToString();
            return (ModelContext.CSTs.Where(
                c => c.TributoId == tributoid && c.TipoOperacao == codigoTipoOperacao || c.TributoId == tributoid && c.TipoOperacao == "A"
            ).Select(
                c => new BaseModels.Auxiliares.Combos.ComboCST
                {
                    Descricao = c.Descricao,
                    Id = c.Id
                }
            )).ToList();
        }

        public List<BaseModels.Auxiliares.Combos.ComboCST> GetCSTs(TipoOperacaoEnum tipoOperacao, string tributo)
        {
            var codigoTipoOperacao = ((char)tipoOperacao).ToString();
            return ModelContext.CSTs.Where(
                c => c.TributoId == tributo && c.TipoOperacao == codigoTipoOperacao || c.TributoId == tributo && c.TipoOperacao == "A"
            ).Select(
                c => new BaseModels.Auxiliares.Combos.ComboCST
                {
                    Descricao = c.Descricao,
                    Id = c.Id
                }
            ).ToList();
        }

        /// <summary>
        /// Turns "X|Y" into 'X','Y', each escaped and quoted, and writes the result into an IN list
        /// in the SQL text. The operation type's char code is also written into the text.
        /// </summary>
        public ODataSource<FenteDex.BaseModels.Auxiliares.Lists.CSTList> GetCstSearch(
            ODataQueryOptions<FenteDex.BaseModels.Auxiliares.Lists.CSTList> options
           , FenteDex.Library.Enumerations.TipoOperacaoEnum tipoOperacao
           , string tributo
            )
        {
            var tributosIn = tributo.Split('|').Select(x => "'" + EscapeSqlValue(x) + "'");
            var cSql = "SELECT cst.aux08_id AS Id," +
                "cst.aux08_descricao AS Descricao," +
                "cst.aux07_id as TributoId " +
                    $"FROM aux08_cst cst " +
                    $"WHERE " +
                    $"cst.aux08_tipooperacao = '{(char)tipoOperacao}' " +
                    $"AND cst.aux07_id IN ({string.Join(",", tributosIn)}) " +
                    $"ORDER BY cst.aux08_id";

            return ToODataSource<FenteDex.BaseModels.Auxiliares.Lists.CSTList>(cSql, options);

        }
        #endregion

        #region Entidade
        /// <summary>
        /// Queries the CPF/CNPJ service with special characters removed from the document number
        /// and appends the state to the path when one is given. Returns null when the service sends
        /// no list or an empty one. A non-empty Erro on the first item becomes an exception
        /// carrying that message.
        /// </summary>
        public Entidade GetClienteWs(string cpfcnpj, string uf, string cep = "")
        {
            string text = "http://clientes.example/genericservice/service.svc/rest/getclientejson/" + cpfcnpj.RemoveSpecialChars();
            if (!string.IsNullOrEmpty(uf))
            {
                text = text + "/" + uf;
            }
            if (!string.IsNullOrEmpty(cep))
            {
                cep = cep + "/" + cep;
            }
            List<CpfCnpjData> list = RestHelper.DoRequest<List<CpfCnpjData>>(text);
            CpfCnpjData clienteData = list != null ? list.FirstOrDefault() : null;
            if (clienteData == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(clienteData.Erro))
            {
                throw new Exception("Consulta de CPF/CNPJ:\n" + clienteData.Erro);
            }
            // Maps every returned item to an address. Principal is true only for the item that is
            // the same object as the first one. The city name and the state id come from local
            // lookups, so the municipality code and the state abbreviation must exist locally.
            List<Endereco> enderecos = list.Select(delegate (CpfCnpjData s)
            {
                return new Endereco
                {
                    Bairro = s.Bairro?.ToUpper(),
                    Cep = s.CEP.RemoveSpecialChars(),
                    CidadeId = Convert.ToInt32(s.MunicipioIBGE),
                    CidadeNome = GetCidadeNome(Convert.ToInt32(s.MunicipioIBGE)),
                    Complemento = s.Complemento?.ToUpper(),
                    EstadoSigla = s.UF?.ToUpper(),
                    EstadoId = GetUFId(s.UF),
                    InscricaoEstadual = s.IE,
                    Logradouro = s.Logradouro?.ToUpper(),
                    Numero = s.Numero?.ToUpper(),
                    Principal = (object)clienteData == s
                };
            }).ToList();
            // The entity takes its name, trade name and code from the first item, and its main
            // Endereco is that item's address.
            return new Entidade
            {
                Codigo = clienteData.CPFCNPJ.RemoveSpecialChars(),
                Endereco = enderecos.FirstOrDefault(),
                Enderecos = enderecos,
                Nome = clienteData.NomeRazaoSocial?.ToUpper(),
                NomeFantasia = clienteData.Fantasia?.ToUpper(),
                Observacao = clienteData.CNAEFiscal?.ToUpper()
            };
        }
        #endregion

        #region Difal
        /// <summary>
        /// A missing destination means the same state as the origin, so origem=35 with destino null
        /// queries 35 to 35. The numbers go straight into the SQL text. When no row matches, the
        /// default decimal, 0, is returned.
        /// </summary>
        public decimal GetAliquotaDifal(short origem, short? destino = default(short?))
        {
            string cSql = "SELECT rd.rel26_aliquota " +
                "FROM rel26_difal rd " +
                "WHERE " +
                $"rd.aux03_idorigem = {origem} " +
                $"AND rd.aux03_iddestino = {destino ?? origem}";

            return QueryFirstOrDefault<decimal>(cSql);
        }
        #endregion

        #region DocumentoFinanceiro
        /// <summary>
        /// Returns the document only when it is active (desativado = 0); otherwise null.
        /// </summary>
        public DocumentoFinanceiro GetDocumentoFinanceiro(string id)
        {
            var cSql = $"SELECT ad.aux10_id Id" +
                $", ad.aux10_descricao Descricao" +
                $", ad.aux10_exigenegociacao ExigeNegociacao" +
                $", ad.aux10_exigeautorizacaooffline ExigeAutorizacaoOffline" +
                $", ad.aux10_geratitulofinanceiro GeraTituloFinanceiro" +
                $", ad.aux10_imprimerecibo ImprimeRecibo" +
                $", ad.aux10_justificacancelamento JustificaCancelamento" +
                $", ad.aux10_movimentacontacorrente MovimentaContaCorrente" +
                $", ad.aux10_nome Nome" +
                $", ad.aux10_permitidopdv PermitidoPDV" +
                $", ad.aux10_possuicomprovante PossuiComprovante" +
                $", ad.aux10_tipobaixa TipoBaixa " +
                $", ad.aux10_tipopagamentodfe TipoPagamentoDFe " +
                $"FROM aux10_documentosfinanceiros ad WHERE ad.aux10_id = @id AND ad.aux10_desativado = 0 ";

            return QueryFirstOrDefault<DocumentoFinanceiro>(cSql, new { id });
        }

        /// <summary>
        /// Returns null, not an empty list, when either the company or the title type is empty.
        /// Only active documents that have a settlement type and a link row for the company and
        /// title type are listed.
        /// </summary>
        public List<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro> GetDocumentosFinanceiros(string empresaId, string tipoTitulo, bool isAgrupar)
        {
            if (string.IsNullOrEmpty(empresaId) || string.IsNullOrEmpty(tipoTitulo))
            {
                return null;
            }

            var cSql = $"SELECT DISTINCT ";

            if (isAgrupar)
            {
                // In grouped mode the Id column becomes a quoted list of the document and its
                // children. For parent A with children B and C, the FOR XML subquery yields
                // 'B','C' after STUFF drops its leading comma. Prepending 'A' gives 'A''B','C',
                // and the REPLACE of two adjacent quotes with quote-comma-quote gives 'A','B','C'.
                // With no children it is just 'A'.
                cSql += $"REPLACE(''''+adf.aux10_id+''''+ISNULL(STUFF((SELECT +','+''''+CAST(adf2.aux10_id AS VARCHAR(MAX))+'''' FROM [aux10_documentosfinanceiros] adf2 WHERE (adf2.aux10_idagrupador = adf.aux10_id)FOR XML PATH('')), 1, 1, ''), ''), '''''',''',''')";
            }
            else
            {
                cSql += $"adf.aux10_id";
            }

            cSql +=
                    $" Id," +
                    $"adf.aux10_nome Descricao " +
                    $",adf.aux10_justificacancelamento JustificaCancelamento " +
                    $",adf.aux10_tipobaixa TipoBaixa " +
                    $"FROM [aux10_documentosfinanceiros] adf " +
                    $"INNER JOIN [rel08_aux10xent01xsis06] rel08 " +
                    $"ON rel08.aux10_id = adf.aux10_id " +
                    $"WHERE " +
                    $"(rel08.rel08_tipotitulofinanceiro = @tipoTitulo) " +
                    $"AND adf.aux10_desativado = 0 " +
                    $"AND (adf.aux10_tipobaixa IS NOT NULL) " +
                    $"AND rel08.ent01_id = @empresaId " +
                    $"{(isAgrupar ? "AND (adf.aux10_idagrupador IS NULL)" : string.Empty)}";

            cSql += $" ORDER BY adf.aux10_nome ";


            IEnumerable<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro> documentos = Query<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro>(cSql, new { tipoTitulo, empresaId });
            if (documentos != null)
            {
                return documentos.ToList();
            }

            return null;
        }

        /// <summary>
        /// Método responsável por fazer a consulta dos documentos financeiros
        /// </summary>
        public List<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro> GetDocumentosFinanceiros(string empresaid, string transacao, bool somentepdv = false, bool possuiComprovante = false,
            bool incluirtodos = false)
        {
            // Fills three markers in the template: the {0} extra columns, the {1} join and the {2}
            // WHERE clause. They are replaced with string.Replace rather than string.Format.
            var csql = "";
            var s1 = "";
            var eFilter = "";

            // A null transaction is treated as empty, so the later length checks cannot throw.
            transacao = transacao ?? "";

            // The transaction's length changes the SELECT. With 1 to 6 characters DISTINCT is
            // added, because the prefix LIKE can match several transactions per document. With
            // exactly 7 characters an Ordem row number by description is added instead.
            var cSql = "SELECT " +
                        (!string.IsNullOrEmpty(transacao) && transacao?.Length < 7 ? "DISTINCT " : "") + " adf.aux10_descricao AS Descricao," +
                        "adf.aux10_nome AS Nome," +
                        "adf.aux10_id AS Id," +
                        "adf.aux10_imprimerecibo AS ImprimeRecibo," +
                        "adf.aux10_justificacancelamento AS JustificaCancelamento," +
                        "adf.aux10_exigeautorizacaooffline AS ExigeAutorizacaoOffline " +
                        " ,adf.aux10_exigenegociacao AS ExigeNegociacao " +
                        (!string.IsNullOrEmpty(transacao) && transacao?.Length == 7 ? " ,ROW_NUMBER() OVER(ORDER BY aux10_descricao ASC) AS Ordem " : "") +
                        "{0}" +
                        " FROM aux10_documentosfinanceiros adf " +
                        "{1} " +
                        "{2} " +
                        "ORDER BY adf.aux10_descricao";

            // The first true option wins: PDV-only, then has-receipt, then transaction. Only the
            // transaction branch adds the company link join and its extra columns, and the company
            // id is used only there.
            if (somentepdv)
            {
                eFilter = "(adf.aux10_permitidopdv = " + (somentepdv ? "1" : "0") + ")";
            }
            else if (possuiComprovante)
            {

                eFilter = "(adf.aux10_possuicomprovante = " + (possuiComprovante ? "1" : "0") + ")";

            }
            else if (!string.IsNullOrEmpty(transacao))
            {
                s1 = ", rel08.rel08_forcaemissaodfe AS ForcaEmissaDFe, rel08.rel08_forcaidentificacaocliente AS ForcaIdentificacaoCliente, ISNULL (rel08.rel08_permitetroco, 1) PermiteTroco, ISNULL (rel08.rel08_permitirtipotroco, 1) PermitirTipoTroco, adf.aux10_tipobaixa TipoBaixa, rel08.rel08_acaocontacorrente AcaoContaCorrente, rel08.rel08_restricaousoconjunto RestricaoUsoConjunto, rel08.rel08_tipotitulofinanceiro TipoTituloFinanceiro";
                csql = "INNER JOIN rel08_aux10xent01xsis06 rel08 ON rel08.aux10_id = adf.aux10_id";
                // The transaction is matched as a prefix. A value of "AB" matches every link row
                // whose transaction id starts with "AB".
                eFilter = "(rel08.ent01_id = @empresaid "
                + "AND adf.aux10_desativado = 0 "
                + "AND rel08.sis06_id LIKE @transacao + '%') ";

            }

            // With incluirtodos, the condition on the literal '%' id is joined to the earlier
            // filter with OR. Without it, rows with that id are excluded, rows hidden from
            // negotiation are dropped, and both conditions are joined with AND.
            if (incluirtodos)
            {
                eFilter += (!string.IsNullOrEmpty(eFilter) ? "OR" : "") + " adf.aux10_id = '%'";

            }
            else
            {
                eFilter += (!string.IsNullOrEmpty(eFilter) ? "AND" : "") + " adf.aux10_id <> '%'" + "AND aux10_ocultarnanegociacao = 0";
            }


            cSql = cSql.Replace("{0}", s1);
            cSql = cSql.Replace("{1}", csql);
            cSql = cSql.Replace("{2}", (!string.IsNullOrEmpty(eFilter) ? "WHERE " + eFilter : ""));

            return Query<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro>(cSql, new { empresaid, transacao }).ToList();
        }

        /// <summary>
        /// Lists the active documents, and narrows to a single id only when one is given.
        /// </summary>
        public List<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro> GetDocumentosFinanceirosList(string id = "")
        {
            var cSql = "SELECT adf.aux10_descricao Descricao " +
            ",adf.aux10_id Id " +
            "FROM aux10_documentosfinanceiros adf " +
            "WHERE adf.aux10_desativado = 0 ";

            if (!string.IsNullOrEmpty(id))
            {
                cSql += "AND adf.aux10_id = @id ";
            }

            cSql += " ORDER BY adf.aux10_descricao ";

            IEnumerable<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro> documentos = Query<BaseModels.Auxiliares.Combos.ComboDocumentoFinanceiro>(cSql, new { id });
            if (documentos != null)
            {
                return documentos.ToList();
            }

            return null;
        }

        /// <summary>
        /// Returns the active documents linked to the company and transaction with permitetroco =
        /// 1, ordered by description.
        /// </summary>
        public List<DocumentoFinanceiroTroco> GetDocumentosFinanceirosTroco(string empresaId, string transacaoId)
        {
            var cSql = "SELECT ad.aux10_id Id," +
            " ad.aux10_descricao Descricao" +
            " FROM dbo.rel08_aux10xent01xsis06 ra" +
            $" INNER JOIN dbo.aux10_documentosfinanceiros ad ON ad.aux10_id = ra.aux10_id WHERE ra.ent01_id = @empresaId AND ra.sis06_id = @transacaoId AND ra.rel08_permitetroco = 1 AND ad.aux10_desativado = 0 ORDER BY ad.aux10_descricao ";

            return Query<DocumentoFinanceiroTroco>(cSql, new { empresaId, transacaoId }).ToList();
        }

        /// <summary>
        /// The LEFT JOIN keeps every active document. Selecionado is 1 when a link row exists for
        /// the company and transaction, and the rel08 columns are null otherwise. The result is a
        /// list of Dapper rows typed as object.
        /// </summary>
        public List<object> GetDocumentosFinanceirosListPorTransacao(string empresaId, string transacaoId, string tipoTitulo = "", bool tipoBaixaNull = true, string docFinId = "", bool somentePdv = false)
        {
            var docFin = "SELECT " +
             $"IIF(EXISTS(SELECT * FROM rel08_aux10xent01xsis06 rel WHERE rel.aux10_id = doc.aux10_id AND rel.ent01_id = @empresaId AND rel.sis06_id = @transacaoId),1,0) AS Selecionado, " +
             "doc.aux10_id AS Id, " +
             "doc.aux10_descricao AS Descricao, " +
             "doc.aux10_id AS DocumentoFinanceiroId, " +
             "doc.aux10_justificacancelamento AS JustificaCancelamento, " +
             $"@empresaId AS EmpresaId, " +
             "rel08.rel08_acaocontacorrente AS AcaoContaCorrente, " +
             "rel08.rel08_forcaemissaodfe AS ForcaEmissaDFe, " +
             "rel08.rel08_forcaidentificacaocliente AS ForcaIdentificacaoCliente, " +
             "rel08.rel08_permitetroco AS PermiteTroco, " +
             $"@transacaoId AS TransacaoId, " +
             "doc.aux10_tipobaixa AS TipoBaixa, " +
             "rel08.rel08_tipotitulofinanceiro AS TipoTituloFinanceiro " +
             "FROM aux10_documentosfinanceiros doc " +
             "LEFT JOIN rel08_aux10xent01xsis06 rel08 " +
             $"ON rel08.aux10_id = doc.aux10_id AND rel08.ent01_id = @empresaId AND  rel08.sis06_id = @transacaoId " +
             "WHERE doc.aux10_id <> '%' AND doc.aux10_desativado = 0 ";

            if (somentePdv)
            {
                docFin += " AND doc.aux10_permitidopdv = 1 ";
            }

            // A specific document id replaces the title type and settlement type filters. A title
            // type filter compares a joined column, so it also drops documents that have no link
            // row.
            if (!string.IsNullOrEmpty(docFinId))
            {
                docFin += $" AND doc.aux10_id = @docFinId ";
            }
            else
            {
                if (!string.IsNullOrEmpty(tipoTitulo))
                {
                    docFin += $" AND rel08.rel08_tipotitulofinanceiro = @tipoTitulo ";
                }

                if (!tipoBaixaNull)
                {
                    docFin += $" AND doc.aux10_tipobaixa IS NOT NULL ";
                }
            }

            docFin += "ORDER BY  doc.aux10_descricao ";

            return Query<object>(docFin, new { empresaId, transacaoId, docFinId, tipoTitulo }).ToList();
        }

        /// <summary>
        /// The WHERE tests link columns, so only a document that is linked to the company and
        /// transaction comes back. Null link values are given defaults: 'N' for the current-account
        /// action, settlement type and title type. Returns the first row or null.
        /// </summary>
        public object GetDocumentoFinanceiroParametros(string empresaId, string transacaoId, string documentoId)
        {
            var cSql = $"SELECT " +
            $"CASE WHEN rel08.aux10_id IS NULL THEN 0 ELSE 1 END AS Selecionado, " +
            $"adf.aux10_id AS DocumentoFinanceiroId, " +
            $"adf.aux10_descricao AS Descricao, " +
            $"LOWER(rel08.ent01_id) AS EmpresaId, " +
            $"rel08.sis06_id AS TransacaoId, " +
            $"CASE WHEN rel08.rel08_acaocontacorrente IS NULL THEN 'N' ELSE rel08.rel08_acaocontacorrente END AS AcaoContaCorrente, " +
            $"rel08.rel08_forcaemissaodfe AS ForcaEmissaoDFe, " +
            $"rel08.rel08_forcaidentificacaocliente AS ForcaIdentificacaoCliente, " +
            $"rel08.rel08_permitetroco AS PermiteTroco, " +
            $"CASE WHEN adf.aux10_tipobaixa IS NULL THEN 'N' ELSE adf.aux10_tipobaixa END AS TipoBaixa, " +
            $"CASE WHEN rel08.rel08_tipotitulofinanceiro IS NULL THEN 'N' ELSE rel08.rel08_tipotitulofinanceiro END AS TipoTituloFinanceiro " +
            $"FROM aux10_documentosfinanceiros adf " +
            $"LEFT JOIN rel08_aux10xent01xsis06 rel08 ON rel08.aux10_id = adf.aux10_id AND rel08.sis06_id = @transacaoId " +
            $"WHERE rel08.aux10_id = @documentoId AND rel08.ent01_id = @empresaId AND adf.aux10_desativado = 0 " +
            $"ORDER BY adf.aux10_descricao ASC ";

            return Query(cSql, new { transacaoId, documentoId, empresaId }).FirstOrDefault();
        }

        /// <summary>
        /// Throws when no id is given. An unknown id returns false instead of throwing.
        /// </summary>
        public bool VerificaDocumentoExigeAutorizacao(string documentoFinanceiroId)
        {
            if (string.IsNullOrEmpty(documentoFinanceiroId))
            {
                throw new Exception("Documento financeiro não informado");
            }

            var documentoFinanceiro = ModelContext.DocumentosFinanceiros.
                FirstOrDefault(d => d.Id == documentoFinanceiroId);
            return documentoFinanceiro?.ExigeAutorizacaoOffline ?? false;
        }

        #endregion

        #region EFDPISCOFINS
        /// <summary>
        /// Returns the first EFD PIS/COFINS entry with the code, or null.
        /// </summary>
        public EFDPISCOFINS GetEFDPisCofinsByCodigo(string codigo)
        {
            var cSql = "SELECT aux17_id AS Id " +
                ",aux17_codigo AS Codigo " +
                ",aux17_codigopai AS CodigoPai " +
                ",aux17_cst AS CST " +
                ",aux17_descricao AS Descricao " +
                ",aux17_grupo AS Grupo " +
                "FROM dbo.aux17_efdpiscofins " +
                "WHERE aux17_codigo = @codigo";
            return Query<EFDPISCOFINS>(cSql, new { codigo }).FirstOrDefault();
        }

        /// <summary>
        /// Lists only the entries with grupo = 0 for the escaped CST, ordered by the code read as a
        /// number. The cast needs every code in the filtered set to be numeric.
        /// </summary>
        public ODataSource<BaseModels.Auxiliares.Lists.EFDPISCOFINSList> GetTabelaEFDPISCOFINSSearch(ODataQueryOptions<BaseModels.Auxiliares.Lists.EFDPISCOFINSList> options, string cst)
        {
            var cSql = "SELECT aux17_id AS Id " +
                ",aux17_codigo AS Codigo " +
                ",aux17_codigopai AS CodigoPai " +
                ",aux17_cst AS CST " +
                ",aux17_descricao AS Descricao " +
                ",aux17_grupo AS Grupo " +
                "FROM dbo.aux17_efdpiscofins " +
                "WHERE aux17_cst = '" + EscapeSqlValue(cst) + "' AND aux17_grupo = 0 " +
                "ORDER BY CAST(aux17_codigo AS INT) ASC ";

            return ToODataSource<BaseModels.Auxiliares.Lists.EFDPISCOFINSList>(cSql, options);
        }
        #endregion

        #region Locais
        public Cidade GetCidade(int cidadeid)
        {
            return ModelContext.Cidades.FirstOrDefault(c => c.Id == cidadeid);
        }

        /// <summary>
        /// Matches the city by exact name and its state's abbreviation, and returns null when
        /// nothing matches.
        /// </summary>
        public int? GetCidadeId(string cidadeNome, string siglaestado)
        {
            return ModelContext.Cidades.FirstOrDefault(u => u.Nome == cidadeNome && u.Estado.Sigla == siglaestado)?.Id;
        }

        /// <summary>
        /// The IBGE code must exist locally: when no city matches, reading Nome on the null result
        /// throws.
        /// </summary>
        public string GetCidadeNome(int cidadeIbge)
        {
            return ModelContext.Cidades.FirstOrDefault(u => u.Id == cidadeIbge).Nome;
        }

        /// <summary>
        /// Lists the cities of a state by numeric id, sorted by name; the next overload takes the
        /// state abbreviation instead.
        /// </summary>
        public List<BaseModels.Auxiliares.Combos.ComboCidade> GetCidades(int iduf)
        {
            return (ModelContext.Cidades.Where(
                e => e.EstadoId == iduf
            ).Select(
                c => new BaseModels.Auxiliares.Combos.ComboCidade
                {
                    Id = c.Id,
                    UF = c.EstadoId,
                    Nome = c.Nome
                }
            )).OrderBy(o => o.Nome).ToList();
        }

        public List<BaseModels.Auxiliares.Combos.ComboCidade> GetCidades(string siglauf)
        {
            return (ModelContext.Cidades.Where(
                e => e.Estado.Sigla == siglauf
            ).Select(
                c => new BaseModels.Auxiliares.Combos.ComboCidade
                {
                    Id = c.Id,
                    UF = c.EstadoId,
                    Nome = c.Nome
                }
            )).OrderBy(o => o.Nome).ToList();
        }

        /// <summary>
        /// When isAmbienteNacional is false the "AN" row is excluded; when it is true the
        /// comparison no longer removes that row. The result is sorted by abbreviation.
        /// </summary>
        public List<BaseModels.Auxiliares.Combos.ComboEstado> GetEstados(bool isAmbienteNacional)
        {
            return (ModelContext.Estados.Where(
                e => e.Sigla != (isAmbienteNacional ? "" : "AN")
            ).Select(
                uf => new BaseModels.Auxiliares.Combos.ComboEstado
                {
                    Id = uf.Id,
                    LimiteComIdentNfce = uf.LimiteComIdentNfce,
                    LimiteSemIdentNfce = uf.LimiteSemIdentNfce,
                    Nome = uf.Nome,
                    PermiteCancelamentoExt = uf.PermiteCancelamentoExt,
                    PrazoCancelamentoNFCe = uf.PrazoCancelamentoNFCe,
                    PrazoCancelamentoNFe = uf.PrazoCancelamentoNFe,
                    Sigla = uf.Sigla
                }
            )).OrderBy((o => o.Sigla)).ToList();
        }

        /// <summary>
        /// A non-numeric id or an unknown state gives false.
        /// </summary>
        public bool GetEstadoPermiteEconfFromNFCe(string id)
        {
            if (!int.TryParse(id, out var ufId))
            {
                return false;
            }
            return ModelContext.Estados.Where(e => e.Id == ufId).FirstOrDefault()?.PermiteEConfNfce ?? false;
        }

        /// <summary>
        /// Returns null for a non-numeric id, for an unknown state and for the "AN" row.
        /// </summary>
        public string GetSiglaEstado(string id)
        {
            if (!int.TryParse(id, out var ufId))
            {
                return null;
            }
            return ModelContext.Estados.Where(e => e.Id == ufId && e.Sigla != "AN").FirstOrDefault()?.Sigla;
        }

        /// <summary>
        /// The abbreviation must exist: when no state matches, reading Id on the null result
        /// throws.
        /// </summary>
        public short GetUFId(string ufSigla)
        {
            return ModelContext.Estados.FirstOrDefault(u => u.Sigla == ufSigla).Id;
        }
        #endregion

        #region RamoAtividade
        /// <summary>
        /// Returns a list of anonymous objects, so callers can reach the fields only through
        /// object.
        /// </summary>
        public object GetRamosAtividades()
        {
            return ModelContext.RamosDeAtividades.Select(
                x => new
                {
                    x.Id
                    , x.AssinaturaEmail
                    , x.Descricao
                    , x.SoftwareHouse
                }).ToList();
        }
        #endregion

        #region RedeTEF

        public object GetRedesTef()
        {
            return ModelContext.RedesTEF.Select(
                x => new
                {
                    x.Id
                    , x.Nome
                    , x.Caminho_Req
                    , x.Caminho_Resp
                    , x.Caminho_GerenciadorPadrao
                    , x.TipoComunicacaoTef
                }).ToList();
        }
        #endregion

        #region Serie
        /// <summary>
        /// Checks two places for the series. First the company's other PDVs: model "65" compares
        /// the NFC-e series column and any other model the NF-e column. The current PDV is excluded
        /// when pdvid is given. A hit returns true at once.
        /// </summary>
        public bool SerieUtilizada(Guid empresaid, string modelo, string pdvid, string serie, bool origemEmpresa = false)
        {
            var cSql = $"SELECT 1 FROM dbo.cad05_pdvs cp WHERE " +
                $"cp.ent01_empresaid = '{empresaid}' " +
                $"AND " + (modelo == "65" ? "cp.cad05_nfceserie" : "cp.cad05_nfeserie") + " = " + "@serie ";

            if (!string.IsNullOrEmpty(pdvid))
            {
                cSql += " AND cp.cad05_id <> @pdvid; ";
            }

            if (QueryFirstOrDefault<bool>(cSql, new { serie, pdvid }))
            {
                return true;
            }

            // Only when origemEmpresa is false are the company's fiscal parameters also checked,
            // in the series column chosen by the model number.
            if (!origemEmpresa)
            {
                cSql = $"SELECT 1 FROM dbo.ent03_parametrosfiscais pf WHERE " +
                     $"pf.ent01_id = '{empresaid}' ";

                switch (modelo)
                {
                    case "55":
                        cSql += "AND pf.ent03_serienfe = @serie ";
                        break;
                    case "58":
                        cSql += "AND pf.ent03_seriemdfe = @serie ";
                        break;
                    case "65":
                        cSql += "AND pf.ent03_serienfce = @serie ";
                        break;
                    case "67":
                        cSql += "AND pf.ent03_seriecte = @serie ";
                        break;
                }

                return QueryFirstOrDefault<bool>(cSql, new { serie });
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Returns the NCM id and description, or null when the id does not exist.
        /// </summary>
        public FenteDex.BaseModels.Auxiliares.Lists.NCMList GetNCMData(string value)
        {
            var cSql = "SELECT ncm.aux04_id AS Id,ncm.aux04_descricao AS Descricao FROM aux04_ncms ncm WHERE ncm.aux04_id = @value";
            return QueryFirstOrDefault<FenteDex.BaseModels.Auxiliares.Lists.NCMList>(cSql, new { value });
        }

        public ODataSource<FenteDex.BaseModels.Auxiliares.Lists.NCMList> GetNCMSearch(ODataQueryOptions<FenteDex.BaseModels.Auxiliares.Lists.NCMList> options)
        {
            var cSql = "SELECT ncm.aux04_id AS Id,ncm.aux04_descricao AS Descricao FROM aux04_ncms ncm ";

            return ToODataSource<FenteDex.BaseModels.Auxiliares.Lists.NCMList>(cSql, options);
        }

        /// <summary>
        /// Returns true when the NCM id is absent and false when it exists.
        /// </summary>
        public bool NCMInvalidSearchValue(string id)
        {
            return ModelContext.NCMs.Any(n => n.Id == id) ? false : true;
        }

        #region PMPF
        /// <summary>
        /// Downloads the table as a JSON wrapper whose GetDataJsonResult holds CSV text. Every
        /// failure, including the not-found exception below, is wrapped into one
        /// InvalidOperationException carrying the full exception text.
        /// </summary>
        public bool UpdatePMPFData()
        {
            try
            {

                dynamic csvFile = RestHelper.DoRequest<dynamic>("https://tabelas.example/fentedex.systables/RestSystables.svc/json/S012.csv");
                dynamic jsonData = JsonConvert.DeserializeObject(csvFile);

                if (csvFile != null)
                {
                    // Replaces CRLF with '|' so the CSV can be split into lines with a single
                    // Split call.
                    string value = jsonData["GetDataJsonResult"].Value.Replace("\r\n", "|");
                    string[] array = value.Split('|');
                    List<PMPF> list = new List<PMPF>();

                    int num = 0;
                    foreach (dynamic item in array)
                    {
                        // Row 0 is skipped as the header, and empty lines are skipped. Columns are
                        // read by position: 0 is UF, 1 is NCM, 2 is Tipo and 3 is Valor. Valor is
                        // parsed by Convert.ToDecimal, which uses the current culture.
                        if (num != 0 && !string.IsNullOrEmpty(item))
                        {
                            dynamic val = item.Split(';');

                            list.Add(new PMPF
                            {
                                NCM = Convert.ToString(val[1]),
                                Tipo = Convert.ToString(val[2]),
                                UF = Convert.ToString(val[0]),
                                Valor = Convert.ToDecimal(Convert.ToString(val[3]))
                            });

                        }

                        num++;
                    }

                    if (list.Count > 0)
                    {
                        // Merges the parsed rows into the table in one bulk call, and skips the
                        // call when no data rows were read.
                        ModelContext.BulkMerge(list);
                    }

                    return true;
                }

                throw new InvalidOperationException("Arquivo PMPF não encontrado");

            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Erro ao consultar o arquivo PMPF.\n\n" + ex.FullMessageException());
            }
        }
        #endregion

        #region Parâmetros CFOP Transação

        /// <summary>
        /// Returns the cost, stock and financial flags for a CFOP within a transaction, or null
        /// when they are not linked.
        /// </summary>
        public BaseModels.Relacionamentos.REL32_SIS06XAUX03 GetParametrosCfopTransacao(string cfop, string transacaoid)
        {
            string cSql = "SELECT rs.aux03_id CfopId " +
            ",rs.rel32_geracusto GeraCusto " +
            ",rs.rel32_geraestoque GeraEstoque " +
            ",rs.rel32_gerafinanceiro GeraFinanceiro " +
            ",rs.sis06_id TransacaoId " +
            "FROM rel32_sis06xaux03 rs " +
            "WHERE rs.sis06_id = @transacaoid " +
            "AND rs.aux03_id = @cfop; ";

            return QueryFirstOrDefault<BaseModels.Relacionamentos.REL32_SIS06XAUX03>(cSql, new { transacaoid, cfop });
        }

        #endregion

        /// <summary>
        /// Exposes the card brand Codigo under the name Id.
        /// </summary>
        public object GetBandeirasDFe()
        {
            return ModelContext.BandeirasDFE.Select(
                x => new
                {
                    Id = x.Codigo,
                    x.Nome
                }).ToList();
        }

        public List<ComboTipoCartao> GetCartaoTipos()
        {
            return ModelContext.TiposCartoes.Select(
                x => new ComboTipoCartao
                {
                    Id = x.Codigo,
                    Nome = x.Nome
                }
                ).ToList();
        }


        /// <summary>
        /// Reads the TEF network's paths from the link row for the given terminal rather than from
        /// the network row. Both ids go straight into the SQL text. Returns null when the network
        /// is not linked to the terminal.
        /// </summary>
        public RedeTEF GetRedeTef(int id, int terminalid)
        {
            var cSql = $"SELECT " +
            $"ar.aux13_id Id, " +
            $"ar.aux13_nome Nome, " +
            $"rc.rel06_gerenciadorpadrao Caminho_GerenciadorPadrao, " +
            $"rc.rel06_req Caminho_Req, " +
            $"rc.rel06_resp Caminho_Resp, " +
            $"ar.aux13_tipocomunicacaotef TipoComunicacaoTef " +
            $"FROM aux13_redestef ar " +
            $"INNER JOIN rel06_cad05xaux13 rc " +
            $"ON rc.aux13_id = ar.aux13_id " +
            $"WHERE " +
            $"ar.aux13_id = {id}" +
            $"AND rc.cad05_id = {terminalid} ";

            return QueryFirstOrDefault<RedeTEF>(cSql);

        }

        #region Tributo

        /// <summary>
        /// Returns null only when the tribute table is empty. A crt that matches no rows gives an
        /// empty list. CRT is matched as a substring.
        /// </summary>
        public List<ComboTributo> GetTributos(string crt, bool? permitetribporuf)
        {
            if (!ModelContext.Tributos.Any())
            {
                return null;
            }

            List<ComboTributo> result = ModelContext.Tributos
                .Where(t => t.CRT.Contains(crt))
                .Select(t => new ComboTributo
                {
                    Id = t.Id,
                    CompoemCusto = t.CompoemCusto,
                    Nome = t.Nome,
                    PermiteTribPorUF = t.PermiteTribPorUF,
                    PossuiCST = t.PossuiCST
                }).ToList();

            // The PermiteTribPorUF filter runs in memory, after the CRT query has loaded its rows.
            if (permitetribporuf.HasValue)
            {
                return result.Where(a => a.PermiteTribPorUF == permitetribporuf.Value).ToList();
            }
            return result;
        }

        /// <summary>
        /// Returns null when there are no tributes at all, and otherwise the ids of those that make
        /// up cost.
        /// </summary>
        public List<string> GetTributosCompoeCusto()
        {
            if (!ModelContext.Tributos.Any())
            {
                return null;
            }

            return ModelContext.Tributos.Where(a => a.CompoemCusto)
                .Select(t => t.Id).ToList();
        }
        #endregion

        #region VMERP

        /// <summary>
        /// Works like UpdatePMPFData with one more column. Data rows read 0 as UF, 1 as NCM, 2 as
        /// Tipo, 3 as Regiao and 4 as Valor. They are bulk-merged, and any failure is wrapped in an
        /// InvalidOperationException.
        /// </summary>
        public bool UpdateVMERPData()
        {
            try
            {
                dynamic csvFile = RestHelper.DoRequest<dynamic>("https://tabelas.example/fentedex.systables/RestSystables.svc/json/S014.csv");
                dynamic jsonData = JsonConvert.DeserializeObject(csvFile);

                if (csvFile != null)
                {
                    string value = jsonData["GetDataJsonResult"].Value.Replace("\r\n", "|");
                    string[] array = value.Split('|');

                    List<VMERP> list = new List<VMERP>();

                    int num = 0;
                    foreach (dynamic item in array)
                    {
                        if (num != 0 && !string.IsNullOrEmpty(item))
                        {
                            dynamic val = item.Split(';');

                            list.Add(new VMERP
                            {
                                NCM = Convert.ToString(val[1]),
                                Tipo = Convert.ToString(val[2]),
                                UF = Convert.ToString(val[0]),
                                Regiao = Convert.ToString(val[3]),
                                Valor = Convert.ToDecimal(Convert.ToString(val[4]))
                            });

                        }

                        num++;
                    }

                    if (list.Count > 0)
                    {
                        ModelContext.BulkMerge(list);
                    }

                    return true;
                }

                throw new InvalidOperationException("Arquivo VMERP não encontrado");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Erro ao consultar o arquivo VMERP.\n\n" + ex.FullMessageException());
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. Null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}

/*
 * Builds T-SQL fragments and runs Dapper queries that gather fiscal-document data for SPED ledger
 * files of one company over a date range. The public properties act as shared state and must be
 * set first: propDtInicial and propDtFinal bound every date filter, propEmpresaId picks the
 * company or, through the holding lookup, its group, and propParametroId prefixes the generated
 * keys and picks PIS/COFINS over ICMS in GetEmpresas. Most fragment builders assume the caller's
 * query aliases the document table din and the product table dpr. GetDocumentosFiscais_TSQL
 * instead uses di and leaves a {INNER JOIN} token that callers replace before running the text.
 * GetContador and GetCodigoCta read the entity model to find the accountant and its account code,
 * while GetEmpresas lists the companies that have documents in the period.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.LivrosFiscais
{
    public class SpedRepositoryBase : RepositoryCommom
    {
        /// <summary>
        /// Separator placed between the parts of the keys built by Get_Pk and Get_Fk.
        /// </summary>
        internal const string Delimiter = ";";
        /// <summary>
        /// Timeout in minutes; each GetDataDapper overload multiplies it by 60, giving a 300-second
        /// command timeout.
        /// </summary>
        internal const int TimeOutDapper = 5;

        public SpedRepositoryBase() : base(null)
        {
        }

        #region Properties

        /// <summary>
        /// Both bounds are inclusive: filters cast the document dates to DATE and compare with
        /// BETWEEN, so the time of day is dropped and both whole days count.
        /// </summary>
        public DateTime propDtInicial { get; set; }
        public DateTime propDtFinal { get; set; }
        /// <summary>
        /// Company whose documents are read; it is also the second part of every generated key and
        /// the start point of GetContador and GetHoldingByEmpresaId.
        /// </summary>
        public Guid propEmpresaId { get; set; }
        /// <summary>
        /// The value "1" makes GetEmpresas pick the PIS/COFINS tax list instead of the ICMS one; it
        /// is also the first part of every generated key.
        /// </summary>
        public string propParametroId { get; set; }
        public string propRegistro { get; set; }

        /// <summary>
        /// Both tax lists return a new array on each read, so a caller that changes its copy does
        /// not affect later calls.
        /// </summary>
        internal string[] propTributosIcms
        {
            get { return new[] { "ICMS", "ICMSST", "SN" }; }
        }

        internal string[] propTributosPisCofins
        {
            get { return new[] { "PIS", "COFINS" }; }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// Looks up the account code by two keys: the accountant found by GetContador and the
        /// enum's description (ENT, SAI or INV) as the operation type. When no accountant exists,
        /// GetContador throws before this lookup; when no code matches, this method throws.
        /// </summary>
        internal string GetCodigoCta(enum_TipoContas eTipo)
        {
            var idTipo = eTipo.GetEnumDescription();
            var idContador = GetContador();
            var cod = ModelContext.ContadorContas.FirstOrDefault(a => (a.ContadorId == idContador) && (a.TipoOperacaoContabilId == idTipo))?.Codigo;
            if (cod != null)
            {
                return cod;
            }
            throw new Exception("Não existe conta de plano de conta [eTipo] do contador cadastrado para empresa!");
        }

        /// <summary>
        /// For the alias given, returns either the bare condition or a CASE expression giving a
        /// code to documents that have contributor information and a model in the fixed list; other
        /// documents get NULL.
        /// </summary>
        internal string GetCodInf(string alias, bool OnlyWhere = false)
        {
            var eList_NumeroFinalidade = new[] { "06", "21", "22", "28", "29", "55", "99" };
            var whereInf = $"(ISNULL({alias}.dfe01_informacoesContribuinte,'') <> '') AND ({alias}.dfe01_modelo IN ('{string.Join("','", eList_NumeroFinalidade)}')) ";
            if (OnlyWhere)
            {
                return whereInf;
            }

            // The code is the id in hexadecimal, padded with zeros to the 6 characters the layout
            // allows. For example, id 42 gives "00002A" and id 123456 gives "01E240", so ids below
            // 16777216 never share a code.
            return $"(CASE WHEN {whereInf} THEN RIGHT(FORMAT({alias}.dfe01_id, 'X6'),6) ELSE NULL END)";
        }

        /// <summary>
        /// Same shape as GetCodInf, keyed on tax-authority information: entries always qualify,
        /// exits only when sis06_id is DFE-AVS. The code is the same 6-character hexadecimal id, so
        /// a document that qualifies for both methods gets one value in both.
        /// </summary>
        internal string GetCodObs(string alias, bool OnlyWhere = false)
        {
            var whereObs = $"(ISNULL({alias}.dfe01_informacoesFisco,'') <> '') " +
                           $" AND (({alias}.dfe01_tipooperacao = 'E') OR (({alias}.dfe01_tipooperacao = 'S') AND ({alias}.sis06_id = 'DFE-AVS'))) ";

            if (OnlyWhere)
            {
                return whereObs;
            }

            return $"(CASE WHEN {whereObs} THEN RIGHT(FORMAT ({alias}.dfe01_id, 'X6'), 6) ELSE NULL END)";
        }

        /// <summary>
        /// Participant code: the nominal's code followed by its state registration with dots and
        /// hyphens removed. For example, code 12345678000199 and IE 123.456-78 give
        /// 1234567800019912345678. Model 65 documents, and rows failing whereAdt, get NULL.
        /// whereAdt is appended as is, so it must start with AND or OR.
        /// </summary>
        internal string GetCodPart(string aliasdf01, string aliasent10, string aliasent12, string whereAdt = "")
        {
            var whereEncadeador = $"({aliasdf01}.dfe01_modelo != '65') " + whereAdt;

            // With both entity aliases empty only the condition comes back;
            // GetParticipante_ClienteNominal uses this form to filter its rows.
            if (string.IsNullOrEmpty(aliasent10) && string.IsNullOrEmpty(aliasent12))
            {
                return whereEncadeador;
            }

            return $"(CASE WHEN ({whereEncadeador}) THEN (ISNULL({aliasent10}.ent10_codigo,'') + REPLACE(REPLACE(ISNULL({aliasent12}.ent12_ie,''),'.',''),'-','')) ELSE NULL END)";
        }

        /// <summary>
        /// Finds an accountant (an entity with a CTD type row) in three steps and stops at the
        /// first hit. The steps check a parent equal to the company, then a parent equal to its
        /// holding, then Guid.Empty as the default. Throws when none of the three matches.
        /// </summary>
        internal Guid? GetContador()
        {
            #region contador diretamente vinculado na empresa

            var contadorDb = ModelContext.Entidades.FirstOrDefault(a => a.TiposEntidade.FirstOrDefault(b => (b.TipoId == "CTD") && (b.EntidadeParentId == propEmpresaId)) != null)?.Id;
            if (contadorDb != null)
            {
                return contadorDb;
            }

            #endregion contador diretamente vinculado na empresa

            #region contador holding vinculado na empresa

            // GetHoldingByEmpresaId gives null if the company has no EMP row or that row has no
            // parent. The holding step is then skipped and the Guid.Empty fallback is tried.
            var idHolding = GetHoldingByEmpresaId();
            contadorDb = idHolding == null ? null : ModelContext.Entidades.FirstOrDefault(a => a.TiposEntidade.FirstOrDefault(b => (b.TipoId == "CTD") && (b.EntidadeParentId == idHolding)) != null)?.Id;
            if (contadorDb != null)
            {
                return contadorDb;
            }

            #endregion contador holding vinculado na empresa

            #region contador padrão da matriz

            contadorDb = ModelContext.Entidades.FirstOrDefault(a => a.TiposEntidade.FirstOrDefault(b => (b.TipoId == "CTD") && (b.EntidadeParentId == Guid.Empty)) != null)?.Id;
            if (contadorDb != null)
            {
                return contadorDb;
            }

            #endregion contador padrão da matriz

            throw new Exception("Não existe contador cadastrado para empresa!");
        }

        /// <summary>
        /// The overloads run the text on the model context's connection with the 300-second
        /// timeout; this one and the dynamic one take no parameters, so every value must already be
        /// inside the SQL text.
        /// </summary>
        internal IEnumerable<T> GetDataDapper<T>(string sqlQuery)
        {
            var connection = (IDbConnection)ModelContext.DbConnection;
            return connection.Query<T>(sqlQuery, commandTimeout: TimeOutDapper * 60);
        }

        internal IEnumerable<T> GetDataDapper<T>(string sqlQuery, object param)
        {
            var connection = (IDbConnection)ModelContext.DbConnection;
            return connection.Query<T>(sqlQuery, param, commandTimeout: TimeOutDapper * 60);
        }

        /// <summary>
        /// Untyped form: each row comes back as a dynamic object whose members are the column
        /// names.
        /// </summary>
        internal IEnumerable<dynamic> GetDataDapper(string sqlQuery)
        {
            var connection = (IDbConnection)ModelContext.DbConnection;
            return connection.Query(sqlQuery, commandTimeout: TimeOutDapper * 60);
        }

        /// <summary>
        /// Returns the FROM and WHERE part of a document query, starting at the table name. The
        /// document table is aliased di. When isInnerProdutos is true, products dp and taxes dpt
        /// are joined, so a document appears once per product tax row. The text ends with a space
        /// so callers can append more AND conditions.
        /// </summary>
        internal string GetDocumentosFiscais_TSQL(string[] tributos, Guid idEmpresa, enum_TipoDFe eTipo = enum_TipoDFe.todas, bool isInnerProdutos = true)
        {
            // When idEmpresa has an HLD type, the IN list becomes a subquery of the EMP-type
            // entities whose parent is that holding, so the documents of all its companies are
            // read. Otherwise the list is just the quoted id.
            var idHld = !ModelContext.Entidades.Any(a => a.TiposEntidade.FirstOrDefault(b => (b.TipoId == "HLD") && (b.EntidadeId == idEmpresa)) != null) ? $"'{idEmpresa}'" : $"SELECT a.ent01_id FROM ent01_entidades a INNER JOIN rel01_ent01xtip01 b ON b.ent01_id = a.ent01_id WHERE (b.tip01_id = 'EMP') AND {$"(b.ent01_parentid = '{idEmpresa}')"}";

            // Situacao codes per type: entry 2, exit 1, 3, 4 or 5, return 1, and all of these for
            // todas. The CFOP first digit is checked only when products are joined: 1 or 2 for
            // entries, 5 or 6 for exits and returns.
            string whereAddDf;
            if (eTipo == enum_TipoDFe.entrada)
            {
                //filtro por todas as notas com chave válida de entrada que estão dentro do período do filtro (dfe01_datahorachegada)
                whereAddDf = "AND (di.dfe01_situacao IN (2)) " +
                             $"AND (di.dfe01_tipooperacao IN ('E')) " +
                             $"AND (CAST(di.dfe01_datahorachegada AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}') " +
                             $"{(isInnerProdutos ? "AND ((dp.dfe03_codigocfop LIKE '1%') OR (dp.dfe03_codigocfop LIKE '2%'))" : string.Empty)}";
            }
            else if (eTipo == enum_TipoDFe.saida)
            {
                //filtro por todas as notas de saída, o filtro principal é pela data de emissão que está dentro do período do filtro (dfe01_datahoraemissao)
                whereAddDf = "AND (di.dfe01_situacao IN (1,3,4,5)) " +
                             $"AND (di.dfe01_tipooperacao IN ('S')) " +
                             $"AND (CAST(di.dfe01_datahoraemissao AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}') " +
                             $"{(isInnerProdutos ? "AND ((dp.dfe03_codigocfop LIKE '5%') OR (dp.dfe03_codigocfop LIKE '6%'))" : string.Empty)}";
            }
            else if (eTipo == enum_TipoDFe.devolucao)
            {
                //filtro por todas as notas devolução válido que estão dentro do período do filtro (dfe01_datahoraemissao)
                whereAddDf = "AND (di.dfe01_situacao IN (1)) " +
                             $"AND (di.dfe01_tipooperacao IN ('D')) " +
                             $"AND (CAST(di.dfe01_datahoraemissao AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}') " +
                             $"{(isInnerProdutos ? "AND ((dp.dfe03_codigocfop LIKE '5%') OR (dp.dfe03_codigocfop LIKE '6%'))" : string.Empty)}";
            }
            else
            {
                //filtro por todas de entrada, saída e devolução que estão dentro do período do filtro (entrada - dfe01_datahorachegada - e saída/devolução - dfe01_datahoraemissao)
                whereAddDf = "AND (di.dfe01_situacao IN (2,1,3,4,5)) " +
                             $"AND (di.dfe01_tipooperacao IN ('E', 'S', 'D')) AND (" +
                             $"((di.dfe01_tipooperacao = 'E') AND (CAST(di.dfe01_datahorachegada AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}')) OR " +
                             $"((di.dfe01_tipooperacao <> 'E') AND (CAST(di.dfe01_datahoraemissao AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}'))" +
                             $") {(isInnerProdutos ? "AND ((dp.dfe03_codigocfop LIKE '1%') OR (dp.dfe03_codigocfop LIKE '2%') OR (dp.dfe03_codigocfop LIKE '5%') OR (dp.dfe03_codigocfop LIKE '6%'))" : string.Empty)}";
            }

            var innerAux = isInnerProdutos ? "INNER JOIN dfe03_produtos dp ON dp.dfe01_id = di.dfe01_id " : string.Empty;
            var innerTipTributos = isInnerProdutos ? "INNER JOIN dfe04_produtostributos dpt ON dpt.dfe01_id = dp.dfe01_id AND dpt.dfe03_id = dp.dfe03_id " : string.Empty;

            // Tests whether the tax id occurs inside the comma-joined text of the list, e.g. PIS
            // and COFINS give 'PIS,COFINS'; it is a text search, not an equality test.
            var whereTipTributos = isInnerProdutos ? $"AND (CHARINDEX(dpt.aux07_id, '{string.Join(",", tributos)}') > 0) " : string.Empty;

            // The doubled braces produce the literal token {INNER JOIN}, which each caller
            // replaces, with joins or with nothing, before the text is run.
            var sqlFrom = "dfe01_informacoes di " + innerAux + $"{innerTipTributos}{{INNER JOIN}} " +
                          $"WHERE (di.ent01_empresaid IN ({idHld})) " + $"{whereTipTributos}" + whereAddDf + " ";

            return sqlFrom;
        }

        /// <summary>
        /// Lists the participants of the company's documents of every type in the period;
        /// GetCodPart excludes model 65.
        /// </summary>
        internal string GetParticipante_ClienteNominal()
        {
            var sqlDocumentosFiscais = GetDocumentosFiscais_TSQL(propTributosIcms, propEmpresaId, enum_TipoDFe.todas, false);

            // The nominal and address joins take the token's place; a nominal with several address
            // rows gives one row per address before grouping.
            sqlDocumentosFiscais = sqlDocumentosFiscais.Replace("{INNER JOIN}", "INNER JOIN dbo.ent10_nominais nom ON nom.ent10_id = di.ent10_id " +
                                                                                "INNER JOIN dbo.ent12_nominaisenderecos ende ON nom.ent10_id = ende.ent10_id ");

            // Rows group by nominal code and state registration, so one nominal with two
            // registrations gives two rows. The code fills id, cnpj and cpf alike, and every other
            // column takes the MAX within its group.
            sqlDocumentosFiscais = "SELECT " +
                                   "ISNULL(nom.ent10_codigo,'') AS id," +
                                   "ISNULL(nom.ent10_codigo,'') AS cnpj," +
                                   "ISNULL(nom.ent10_codigo,'') AS cpf," +
                                   "ISNULL(ende.ent12_ie,'') AS ie," +
                                   "ISNULL(MAX(nom.ent10_nome),'') AS nome," +
                                   "ISNULL(MAX(ende.aux02_id),'') AS cod_mun," +
                                   "ISNULL(MAX(ende.ent12_logradouro),'') AS endereco," +
                                   "ISNULL(MAX(ende.ent12_numero),'') AS num," +
                                   "ISNULL(MAX(ende.ent12_complemento),'') AS compl," +
                                   "ISNULL(MAX(ende.ent12_bairro),'') AS bairro " +
                                   $"FROM {sqlDocumentosFiscais}" +
                                   $"AND {GetCodPart("di", string.Empty, string.Empty)} " +
                                   "GROUP BY nom.ent10_codigo,ISNULL(ende.ent12_ie,'')";

            return sqlDocumentosFiscais;
        }

        /// <summary>
        /// Lists the active companies to offer. For a holding it reads the EMP rows whose parent is
        /// the holding; otherwise it reads the company's own EMP row. A CNPJ narrows the list to
        /// codes with the same first eight characters. Without a CNPJ, a holding also gets its own
        /// HLD row, and the list is trimmed and sorted.
        /// </summary>
        public List<HoldingList> GetEmpresas(string empresaCnpj)
        {
            // Verifica se a entidade informada é uma holding
            var isHolding = ModelContext.Entidades.Any(e => e.TiposEntidade.Any(t => t.TipoId == "HLD") && e.Id == propEmpresaId);

            var sqlSelect = "SELECT en.ent01_id AS Id, en.ent01_codigo AS Codigo, en.ent01_nome AS Nome " +
                            $"FROM ent01_entidades en INNER JOIN rel01_ent01xtip01 re ON re.ENT01_ID = en.ENT01_ID AND re.TIP01_ID = 'EMP' " +
                            $"WHERE (re.rel01_desativado = 0) " +
                            $"AND {$"(re.ent01_{(isHolding ? "parent" : string.Empty)}id = '{propEmpresaId}') "}";

            var codigoPrefixo = string.Empty;
            if (!string.IsNullOrEmpty(empresaCnpj) && (empresaCnpj.Length > 2))
            {
                // For example, 12345678000199 gives 12345678% and 12345 gives 12345%. The prefix
                // is always sent as a Dapper parameter, even when this clause is not added.
                codigoPrefixo = empresaCnpj.Substring(0, Math.Min(8, empresaCnpj.Length)) + "%";
                sqlSelect += " AND (en.ent01_codigo LIKE @codigoPrefixo)";
            }

            // The HLD row is added only without a CNPJ, so a CNPJ search never returns it.
            if ((isHolding) && (string.IsNullOrEmpty(empresaCnpj)))
            {
                sqlSelect += "UNION ALL SELECT en.ent01_id AS Id, en.ent01_codigo AS Codigo, en.ent01_nome AS Nome " +
                             $"FROM ent01_entidades en INNER JOIN rel01_ent01xtip01 re ON re.ENT01_ID = en.ENT01_ID AND re.TIP01_ID = 'HLD' " +
                             $"WHERE (re.rel01_desativado = 0) " +
                             $"AND {$"(re.ent01_id = '{propEmpresaId}')"}";
            }

            var regs = GetDataDapper<HoldingList>(sqlSelect, new { codigoPrefixo })?.ToList();

            if (string.IsNullOrEmpty(empresaCnpj))
            {
                #region MyRegion

                var idsRemove = new List<Guid>();

                var tribs = propParametroId == "1" ? propTributosPisCofins : propTributosIcms;

                // Only 14-character codes are checked. Each one costs a count query over its
                // documents of every type in the period, and a count of 0 puts its id on the
                // remove list.
                foreach (var empReg in regs.Where(a => a.Codigo.Length == 14))
                {
                    var sqlContador = GetDocumentosFiscais_TSQL(tribs, empReg.Id, enum_TipoDFe.todas, false);
                    sqlContador = sqlContador.Replace("{INNER JOIN}", string.Empty);
                    // The token is replaced with nothing because a plain document count needs no
                    // joins.
                    sqlContador = "SELECT TOP(1) COUNT(di.dfe01_id) AS Contador FROM " + sqlContador;

                    // An empty result gives 0 through FirstOrDefault.
                    var contador = GetDataDapper<long>(sqlContador)?.FirstOrDefault() ?? 0L;
                    if (contador <= 0L)
                    {
                        idsRemove.Add(empReg.Id);
                    }
                }

                #endregion

                // Keeps the codes of 14 or 2 characters that were not removed, ordered by code;
                // rows with codes of any other length are dropped here.
                return regs.Where(a => ((a.Codigo.Length == 14) || (a.Codigo.Length == 2)) && (!idsRemove.Contains(a.Id))).OrderBy(a => a.Codigo).ToList();
            }
            // With a CNPJ the rows come back as read, without the document check or sorting.
            return regs;
        }

        /// <summary>
        /// Joins propParametroId, propEmpresaId and the values with the delimiter. For example,
        /// parameter 0 with values C100 and 5 gives 0;&lt;company guid&gt;;C100;5, and no values
        /// leave a trailing semicolon. It builds the same text as Get_Pk, so passing a parent's
        /// values reproduces that parent's key.
        /// </summary>
        internal string Get_Fk(params string[] values)
        {
            return $"{propParametroId}{Delimiter}{propEmpresaId}{Delimiter}{string.Join(Delimiter, values)}";
        }

        /// <summary>
        /// The result feeds the second step of GetContador. It comes from the entity model, not
        /// from the SQL built by the other methods.
        /// </summary>
        internal Guid? GetHoldingByEmpresaId()
        {
            #region adquire id holding

            var pNumeDocument = ModelContext.Entidades.FirstOrDefault(a => a.TiposEntidade.FirstOrDefault(b => (b.TipoId == "EMP") && (b.EntidadeId == propEmpresaId)) != null);
            // This takes the parent of the EMP row matched above.
            var holdingId = pNumeDocument?.TiposEntidade?.FirstOrDefault(b => (b.TipoId == "EMP") && (b.EntidadeId == propEmpresaId))?.EntidadeParentId;

            #endregion adquire id holding

            return holdingId;
        }

        /// <summary>
        /// Returns a call to FN_ProdutosTributosValores for the current document and item, so the
        /// surrounding query must alias the tables din and dpr. The enums go in as numbers and the
        /// flags as 0 or 1. For example, eRetorno Valor gives 3 and eTipoSped PisCofins gives 1. By
        /// default the call is wrapped in a cast to FLOAT.
        /// </summary>
        internal string GetFunction(enum_Fn_IdSped eTipoSped, enum_Fn_Retorno eRetorno, enum_Fn_Tributo eTributacao, bool IsConvertFloat = true, bool IsConvertCson = false, bool IsEmissaoPropria = false)
        {
            // The CST conversion flag is kept only for ICMS and ICMS-ST; any other tax sends 0.
            if ((IsConvertCson) && (!new[] { enum_Fn_Tributo.Icms, enum_Fn_Tributo.IcmsSt }.Contains(eTributacao)))
            {
                IsConvertCson = false;
            }

            var func = $"dbo.FN_ProdutosTributosValores(din.dfe01_id, dpr.dfe03_id, {(int)eRetorno}, '{eTributacao.GetDescription()}', {(IsConvertCson ? 1 : 0)}, {(IsEmissaoPropria ? 1 : 0)}, {(int)eTipoSped})";

            if (!IsConvertFloat)
            {
                return func;
            }

            return $"CAST({func} AS FLOAT)";
        }

        /// <summary>
        /// Builds only the date part of a filter on din, plus an optional model list. Entries are
        /// filtered by arrival date, exits and returns by emission date. A single type adds no
        /// check on the operation type here.
        /// </summary>
        internal string GetDataDF(enum_TipoDFe eTipo, string modelos = null)
        {
            var whereAddDf = string.Empty;
            if (eTipo == enum_TipoDFe.entrada)
            {
                //filtro por todas as notas de entrada que estão dentro do período do filtro (dfe01_datahorachegada)
                whereAddDf += $"AND (CAST(din.dfe01_datahorachegada AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}') ";
            }
            else if (eTipo == enum_TipoDFe.saida)
            {
                //filtro por todas as notas de saída que estão dentro do período do filtro (dfe01_datahoraemissao)
                whereAddDf += $"AND (CAST(din.dfe01_datahoraemissao AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}') ";
            }
            else if (eTipo == enum_TipoDFe.devolucao)
            {
                //filtro por todas as notas devolução que estão dentro do período do filtro (dfe01_datahoraemissao)
                whereAddDf += $"AND (CAST(din.dfe01_datahoraemissao AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}') ";
            }
            else
            {
                // For todas, each date column is tied to its own operation type: arrival for E,
                // emission for S and D.
                whereAddDf += " AND  ( " +
                              $"((din.dfe01_tipooperacao IN ('E')) AND (CAST(din.dfe01_datahorachegada AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}')) OR " +
                              $"((din.dfe01_tipooperacao IN ('S','D')) AND (CAST(din.dfe01_datahoraemissao AS DATE) BETWEEN '{propDtInicial:yyyy/MM/dd}' AND '{propDtFinal:yyyy/MM/dd}')) " +
                              " ) ";
            }

            // modelos goes inside IN as given, so it must already be a quoted list such as
            // '55','65'.
            whereAddDf += string.IsNullOrEmpty(modelos) ? string.Empty : $"AND (din.dfe01_modelo IN ({modelos})) ";
            return whereAddDf;
        }

        /// <summary>
        /// Returns the value without symbols only when it passes the CPF or CNPJ check chosen by
        /// isCPF; an invalid value gives an empty string, not an error.
        /// </summary>
        internal string Get_Document(string value, bool isCPF)
        {
            if (isCPF)
            {
                return (!value.IsCpf()) ? string.Empty : Get_RemoveSymbols(value);
            }
            return (!value.IsCnpj()) ? string.Empty : Get_RemoveSymbols(value);
        }

        /// <summary>
        /// Flattens the collections into one new list in their order; null or empty input gives an
        /// empty list, never null.
        /// </summary>
        internal List<TObj> GetObjectComplex<TObj>(IEnumerable<ICollection<TObj>> values)
        {
            if ((values != null) && (values.Any()))
            {
                var Ids = new List<TObj>();
                values.ForEach(a => { a.ForEach(b => { Ids.Add(b); }); });
                return Ids;
            }
            return new List<TObj>();
        }

        /// <summary>
        /// Builds the situacao, operation-type and CFOP conditions on din. With fieldIdNf empty,
        /// the CFOP is tested on the current item dpr. With a field name, an EXISTS asks whether
        /// any item of that document matches, so the query can stay at document level.
        /// </summary>
        internal string GetOrigemDF(enum_TipoDFe eTipo, string fieldIdNf = "", bool IsConsolidado = true)
        {
            var whereAddDf = string.Empty;
            var fieldIsDPR = string.IsNullOrEmpty(fieldIdNf);

            if (eTipo == enum_TipoDFe.entrada)
            {
                whereAddDf += "AND (din.dfe01_situacao IN (2)) " +
                              $"AND (din.dfe01_tipooperacao IN ('E')) " +
                              $"{(!fieldIsDPR ? "AND (EXISTS(SELECT * FROM dbo.dfe03_produtos AS dp WHERE ((dp.dfe03_codigocfop LIKE '1%') OR (dp.dfe03_codigocfop LIKE '2%')) AND (dp.dfe01_id = " + fieldIdNf + "))) "
                                  : "AND ((dpr.dfe03_codigocfop LIKE '1%') OR (dpr.dfe03_codigocfop LIKE '2%'))")}";
            }
            else if (eTipo == enum_TipoDFe.saida)
            {
                // IsConsolidado changes only exits (1, or 3, 4 and 5) and todas (1 and 2, or 3, 4
                // and 5); entries and returns ignore it.
                whereAddDf += $"AND (din.dfe01_situacao IN ({(IsConsolidado ? "1" : "3,4,5")})) " +
                              $"AND (din.dfe01_tipooperacao IN ('S')) " +
                              $"{(!fieldIsDPR ? "AND (EXISTS(SELECT * FROM dbo.dfe03_produtos AS dp WHERE ((dp.dfe03_codigocfop LIKE '5%') OR (dp.dfe03_codigocfop LIKE '6%')) AND (dp.dfe01_id = " + fieldIdNf + "))) "
                                  : "AND ((dpr.dfe03_codigocfop LIKE '5%') OR (dpr.dfe03_codigocfop LIKE '6%'))")}";
            }
            else if (eTipo == enum_TipoDFe.devolucao)
            {
                whereAddDf += "AND (din.dfe01_situacao IN (1)) " +
                              $"AND (din.dfe01_tipooperacao IN ('D')) " +
                              $"{(!fieldIsDPR ? "AND (EXISTS(SELECT * FROM dbo.dfe03_produtos AS dp WHERE ((dp.dfe03_codigocfop LIKE '5%') OR (dp.dfe03_codigocfop LIKE '6%')) AND (dp.dfe01_id = " + fieldIdNf + "))) "
                                  : "AND ((dpr.dfe03_codigocfop LIKE '5%') OR (dpr.dfe03_codigocfop LIKE '6%'))")}";
            }
            else
            {
                whereAddDf += $"AND (din.dfe01_situacao IN ({(IsConsolidado ? "1,2" : "3,4,5")})) " +
                              $"AND (din.dfe01_tipooperacao IN ('E','S','D')) " +
                              $"{(!fieldIsDPR ? "AND (EXISTS(SELECT * FROM dbo.dfe03_produtos AS dp WHERE ((dp.dfe03_codigocfop LIKE '1%') OR (dp.dfe03_codigocfop LIKE '2%') OR (dp.dfe03_codigocfop LIKE '5%') OR (dp.dfe03_codigocfop LIKE '6%')) AND (dp.dfe01_id = " + fieldIdNf + "))) "
                                  : "AND ((dpr.dfe03_codigocfop LIKE '1%') OR (dpr.dfe03_codigocfop LIKE '2%') OR (dpr.dfe03_codigocfop LIKE '5%') OR (dpr.dfe03_codigocfop LIKE '6%'))")}";
            }

            return whereAddDf;
        }

        /// <summary>
        /// Primary key text: parameter, company and values joined by the delimiter, in the same
        /// layout as Get_Fk.
        /// </summary>
        internal string Get_Pk(params string[] values)
        {
            return $"{propParametroId}{Delimiter}{propEmpresaId}{Delimiter}{string.Join(Delimiter, values)}";
        }

        internal string Get_RemoveSymbols(string value)
        {
            // Null or empty gives an empty string, so RemoveSpecialChars is never reached with
            // null.
            return string.IsNullOrEmpty(value) ? string.Empty : value.RemoveSpecialChars();
        }

        internal string Get_Right(string value, int qtde)
        {
            // Null or empty gives an empty string without calling Right.
            return string.IsNullOrEmpty(value) ? string.Empty : value.Right(qtde);
        }

        internal string Get_RemoveZeroLeft(string value)
        {
            // For example, 000120 gives 120 and 000 gives an empty string.
            return string.IsNullOrEmpty(value) ? string.Empty : value.TrimStart('0');
        }

        /// <summary>
        /// Returns a CASE expression over din; with fieldIdNf empty the CFOP test reads dpr, so the
        /// query must define that alias.
        /// </summary>
        internal string GetSituacaoDF(string fieldIdNf = "")
        {
            // Extemporaneous documents map to 03, 07 or 01. Others map to 02, 04 or 05 by
            // situacao, then 06 for finalidade 2 or 3, then 08 for model 1B or a CFOP 5929/6929
            // item (of the row, or of the document given by fieldIdNf), else 00.
            return "(CASE WHEN (din.dfe01_documentoextemporaneo = 1) THEN " +
                   "(CASE WHEN (din.dfe01_situacao = 3) THEN '03' " +
                   "WHEN (din.dfe01_tipofinalidade IN ('2','3')) THEN '07' " +
                   "ELSE '01' END)" +
                   " ELSE" +
                   " (CASE" +
                   " WHEN (din.dfe01_situacao = 3) THEN '02'" +
                   " WHEN (din.dfe01_situacao = 4) THEN '04'" +
                   " WHEN (din.dfe01_situacao = 5) THEN '05'" +
                   " WHEN (din.dfe01_tipofinalidade IN ('2','3')) THEN '06'" +
                   " WHEN (din.dfe01_modelo = '1B') " +
                   (!string.IsNullOrEmpty(fieldIdNf) ? $"OR (EXISTS(SELECT * FROM dbo.dfe03_produtos AS dp WHERE dp.dfe03_codigocfop IN ('5929', '6929') AND (dp.dfe01_id = {fieldIdNf}))) " : " OR (dpr.dfe03_codigocfop IN ('5929', '6929')) ") +
                   "THEN '08' ELSE '00' END)END)";
        }

        /// <summary>
        /// Adds valuesNew to values in place and returns that same list, so the caller's list
        /// changes; a null or empty valuesNew leaves values untouched.
        /// </summary>
        internal List<TObj> GetUnion<TObj>(List<TObj> values, List<TObj> valuesNew)
        {
            if ((valuesNew != null) && (valuesNew.Any()))
            {
                values.AddRange(valuesNew);
            }
            return values;
        }

        /// <summary>
        /// Returns an AND EXISTS clause that keeps din/dpr items with a tax row among the chosen
        /// ids. A specific tax is used when one is given; otherwise the whole list for the SPED
        /// type is used. For example, PisCofins with Nenhum gives a.aux07_id IN ('PIS','COFINS').
        /// </summary>
        internal string GetWhere_Tributacao(enum_Fn_IdSped eTipoSped, enum_Fn_Tributo eTributoEspecifico = enum_Fn_Tributo.Nenhum)
        {
            var aux = eTributoEspecifico != enum_Fn_Tributo.Nenhum ? eTributoEspecifico.GetDescription() : string.Join("','", eTipoSped == enum_Fn_IdSped.Icms ? propTributosIcms : propTributosPisCofins);
            return $" AND (EXISTS(SELECT a.dfe01_id FROM dbo.dfe04_produtostributos a WHERE (a.dfe01_id = din.dfe01_id) AND (a.dfe03_id = dpr.dfe03_id) AND (a.aux07_id IN ('{aux}')))) ";
        }
        #endregion
        /// <summary>
        /// Its number (Icms 0, PisCofins 1) is the last argument of the function call from
        /// GetFunction; it also picks the tax list in GetWhere_Tributacao.
        /// </summary>
        internal enum enum_Fn_IdSped
        {
            Icms,
            PisCofins,
        }

        /// <summary>
        /// These numbers go unchanged into the SQL that GetFunction builds, so renumbering a member
        /// changes which value the function is asked for.
        /// </summary>
        internal enum enum_Fn_Retorno
        {
            NatRec = -1,
            Cst = 0,
            BaseCalculo = 1,
            Aliquota = 2,
            Valor = 3,
            BaseCalculoRed = 4
        }

        /// <summary>
        /// The Description texts are the tax ids written into SQL by GetFunction and
        /// GetWhere_Tributacao.
        /// </summary>
        internal enum enum_Fn_Tributo
        {
            [Description("Nenhum")]
            Nenhum,
            [Description("ICMS")]
            Icms,
            [Description("ICMSST")]
            IcmsSt,
            [Description("PIS")]
            Pis,
            [Description("PISST")]
            PisSt,
            [Description("COFINS")]
            Cofins,
            [Description("COFINSST")]
            CofinsSt,
            [Description("IPI")]
            Ipi,
            [Description("SN")]
            Sn,
            [Description("DIFAL")]
            Difal,
        }

        /// <summary>
        /// The Description texts are matched against TipoOperacaoContabilId in GetCodigoCta.
        /// </summary>
        internal enum enum_TipoContas
        {
            [Description("ENT")]
            entrada,
            [Description("SAI")]
            saida,
            [Description("INV")]
            inventario
        }

        /// <summary>
        /// Picks the filter in GetDocumentosFiscais_TSQL, GetDataDF and GetOrigemDF; todas takes
        /// the combined branch that covers every operation type.
        /// </summary>
        internal enum enum_TipoDFe
        {
            entrada,
            saida,
            devolucao,
            todas
        }
    }
}

using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Library.Helpers;

namespace FenteDex.Repository.Sistema {
    /// <summary>
    /// classe contendo chamadas relativas as tabelas central gerenciamento
    /// </summary>
    /// <since>01/06/2023</since>
    public class TrusteeshipRepository : RepositoryCommom {

        /// <summary>
        /// Passes null to the base constructor; every call here still goes through ModelContext,
        /// ExecuteSqlCommand or Query from the base class.
        /// </summary>
        public TrusteeshipRepository() : base(null) {
        }

        #region Tabelas Externas

        /// <summary>
        /// Método que recupera e atualiza a tabela de DIFAL
        /// </summary>
        public void GetDIFAL(string partnerurl) {

            //extrair da url, a url base para a tabela do sysTables
            var url = partnerurl.Substring(0, partnerurl.IndexOf("integrationtpplus"));
            var endpoint = "fentedex.systables/restsystables.svc/json/s057.csv";

            // The base URL is everything before "integrationtpplus" in the partner URL. If that
            // text is absent, IndexOf returns -1 and Substring throws.
            var sysTableData = RestHelper.DoRequest<SysTableData>(url, endpoint);
            var estados = ModelContext.Estados.ToList();

            // Each data line reads "destination;origin;rate" after the header. A state code with
            // no match in Estados makes FirstOrDefault return null and .Id throw. decimal.Parse
            // follows the current culture.
            IEnumerable<REL26_DIFAL> difal =

                //split lines
                sysTableData.GetDataJsonResult.Split(new[] { "\r\n" }, StringSplitOptions.None)
                //skip all empty line
                .Where(x => !String.IsNullOrEmpty(x))
                //split line separator
                .Select(x => x.Split(';'))
                //skip the header
                .Skip(1)
                //parse to entity
                .Select(x => new REL26_DIFAL {
                    Aliquota = decimal.Parse(x[2]),
                    IdDestino = estados.FirstOrDefault(y => y.Sigla == x[0]).Id,
                    IdOrigem = estados.FirstOrDefault(y => y.Sigla == x[1]).Id,
                }
                ).ToList();

            // The table is cleared before the bulk insert, so a failed insert leaves it empty. The
            // list is built above, so a line that fails to parse throws before the delete and the
            // table is kept.
            ExecuteSqlCommand("DELETE FROM rel26_difal");
            ModelContext.BulkData(difal);
        }

        /// <summary>
        /// Método que recupera e atualiza a tabela de NCM
        /// </summary>
        public void GetTabelaNCM() {
            var endpoint = "/api/tables/getncmlist";
            var ncms = RestHelper.DoRequest<List<NCM>>(TrusteeshipUrl, endpoint);

            ExecuteSqlCommand("DELETE FROM aux04_ncms");
            ModelContext.BulkData(ncms);
        }

        /// <summary>
        /// Método que recupera e atualiza a tabela de CEST
        /// </summary>
        public void GetCESTList() {
            var endpoint = "/api/tables/getcestlist";
            var cests = RestHelper.DoRequest<List<CEST>>(TrusteeshipUrl, endpoint);

            ExecuteSqlCommand("DELETE FROM aux05_cest");
            // Rows of rel03_aux06xncm are cleared along with CEST and are not reloaded here.
            ExecuteSqlCommand("DELETE FROM rel03_aux06xncm");

            ModelContext.BulkData(cests);
        }

        /// <summary>
        /// Método que recupera e atualiza a tabela de IBPTax
        /// </summary>
        public void GetIBPTaxTables(string ufid) {
            var endpoint = $"/api/tables/getibptaxtables?ufId={ufid}";

            // Only NCM codes in use by products are sent, so the service returns rates just for
            // those codes.
            string sqlQuery = @"SELECT pp.aux04_id FROM prd01_produtos pp WHERE pp.aux04_id IS NOT NULL GROUP BY pp.aux04_id;";
            IEnumerable<string> listNcm = Query<string>(sqlQuery);

            //pegando a lista de IBPTax baseado na lista de NCM
            var ibpTaxes = RestHelper.DoRequest<List<IBPTax>>(Library.Enumerations.VerbsEnum.POST, TrusteeshipUrl, endpoint, listNcm);

            // Saves one record at a time rather than replacing the whole table, so IBPTax rows
            // missing from the response are kept.
            foreach(var tax in ibpTaxes) {
                AddOrUpdate(tax);
            }
        }

        /// <summary>
        /// Método que recupera a tabela de NotasVersao
        /// </summary>
        public List<NotasVersao> GetNotasVersao(string versaoLimite, bool versaoFutura = false) {
            // The version limit is escaped because it goes into the query string. When it is
            // empty, the parameter is left out.
            var limiteFilter = String.IsNullOrEmpty(versaoLimite) ? String.Empty : $"&versaoLimite={Uri.EscapeDataString(versaoLimite)}";

            var endpoint = $"/api/tables/getnotasversao?versaoFutura={versaoFutura}{limiteFilter}";

            return RestHelper.DoRequest<List<NotasVersao>>(TrusteeshipUrl, endpoint);
        }
        #endregion
        /// <summary>
        /// Método que recupera e atualiza a tabela de REL33
        /// </summary>
        public void GetRel33() {
            var endpoint = "/api/tables/getrel33";
            var rel33 = RestHelper.DoRequest<List<REL33_TIP14XTransacao>>(TrusteeshipUrl, endpoint);
            // Only rows flagged rel33_sistema = 1 are replaced, so the other rows in the table are
            // kept.
            ExecuteSqlCommand("DELETE FROM rel33_tip14xtransacoes WHERE rel33_sistema = 1");
            ModelContext.BulkData(rel33);
        }
    }
}

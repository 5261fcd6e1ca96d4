/*
 * Builds the rows for two records of outgoing fiscal documents with model '99'. Each method takes
 * the base document query, removes its join placeholder, wraps it in a grouped SELECT, runs it
 * through Dapper and maps every row to a record object whose first fields are its key, parent key
 * and propRegistro.
 */
using Dapper;
using System.Data;
using System.Linq.Dynamic;
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Linq;
using FenteDex.EFLibrary;
using System.Data.SqlClient;
using static FenteDex.Repository.LivrosFiscais.SpedRepositoryBase;
namespace FenteDex.Repository.LivrosFiscais {
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase {
        private object GetRegistroA110() {
			var TSQLSaida = GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId, enum_TipoDFe.saida, false);
			// The wrapper appends "AND" straight after this text, so the base query must end in an
			// open WHERE condition, and any placeholder left in would stay in the SQL.
			TSQLSaida = TSQLSaida.Replace("{INNER JOIN}", string.Empty);
			// The id is written in hexadecimal with six digits, as in GetCodInf, so 7 becomes
			// "000007" and 123456 becomes "01E240".
			TSQLSaida = @"SELECT RIGHT(FORMAT(di.dfe01_id, 'X6'),6) AS id,di.dfe01_tipooperacao AS tipo ,di.dfe01_informacoesContribuinte AS inf " +
				"FROM " + TSQLSaida + "AND "+ GetCodInf("di", true) +" AND (di.dfe01_modelo = '99') GROUP BY di.dfe01_id,di.dfe01_tipooperacao,di.dfe01_informacoesContribuinte";
			

			// The key is built from the operation type plus the hex id, and the remaining fields
			// carry that id and the contributor information text.
			return GetDataDapper<dynamic>(TSQLSaida).Select(s => new RegistroSped5Campos<object, string,string,string, object>(Get_Pk(s.tipo, s.id),
				Get_Fk(),
				propRegistro,
                s.id,
				s.inf));
		}

		private object GetRegistroA170()
		{
			var TSQLSaida = GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId, enum_TipoDFe.saida, true);
			TSQLSaida = TSQLSaida.Replace("{INNER JOIN}", string.Empty);
			TSQLSaida = @"SELECT di.dfe01_id AS id,di.dfe01_modelo AS modelo " +
				"FROM " + TSQLSaida + "AND (di.dfe01_modelo = '99') GROUP BY di.dfe01_id,di.dfe01_modelo";


			// Both keys come from the decimal id; the sixth field is "04" for model "06" and "13"
			// otherwise, so rows of model '99' get "13".
			return GetDataDapper<dynamic>(TSQLSaida).Select(s => new RegistroSped23Campos<object, object, string, string, string, string, string, string, string, string, string, string, string, string, string, string, string, string, string, string, bool, string, string>(Get_Pk(s.id.ToString(), s.id.ToString()),
				Get_Fk(s.id.ToString()),
				propRegistro,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				s.modelo == "06" ? "04" : "13",
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				GetCodigoCta(enum_TipoContas.saida),
				string.Empty,
				false,
				"",
				""
				));
		}

	}
}

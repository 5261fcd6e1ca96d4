using System.Data;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository.Base;

namespace Evnobex.FuelMonitor.Repository {
    public class AbastecimentosIgnoradosRepository : RepositoryBase<AbastecimentoIgnorado> {
        #region Public

        /// <summary>
        /// Ignored dispensings are identified only by their raw monitor string.
        /// </summary>
        public IEnumerable<string> GetStrings() {
            return Query<string>("SELECT fmr11_strfull FROM fmr.fmr11_abastecimentosignorados WITH(NOLOCK)");
        }

        /// <summary>
        /// Every row with this string is deleted. A null strfull is compared with =, so it deletes
        /// nothing.
        /// </summary>
        public void DeleteByStr(string? strfull) {
            ExecuteSqlCommand("DELETE FROM fmr.fmr11_abastecimentosignorados WHERE fmr11_strfull = @strfull", CommandType.Text, new { strfull });
        }

        #endregion
    }
}

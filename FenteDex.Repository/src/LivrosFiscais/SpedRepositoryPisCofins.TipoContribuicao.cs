/*
 * Declares, inside the partial PIS/COFINS SPED repository, an internal enum of the two
 * contribution kinds.
 */
using Dapper;
using System.Data.SqlClient;
using System.ComponentModel;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        internal enum enum_Fn_Tipo
        {
            /// <summary>
            /// Each member's Description attribute carries its upper-case text label.
            /// </summary>
            [Description("PIS")] Pis,
            [Description("COFINS")] Cofins
        }
    }
}

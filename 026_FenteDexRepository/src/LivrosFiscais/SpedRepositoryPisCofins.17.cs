using Dapper;
using FenteDex.EntityFramework.Contexts;
using System.Data.SqlClient;
using FenteDex.DataMigration.LibraryClient.LivrosFiscais;
using Evnobex.DB.LibraryClient.SPComponents;
using System.ComponentModel;
using FenteDex.EntityModels.DTos.LivrosFiscais;
using FenteDex.EntityModels.Models.ProdutosServicos;
using FenteDex.EntityModels.Models.ProcessosInternos;
using Evnobex.Logging;
using FenteDex.EntityFramework.DB;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        /// <summary>
        /// Selects which of the two contributions a routine handles; the Description attribute
        /// carries the label text used wherever the kind is shown.
        /// </summary>
        internal enum enum_Fn_Tipo
        {
            /// <summary>
            /// Member order fixes the underlying values, Pis 0 and Cofins 1.
            /// </summary>
            [Description("PIS")] Pis,
            [Description("COFINS")] Cofins
        }
    }
}

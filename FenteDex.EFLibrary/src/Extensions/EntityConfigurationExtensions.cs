#if NETFRAMEWORK
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace FenteDex.EFLibrary.Extensions
{
    public static class EntityConfigurationExtensions
    {
        public static System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration HasMaxScale(this System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration value)
        {
            // 28 digits with 15 after the point leaves 13 before it, e.g. at most
            // 9999999999999.999999999999999.
            return value.HasPrecision(28, 15);
        }

        public static System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration HasPercentualPrecision(this System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration value)
        {
            // Four decimals, e.g. 12.3456 percent.
            return value.HasPrecision(18, 4);
        }

        public static System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration HasQuantityPrecision(this System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration value)
        {
            // Six decimals leave 12 integer digits for quantities.
            return value.HasPrecision(18, 6);
        }

        /// <summary>
        /// Scale defaults to 2, e.g. 1234.56; raising it lowers the integer digits, since precision
        /// stays 18.
        /// </summary>
        public static System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration HasTotalPrecision(this System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration value, byte scale = 2)
        {
            return value.HasPrecision(18, scale);
        }

        public static System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration HasUnitPrecision(this System.Data.Entity.ModelConfiguration.Configuration.DecimalPropertyConfiguration value)
        {
            // Nine decimals leave 9 integer digits, so unit prices above 999999999 do not fit.
            return value.HasPrecision(18, 9);
        }

        /// <summary>
        ///  <para><c>Config model definitions</c></para>
        ///  Removes PluralizingTable and ManyToManyCascadeDeleteConvention. change defaults types to varchar, datatime2 and time
        /// </summary>
        public static DbModelBuilder OnModelCreatingBasicStandard(this DbModelBuilder value)
        {
            value.Conventions.Remove<PluralizingTableNameConvention>();
            // Every string column becomes varchar unless a property overrides it, so non-ASCII
            // text depends on the database collation.
            value.Properties<string>().Configure(c => c.HasColumnType("varchar"));
            // DateTime2 covers dates before 1753, which the older datetime type rejects.
            value.Properties<System.DateTime>().Configure(c => c.HasColumnType("DateTime2"));
            value.Properties<System.TimeSpan>().Configure(c => c.HasColumnType("Time"));
            // Without this convention, many-to-many join tables get no cascade delete, so linked
            // rows must be removed first.
            value.Conventions.Remove<ManyToManyCascadeDeleteConvention>();
            return value;
        }
    }
}
#endif

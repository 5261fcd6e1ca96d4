// Stand-in for the Z.ExtensionMethods package (not served), not the real thing:
// only the ExecuteNonQuery(connection, sql) its callers use, which they reach without a using.
using System.Data;

public static class IDbConnectionExtensions
{
    public static int ExecuteNonQuery(this IDbConnection @this, string cmdText)
    {
        using (IDbCommand command = @this.CreateCommand())
        {
            command.CommandText = cmdText;
            return command.ExecuteNonQuery();
        }
    }
}

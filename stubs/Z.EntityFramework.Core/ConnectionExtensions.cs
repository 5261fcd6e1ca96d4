// Stand-in for Z.ExtensionMethods' ExecuteNonQuery on a connection, not the real thing: runs the text
// as one command on the open connection.
using System.Data.Common;

public static class ConnectionExtensions
{
    public static int ExecuteNonQuery(this DbConnection connection, string commandtext)
    {
        using (var command = connection.CreateCommand())
        {
            command.CommandText = commandtext;
            return command.ExecuteNonQuery();
        }
    }
}

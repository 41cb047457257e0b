// Stand-in for Mono.Data.Sqlite: a connection taking Mono's "URI=file:PATH" connection string that
// hands all work to Microsoft.Data.Sqlite, for running the game's scripts outside the engine.
namespace Mono.Data.Sqlite
{
    /// <summary>A Microsoft.Data.Sqlite connection opened from a "URI=file:PATH" connection string.</summary>
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        private const string UriPrefix = "URI=file:";

        public SqliteConnection(string connectionString)
            : base(Translate(connectionString))
        {
        }

        private static string Translate(string connectionString)
        {
            string path = connectionString.StartsWith(UriPrefix, System.StringComparison.OrdinalIgnoreCase)
                ? connectionString.Substring(UriPrefix.Length)
                : connectionString;
            return new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = path }.ToString();
        }
    }
}

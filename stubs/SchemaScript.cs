// Part of the SQL Server stand-in: creates the SQLite database file from schema.sql when it is missing.
using System.Data.SQLite;
using System.IO;

namespace Stubs.SqlServer
{
    public static class SchemaScript
    {
        public static string Text
        {
            get
            {
                using (var stream = typeof(SchemaScript).Assembly.GetManifestResourceStream("Stubs.schema.sql"))
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Creates the file and runs the script in it when the file does not exist yet.
        /// </summary>
        public static void EnsureDatabase(string path)
        {
            if (File.Exists(path)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                using (var command = new SQLiteCommand(Text, connection))
                    command.ExecuteNonQuery();
            }
        }
    }
}

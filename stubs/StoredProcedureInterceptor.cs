// Stand-in for SQL Server's stored procedures: SQLite has none, so "EXEC <name>" is run as a query of
// the view of the same name that schema.sql defines.
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Text.RegularExpressions;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Registered in the configuration's entityFramework/interceptors section.
    /// </summary>
    public class StoredProcedureInterceptor : DbCommandInterceptor
    {
        private static readonly Regex Exec = new Regex(@"^\s*EXEC(UTE)?\s+(dbo\.)?(\w+)\s*;?\s*$", RegexOptions.IgnoreCase);

        public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            var match = Exec.Match(command.CommandText);
            if (match.Success)
                command.CommandText = "SELECT * FROM \"" + match.Groups[3].Value + "\"";
        }
    }
}

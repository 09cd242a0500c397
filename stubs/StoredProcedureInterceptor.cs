// Part of the SQL Server stand-in. SQLite has no stored procedures, so "EXEC <name>" is run as a query
// of the view of the same name that schema.sql defines. SQLite's EF provider also drops the casts to
// text that SQL Server runs (ToString() in a query), so a number is handed out as text when EF reads a
// string.
using System;
using System.Collections;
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

        public override void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            if (interceptionContext.Result != null && !(interceptionContext.Result is TextReadingReader))
                interceptionContext.Result = new TextReadingReader(interceptionContext.Result);
        }
    }

    /// <summary>
    /// Passes every call to the reader it wraps, but answers GetString with the value as text.
    /// </summary>
    internal sealed class TextReadingReader : DbDataReader
    {
        private readonly DbDataReader _inner;

        public TextReadingReader(DbDataReader inner) { _inner = inner; }

        public override string GetString(int ordinal) => _inner.GetValue(ordinal) is string text ? text : Convert.ToString(_inner.GetValue(ordinal));
        public override object this[int ordinal] => _inner[ordinal];
        public override object this[string name] => _inner[name];
        public override int Depth => _inner.Depth;
        public override int FieldCount => _inner.FieldCount;
        public override bool HasRows => _inner.HasRows;
        public override bool IsClosed => _inner.IsClosed;
        public override int RecordsAffected => _inner.RecordsAffected;
        public override bool GetBoolean(int ordinal) => _inner.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _inner.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _inner.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => _inner.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => _inner.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _inner.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _inner.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => ((IEnumerable)_inner).GetEnumerator();
        public override Type GetFieldType(int ordinal) => _inner.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => _inner.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _inner.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _inner.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _inner.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _inner.GetInt64(ordinal);
        public override string GetName(int ordinal) => _inner.GetName(ordinal);
        public override int GetOrdinal(string name) => _inner.GetOrdinal(name);
        public override object GetValue(int ordinal) => _inner.GetValue(ordinal);
        public override int GetValues(object[] values) => _inner.GetValues(values);
        public override bool IsDBNull(int ordinal) => _inner.IsDBNull(ordinal);
        public override bool NextResult() => _inner.NextResult();
        public override bool Read() => _inner.Read();
        public override void Close() => _inner.Close();
        protected override void Dispose(bool disposing) { if (disposing) _inner.Dispose(); base.Dispose(disposing); }
    }
}

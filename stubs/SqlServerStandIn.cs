// Stand-in for SQL Server under Entity Framework 6: SQLite's EF6 provider services, wrapped so that
// the model's "DateTime2" column type (a SQL Server type) is accepted and stored as SQLite's datetime,
// and SQL Server's date truncation (DbFunctions.TruncateTime) and string search (CHARINDEX as EF uses
// it) are given to SQLite as functions.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Provider services registered for the invariant names System.Data.SQLite and System.Data.SQLite.EF6.
    /// </summary>
    public sealed class SqliteDateTime2ProviderServices : DbProviderServices
    {
        public static readonly SqliteDateTime2ProviderServices Instance = new SqliteDateTime2ProviderServices();

        internal static readonly DbProviderServices Inner =
            (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        static SqliteDateTime2ProviderServices()
        {
            SQLiteFunction.RegisterFunction(typeof(TruncateTimeFunction));
            SQLiteFunction.RegisterFunction(typeof(CharIndexFunction));
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var manifest = providerManifest as DateTime2Manifest;
            return Inner.CreateCommandDefinition(manifest != null ? manifest.InnerManifest : providerManifest, commandTree);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return Inner.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new DateTime2Manifest(Inner.GetProviderManifest(manifestToken));
        }

        public override DbCommandDefinition CreateCommandDefinition(DbCommand prototype)
        {
            return Inner.CreateCommandDefinition(prototype);
        }
    }

    /// <summary>
    /// DbFunctions.TruncateTime, which SQLite's EF provider writes as a call of this name: the date
    /// at midnight, in the text form that SQLite keeps dates in.
    /// </summary>
    [SQLiteFunction(Name = "TruncateTime", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class TruncateTimeFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is DBNull) return null;
            var value = args[0] is DateTime date ? date : DateTime.Parse(Convert.ToString(args[0]), System.Globalization.CultureInfo.InvariantCulture);
            return value.Date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// SQLite's EF provider writes string.Contains, StartsWith and IndexOf as CHARINDEX(text, value);
    /// on SQL Server they are LIKE patterns, so an empty text is found at position 1 here, as it
    /// matches every value there. Otherwise the 1-based position of text in value, or 0, found
    /// without regard to case as under SQL Server's usual collation.
    /// </summary>
    [SQLiteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class CharIndexFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is DBNull || args[1] == null || args[1] is DBNull) return null;
            return Convert.ToString(args[1]).IndexOf(Convert.ToString(args[0]), StringComparison.OrdinalIgnoreCase) + 1;
        }
    }

    /// <summary>
    /// SQLite's own manifest plus a store type "datetime2", a copy of "datetime".
    /// </summary>
    internal sealed class DateTime2Manifest : DbXmlEnabledProviderManifest
    {
        public DbProviderManifest InnerManifest { get; }

        public DateTime2Manifest(DbProviderManifest inner) : base(ManifestXml())
        {
            InnerManifest = inner;
        }

        private static XmlReader ManifestXml()
        {
            using (var stream = typeof(SQLiteProviderFactory).Assembly
                .GetManifestResourceStream("System.Data.SQLite.SQLiteProviderServices.ProviderManifest.xml"))
            {
                var document = XDocument.Load(stream);
                var ns = document.Root.Name.Namespace;
                var datetime = document.Root.Element(ns + "Types").Elements(ns + "Type")
                    .First(t => (string)t.Attribute("Name") == "datetime");
                var copy = new XElement(datetime);
                copy.SetAttributeValue("Name", "datetime2");
                datetime.AddAfterSelf(copy);
                return XmlReader.Create(new StringReader(document.ToString()));
            }
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            if (storeType.EdmType.Name == "datetime2")
            {
                var datetime = InnerManifest.GetStoreTypes().First(t => t.Name == "datetime");
                return InnerManifest.GetEdmType(TypeUsage.CreateDefaultTypeUsage(datetime));
            }
            return InnerManifest.GetEdmType(storeType);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var answer = InnerManifest.GetStoreType(edmType);
            var mine = GetStoreTypes().FirstOrDefault(t => t.Name == answer.EdmType.Name);
            if (mine == null) return answer;
            return TypeUsage.Create(mine, answer.Facets);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            return InnerManifest.GetInformation(informationType);
        }
    }
}

using System;
using System.Data;
using System.IO;
using System.Web;
using ExcelDataReader;

namespace lorvaVex.Facade.UI.Web.SS.Framework.Excel
{
    /// <summary>
    /// Reads the sheets of an uploaded Excel (.xls, .xlsx) or .csv file as rows named by the sheet's
    /// first row; an empty cell reads as DBNull.
    /// </summary>
    public class GenericExcelDataReader
    {
        /// <summary>
        /// Saves the upload to a temporary file and answers its full path.
        /// </summary>
        public string SaveFile(HttpPostedFileBase file)
        {
            var fullPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName));
            file.SaveAs(fullPath);
            return fullPath;
        }

        /// <summary>
        /// The first sheet.
        /// </summary>
        public EnumerableRowCollection<DataRow> ExcelToDataTable(string fullPath)
        {
            return ReadSheet(fullPath, 0).AsEnumerable();
        }

        /// <summary>
        /// The order headers: the first sheet of an entry-order workbook.
        /// </summary>
        public EnumerableRowCollection<DataRow> ExcelToDataTableOrder(string fullPath)
        {
            return ReadSheet(fullPath, 0).AsEnumerable();
        }

        /// <summary>
        /// The order lines: the second sheet of an entry-order workbook.
        /// </summary>
        public EnumerableRowCollection<DataRow> ExcelToDataTableOrderDetails(string fullPath)
        {
            return ReadSheet(fullPath, 1).AsEnumerable();
        }

        /// <summary>
        /// Never throws: it is called on every exit path, also when no file was saved.
        /// </summary>
        public void DeleteFile(string fullPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath)) File.Delete(fullPath);
            }
            catch (Exception)
            {
            }
        }

        private static DataTable ReadSheet(string fullPath, int sheet)
        {
            var table = new DataTable();
            using (var stream = File.OpenRead(fullPath))
            using (var reader = string.Equals(Path.GetExtension(fullPath), ".csv", StringComparison.OrdinalIgnoreCase)
                ? ExcelReaderFactory.CreateCsvReader(stream)
                : ExcelReaderFactory.CreateReader(stream))
            {
                for (var i = 0; i < sheet; i++)
                    if (!reader.NextResult()) return table;
                if (!reader.Read()) return table;
                for (var column = 0; column < reader.FieldCount; column++)
                    table.Columns.Add(Convert.ToString(reader.GetValue(column))?.Trim() is string name && name.Length > 0 ? name : "Column" + column);
                while (reader.Read())
                {
                    var row = table.NewRow();
                    var empty = true;
                    for (var column = 0; column < table.Columns.Count; column++)
                    {
                        var value = column < reader.FieldCount ? reader.GetValue(column) : null;
                        if (value is string text && text.Length == 0) value = null;
                        row[column] = value ?? DBNull.Value;
                        empty &= value == null;
                    }
                    if (!empty) table.Rows.Add(row);
                }
            }
            return table;
        }
    }
}

/*
 * Builds in-memory uploads for tests, so import code can be fed spreadsheets without files on
 * disk. PostedFile plays the part of HttpPostedFileBase over a fixed byte array. Workbook turns
 * plain string tables into a minimal .xlsx package. For each table it writes the worksheet XML
 * plus a matching content-type override, workbook sheet entry and relationship. It then adds the
 * package-level parts and zips everything into the bytes the PostedFile serves.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// An uploaded file, as MVC hands it to an action.
    /// </summary>
    public class PostedFile : HttpPostedFileBase
    {
        private readonly byte[] _content;
        private readonly string _fileName;
        private readonly string _contentType;

        public PostedFile(string fileName, string contentType, byte[] content)
        {
            _fileName = fileName;
            _contentType = contentType;
            _content = content;
        }

        public override string FileName => _fileName;
        public override string ContentType => _contentType;
        public override int ContentLength => _content.Length;
        /// <summary>
        /// Each read gets a new stream positioned at the start, so reading the upload twice sees
        /// the whole content both times.
        /// </summary>
        public override Stream InputStream => new MemoryStream(_content);
        public override void SaveAs(string filename) => File.WriteAllBytes(filename, _content);

        /// <summary>
        /// A one-sheet .xlsx workbook whose cells are inline strings.
        /// </summary>
        public static PostedFile Xlsx(params string[][] rows) => Workbook(rows);

        /// <summary>
        /// An .xlsx workbook with one sheet per table of rows; cells are inline strings, null leaves a
        /// cell empty.
        /// </summary>
        public static PostedFile Workbook(params string[][][] sheets)
        {
            var parts = new Dictionary<string, string>();
            string overrides = "", entries = "", relations = "";
            // Sheets are numbered from 1, and n ties together the part name sheet{n}.xml, the
            // sheet name Hoja{n} and the relationship id rId{n}.
            for (var n = 1; n <= sheets.Length; n++)
            {
                var sheet = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
                var rows = sheets[n - 1];
                for (var r = 0; r < rows.Length; r++)
                {
                    sheet.Append($"<row r=\"{r + 1}\">");
                    // Cell references come from table positions, and column index c becomes the
                    // single letter 'A' + c, so a table covers columns A to Z. A null value writes
                    // no cell, and the r attribute keeps later cells in place: {"a", null, "b"} in
                    // row 1 yields A1 and C1. Values pass through SecurityElement.Escape, so &, <
                    // and > become XML entities.
                    for (var c = 0; c < rows[r].Length; c++)
                        if (rows[r][c] != null)
                            sheet.Append($"<c r=\"{(char)('A' + c)}{r + 1}\" t=\"inlineStr\"><is><t>{SecurityElement.Escape(rows[r][c])}</t></is></c>");
                    sheet.Append("</row>");
                }
                parts[$"xl/worksheets/sheet{n}.xml"] = sheet.Append("</sheetData></worksheet>").ToString();
                overrides += $"<Override PartName=\"/xl/worksheets/sheet{n}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>";
                entries += $"<sheet name=\"Hoja{n}\" sheetId=\"{n}\" r:id=\"rId{n}\"/>";
                relations += $"<Relationship Id=\"rId{n}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet{n}.xml\"/>";
            }
            // These are the package-level parts: content types for the workbook and every
            // worksheet, the root relationship to xl/workbook.xml, and the workbook's sheet list
            // and relationships gathered in the loop.
            parts["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" + overrides + "</Types>";
            parts["_rels/.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>";
            parts["xl/workbook.xml"] = "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets>" + entries + "</sheets></workbook>";
            parts["xl/_rels/workbook.xml.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" + relations + "</Relationships>";
            var stream = new MemoryStream();
            // The archive must be disposed before ToArray so its central directory has been
            // written, and leaveOpen keeps the MemoryStream usable for that. StreamWriter writes
            // each part as UTF-8, so accented text such as Teléfono is kept.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                foreach (var part in parts)
                    using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                        writer.Write(part.Value);
            return new PostedFile("load.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", stream.ToArray());
        }
    }
}

/*
 * Drives the data importer on small CSV and Excel files written to a temporary folder.
 * ImportMapViewModel reads a file's header and fills the Mapping's Columns in place.
 * Importer.DoImport then reads each row through those columns. A test therefore reads the header
 * before importing unless it sets Columns itself. WriteWorkbook builds a minimal .xlsx by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using NORBETOR.Mining.Shared.WPF.DataImporter;
using Xunit;

namespace GroundSupportFOS.Tests
{
    public class ImporterTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with its contents.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteCsv(params string[] lines)
        {
            // Every call writes the same data.csv, replacing the last one.
            string path = Path.Combine(_folder, "data.csv");
            File.WriteAllLines(path, lines);
            return path;
        }

        private static ImportMapViewModel ReadHeader(string path, Mapping mapping)
        {
            // Initialize takes the file, and running ReadHeaderCommand reads the header into
            // mapping.Columns; a test runs it again after choosing another sheet.
            var viewModel = new ImportMapViewModel(mapping);
            viewModel.Initialize(path);
            viewModel.ReadHeaderCommand.Execute(null);
            return viewModel;
        }

        private static List<string> Import(string path, Mapping mapping, string field)
        {
            // Rows are indexed by the key mapped to the field, a header name or a column letter.
            return Importer.DoImport(path, mapping, row => row[mapping.Columns[field]].ToString()).ToList();
        }

        [Fact]
        public void CsvWithHeaderIsMatchedByName()
        {
            // The header "depth" maps to the property "Depth" despite case, "Note" stays unmapped,
            // and RowCount counts the three data rows, not the header.
            string path = WriteCsv("Name,depth,Note", "a,1,x", "b,2,y", "c,3,z");
            var mapping = new Mapping(new[] { "Name", "Depth" }) { HasHeader = true };

            var viewModel = ReadHeader(path, mapping);

            Assert.False(viewModel.ShowStep1);
            Assert.Equal(3, viewModel.RowCount);
            Assert.Equal("Name", mapping.Columns["Name"]);
            Assert.Equal("depth", mapping.Columns["Depth"]);
            Assert.Equal(new[] { "1", "2", "3" }, Import(path, mapping, "Depth"));
        }

        [Fact]
        public void StartRowSkipsTheRowsAboveTheHeaderOrData()
        {
            // StartRow counts from 1: with a header, row 3 is the header line and the three rows
            // under it are data.
            string path = WriteCsv("Survey,,", ",,", "Name,Depth,Note", "a,1,x", "b,2,y", "c,3,z");
            var mapping = new Mapping(new[] { "Depth" }) { HasHeader = true, StartRow = 3 };

            var viewModel = ReadHeader(path, mapping);

            Assert.Equal(3, viewModel.RowCount);
            Assert.Equal(new[] { "1", "2", "3" }, Import(path, mapping, "Depth"));

            // Without a header, StartRow 4 is the first data row, and the column is given by
            // letter B.
            mapping = new Mapping(new[] { "Depth" }) { StartRow = 4, Columns = new Dictionary<string, string> { { "Depth", "B" } } };
            Assert.Equal(new[] { "1", "2", "3" }, Import(path, mapping, "Depth"));
        }

        [Fact]
        public void ColumnsWithoutHeaderAreLetteredAndASavedMappingWins()
        {
            // Without a header the columns are lettered A, B, C; the property "A" is not mapped to
            // column A by name, because the saved Columns entry is kept and the mapping comes back
            // unchanged.
            string path = WriteCsv("a,1,x", "b,2,y");
            var mapping = new Mapping(new[] { "A", "Depth" }) { Columns = new Dictionary<string, string> { { "Depth", "B" } } };

            var viewModel = ReadHeader(path, mapping);

            Assert.Equal(new[] { "A", "B", "C" }, viewModel.ColumnMapping.Select(q => q.Column));
            Assert.Equal(new[] { "<Not mapped>", "Depth", "<Not mapped>" }, viewModel.ColumnMapping.Select(q => q.SelectedProperty));
            Assert.Equal(new Dictionary<string, string> { { "Depth", "B" } }, mapping.Columns);
            Assert.Equal(new[] { "1", "2" }, Import(path, mapping, "Depth"));
        }

        [Fact]
        public void ExcelSheetsAreListedAndTheChosenOneRead()
        {
            string path = Path.Combine(_folder, "data.xlsx");
            // The first sheet holds one stray cell and the second the data; both names are listed,
            // and reading the header again after choosing "Bolts" maps Depth on that sheet.
            WriteWorkbook(path, ("Notes", new[] { new[] { "x" } }), ("Bolts", new[] { new[] { "Name", "Depth" }, new[] { "a", "7" }, new[] { "b", "9" } }));
            var mapping = new Mapping(new[] { "Depth" }) { HasHeader = true };

            var viewModel = ReadHeader(path, mapping);
            Assert.Equal(new[] { "Notes", "Bolts" }, viewModel.Worksheets);

            viewModel.SelectedWorksheet = "Bolts";
            viewModel.ReadHeaderCommand.Execute(null);

            Assert.Equal("Depth", mapping.Columns["Depth"]);
            Assert.Equal(new[] { "7", "9" }, Import(path, mapping, "Depth"));
        }

        /// <summary>
        /// The smallest workbook a reader takes: its parts as XML in a zip, with inline strings.
        /// </summary>
        private static void WriteWorkbook(string path, params (string Name, string[][] Rows)[] sheets)
        {
            // Sheet i becomes part sheet{i+1}.xml with relationship rId{i+1}; the content types,
            // workbook list and workbook relationships must all agree on these names for a reader
            // to find the sheets.
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            void Part(string name, string xml)
            {
                // Each writer is disposed before the next CreateEntry, since a zip in Create mode
                // allows only one open entry at a time.
                using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                writer.Write(xml);
            }
            Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                + string.Concat(sheets.Select((s, i) => $"<Override PartName=\"/xl/worksheets/sheet{i + 1}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>"))
                + "</Types>");
            Part("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + $"<Relationship Id=\"rId1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            Part("xl/workbook.xml", $"<workbook xmlns=\"{main}\" xmlns:r=\"{rel}\"><sheets>"
                + string.Concat(sheets.Select((s, i) => $"<sheet name=\"{s.Name}\" sheetId=\"{i + 1}\" r:id=\"rId{i + 1}\"/>"))
                + "</sheets></workbook>");
            Part("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + string.Concat(sheets.Select((s, i) => $"<Relationship Id=\"rId{i + 1}\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet{i + 1}.xml\"/>"))
                + "</Relationships>");
            for (int i = 0; i < sheets.Length; i++)
            {
                // Cells use inline strings, so no shared-strings part is needed; the reference is
                // one letter from 'A' plus the row from 1, which holds for up to 26 columns.
                Part($"xl/worksheets/sheet{i + 1}.xml", $"<worksheet xmlns=\"{main}\"><sheetData>"
                    + string.Concat(sheets[i].Rows.Select((cells, r) => $"<row r=\"{r + 1}\">"
                        + string.Concat(cells.Select((c, col) => $"<c r=\"{(char)('A' + col)}{r + 1}\" t=\"inlineStr\"><is><t>{c}</t></is></c>"))
                        + "</row>"))
                    + "</sheetData></worksheet>");
            }
        }
    }
}

// Stand-in for the ExcelDataReader.DataSet package (not served here), written from the calls of
// NORBETOR.Mining.Shared.WPF's Importer: reads each kept sheet of a reader into a DataTable.
using System;
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// One DataTable for each sheet that FilterSheet keeps, named as the sheet.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            configuration = configuration ?? new ExcelDataSetConfiguration();
            self.Reset();
            var result = new DataSet();
            int sheetIndex = 0;
            do
            {
                if (configuration.FilterSheet == null || configuration.FilterSheet(self, sheetIndex))
                {
                    var tableConfiguration = configuration.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                    result.Tables.Add(AsDataTable(self, tableConfiguration));
                }
                sheetIndex++;
            }
            while (self.NextResult());
            return result;
        }

        private static DataTable AsDataTable(IExcelDataReader self, ExcelDataTableConfiguration configuration)
        {
            var table = new DataTable(self.Name);
            if (configuration.UseHeaderRow)
            {
                configuration.ReadHeaderRow?.Invoke(self);
                if (self.Read())
                {
                    for (int i = 0; i < self.FieldCount; i++)
                    {
                        string name = Convert.ToString(self.GetValue(i));
                        // A header name that repeats makes Add throw DuplicateNameException in
                        // this stub, whereas ExcelDataReader makes the name unique with a numbered
                        // suffix.
                        table.Columns.Add(string.IsNullOrEmpty(name) ? configuration.EmptyColumnNamePrefix + i : name, typeof(object));
                    }
                }
            }
            while (self.Read())
            {
                if (configuration.FilterRow != null && !configuration.FilterRow(self))
                {
                    continue;
                }
                for (int i = table.Columns.Count; i < self.FieldCount; i++)
                {
                    table.Columns.Add(configuration.EmptyColumnNamePrefix + i, typeof(object));
                }
                var row = table.NewRow();
                for (int i = 0; i < self.FieldCount; i++)
                {
                    row[i] = self.GetValue(i) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}

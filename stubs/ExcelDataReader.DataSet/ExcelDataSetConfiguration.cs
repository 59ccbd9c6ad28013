// Stand-in for the ExcelDataReader.DataSet package (not served here), written from the calls of
// NORBETOR.Mining.Shared.WPF's Importer: only the settings it uses.
using System;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        /// <summary>
        /// Kept for the callers that set it; cells are always kept as objects.
        /// </summary>
        public bool UseColumnDataType { get; set; } = true;

        /// <summary>
        /// Given the reader on a sheet and the sheet's index, says whether the sheet is read.
        /// </summary>
        public Func<IExcelDataReader, int, bool> FilterSheet { get; set; }

        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public class ExcelDataTableConfiguration
    {
        /// <summary>
        /// Name of a column without a header, followed by the column's index from 0.
        /// </summary>
        public string EmptyColumnNamePrefix { get; set; } = "Column";

        public bool UseHeaderRow { get; set; }

        /// <summary>
        /// Called before the header row is read, so that it can move the reader past rows above it.
        /// </summary>
        public Action<IExcelDataReader> ReadHeaderRow { get; set; }

        /// <summary>
        /// Given the reader on a row, says whether the row is kept.
        /// </summary>
        public Func<IExcelDataReader, bool> FilterRow { get; set; }
    }
}

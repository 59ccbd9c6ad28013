/*
 * Reads one worksheet of a CSV or Excel file into a DataTable through ExcelDataReader, shaped by a
 * Mapping: its Worksheet picks the sheet, StartRow skips leading rows and HasHeader decides
 * whether the first kept row names the columns. GetWorksheets lists sheet names for the picker,
 * GetColumnNames gives the columns and row count for mapping, and DoImport turns each row into a
 * caller type. Each call opens the file again, and columns left unnamed get letter names such as
 * "C".
 */
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace NORBETOR.Mining.Shared.WPF.DataImporter
{
    public static class Importer
    {
        /// <summary>
        /// Caller-supplied conversion of one read row into a result item.
        /// </summary>
        public delegate T RowMap<T>(DataRow dataRow);

        /// <summary>
        /// Lazy: nothing is read until the result is enumerated, and the whole sheet is loaded into
        /// memory at that point. The reader has already left out the rows before StartRow.
        /// </summary>
        public static IEnumerable<T> DoImport<T>(string fileName,
                                                 Mapping mapping,
                                                 RowMap<T> rowMap)
        {
            DataTable dataTable = Read(fileName, mapping);

            foreach (DataRow row in dataTable.AsEnumerable())
            {
                yield return rowMap(row);
            }
        }

        private static DataTable Read(string fileName,
                                      Mapping mapping)
        {
            string workSheet = mapping.Worksheet;
            // Captured by FilterRow, so it counts rows seen during this one read, starting from 1
            // after the first increment.
            int rowIndex = 0;

            if (IsCSV(fileName))
            {
                // For CSV files, the Worksheet name is an empty string
                workSheet = "";
            }

            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var reader = GetReader(fileName, stream))
                {
                    // UseColumnDataType false leaves columns untyped, and FilterSheet keeps only
                    // the sheet whose name equals workSheet, which is why Tables[0] below is that
                    // sheet.
                    var conf = new ExcelDataSetConfiguration
                    {
                        UseColumnDataType = false,
                        FilterSheet = (tableReader, sheetIndex) => tableReader.Name == workSheet,
                        ConfigureDataTable = _ => new ExcelDataTableConfiguration
                        {
                            EmptyColumnNamePrefix = "UNNAMED_COLUMN_",
                            UseHeaderRow = mapping.HasHeader,
                            ReadHeaderRow = (rowReader) =>
                            {
                                // Called only when a header row is used; it steps past StartRow -
                                // 1 rows so the header comes from row StartRow, e.g. StartRow 3
                                // reads two rows and row 3 names the columns.
                                for (int i = 1; i < mapping.StartRow; i++)
                                {
                                    rowReader.Read();
                                }
                            },
                            FilterRow = (rowReader) =>
                            {
                                // With a header the skipping already happened above, so every
                                // later row is kept. Without one, rows whose count is below
                                // StartRow are dropped: StartRow 3 rejects rows 1 and 2 and keeps
                                // row 3.
                                if (mapping.HasHeader)
                                {
                                    rowIndex++;
                                    return true;
                                }
                                else
                                {
                                    rowIndex++;
                                    if (rowIndex < mapping.StartRow) return false;
                                    return true;
                                }
                            }
                        }
                    };

                    var dataSet = reader.AsDataSet(conf);

                    RenameColumns(dataSet.Tables[0]);

                    return dataSet.Tables[0];
                }
            }
        }

        static char[] chars = {
            'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K',
            'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V',
            'W', 'X', 'Y', 'Z'
        };

        /// <summary>
        /// Columns the reader named with the prefix, either with no header or under a blank header
        /// cell, are renamed by position, so the third column becomes "C".
        /// </summary>
        private static void RenameColumns(DataTable dataTable)
        {
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                if (dataTable.Columns[i].ColumnName.StartsWith("UNNAMED_COLUMN_"))
                {
                    dataTable.Columns[i].ColumnName = ColumnNameForIndex(i + 1);
                }
            }
        }

        /// <summary>
        /// Maps 1-based positions to letters with no zero digit: 28 becomes 27, firstPlace 1 gives
        /// "A", and 27 % 26 = 1 gives 'B', so "AB". 26 gives "Z" and 53 gives "BA".
        /// </summary>
        private static string ColumnNameForIndex(int index)
        {
            // base conversion algorithm from 1...N to A..Z
            index--;
            int firstPlace = index / 26;
            if (firstPlace > 0)
            {
                return ColumnNameForIndex(firstPlace) + chars[index % 26];
            }
            else
            {
                return chars[index % 26].ToString();
            }
        }

        public static (IEnumerable<string> columnNames, int rowCount) GetColumnNames(string fileName,
                                                                                     Mapping mapping)
        {
            // Loads every row just to count them; the count leaves out the header and any rows
            // before StartRow.
            var dataTable = Read(fileName, mapping);
            var columnNames = new List<string>();
            foreach (DataColumn col in dataTable.Columns)
            {
                columnNames.Add(col.ColumnName);
            }
            return (columnNames, dataTable.Rows.Count);
        }

        public static IEnumerable<string> GetWorksheets(string fileName)
        {
            var worksheets = new List<string>();

            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var reader = GetReader(fileName, stream))
                {
                    // Every row is filtered out, so only the sheet names are gathered.
                    var conf = new ExcelDataSetConfiguration
                    {
                        ConfigureDataTable = _ => new ExcelDataTableConfiguration
                        {
                            FilterRow = (rowReader) =>
                            {
                                // Skip all rows
                                return false;
                            }
                        }
                    };

                    using (var dataSet = reader.AsDataSet(conf))
                    {
                        if (dataSet == null)
                        {
                            return worksheets;
                        }

                        foreach (DataTable table in dataSet.Tables)
                        {
                            worksheets.Add(table.TableName);
                        }
                    }
                }
            }

            return worksheets;
        }

        private static IExcelDataReader GetReader(string fileName, 
                                                  FileStream stream)
        {
            // Lets the readers decode files stored in legacy code-page encodings; it runs on every
            // reader creation.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            if (IsCSV(fileName))
            {
                return ExcelReaderFactory.CreateCsvReader(stream, null);
            }
            else
            {
                return ExcelReaderFactory.CreateReader(stream, null);
            }
        }

        /// <summary>
        /// Case-insensitive extension check; a null or empty name counts as not CSV.
        /// </summary>
        public static bool IsCSV(string fileName)
        {
            if (String.IsNullOrEmpty(fileName)) return false;
            return Path.GetExtension(fileName).ToLower() == ".csv";
        }
    }
}

/*
 * Drives a two-step import wizard over a shared Mapping object, which it edits in place.
 * Initialize takes the file name and shows step 1, where the worksheet list comes from Importer
 * and picking a worksheet writes straight into Mapping.Worksheet. ReadHeaderCommand reads the
 * sheet's columns with the current Mapping, builds one row per column with a guessed property, and
 * switches to step 2. Every later property change on a row rebuilds Mapping.Columns from all rows.
 * GoBackCommand returns to step 1 without clearing anything.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace NORBETOR.Mining.Shared.WPF.DataImporter
{
    public class ImportMapViewModel : ViewModelBase
    {
        private string _fileName;
        private int _rowCount;

        public ObservableCollection<string> ColumnsToMap { get; set; }

        public ObservableCollection<string> Worksheets { get; set; }
        public ObservableCollection<ImportColumnMappingRow> ColumnMapping { get; set; }

        public Mapping Mapping { get; set; }

        /// <summary>
        /// Sentinel choice listed first in ColumnsToMap; rows holding it are left out of
        /// Mapping.Columns.
        /// </summary>
        private const string NOT_MAPPED_TEXT = "<Not mapped>";

        public RelayCommand ReadHeaderCommand { get; set; }
        public RelayCommand GoBackCommand { get; set; }

        private bool _showStep1;
        /// <summary>
        /// ShowStep2 is just the negation of this flag, so the setter raises change notices for
        /// both.
        /// </summary>
        public bool ShowStep1
        {
            get => _showStep1;
            set
            {
                _showStep1 = value;
                RaisePropertyChanged("ShowStep1");
                RaisePropertyChanged("ShowStep2");
            }
        }

        public bool ShowStep2
        {
            get => !_showStep1;
        }

        public ImportMapViewModel(Mapping m)
        {
            Mapping = m;
            ColumnsToMap = new ObservableCollection<string>();
            ColumnsToMap.Add(NOT_MAPPED_TEXT);
            foreach (var property in m.PropertiesToMap)
            {
                ColumnsToMap.Add(property);
            }

            ReadHeaderCommand = new RelayCommand(ReadHeader);
            GoBackCommand = new RelayCommand(() => ShowStep1 = true);
        }

        public int RowCount
        {
            get => _rowCount;
            set
            {
                _rowCount = value;
                RaisePropertyChanged("RowCount");
            }
        }

        public bool ShowWorksheets
        {
            // A null or empty file name is not CSV, so the worksheet picker shows until a CSV file
            // is given.
            get => !Importer.IsCSV(_fileName);
        }

        public string SelectedWorksheet
        {
            get => Mapping.Worksheet;
            set
            {
                Mapping.Worksheet = value;
                RaisePropertyChanged("SelectedWorksheet");
            }
        }

        /// <summary>
        /// Must run before ReadHeaderCommand, which reads from the file name stored here.
        /// </summary>
        public void Initialize(string fileName)
        {
            ShowStep1 = true;

            _fileName = fileName;
            RaisePropertyChanged("ShowWorksheets");

            if (!String.IsNullOrEmpty(_fileName))
            {
                LoadWorksheets();
            }
        }

        private void LoadWorksheets()
        {
            Worksheets = new ObservableCollection<string>(Importer.GetWorksheets(_fileName));
            // Writes through to Mapping.Worksheet, which Importer uses to pick the sheet; First
            // throws when the file yields no worksheets.
            SelectedWorksheet = Worksheets.First();
            RaisePropertyChanged("Worksheets");
        }

        private void ReadHeader()
        {
            // Reads the whole sheet using the current Worksheet, StartRow and HasHeader, so
            // changing those and reading again gives new columns.
            var (columns, rowCount) = Importer.GetColumnNames(_fileName, Mapping);
            RowCount = rowCount;

            ColumnMapping = new ObservableCollection<ImportColumnMappingRow>();

            foreach (var col in columns)
            {
                var row = new ImportColumnMappingRow
                {
                    Column = col
                };

                // An existing mapping takes precedence: columns it names get their property back
                // and all others become unmapped, with no name matching. Without one, a column
                // matches a property ignoring case and outer spaces, so " depth " picks "Depth".
                if (Mapping.Columns != null && Mapping.Columns.Any())
                {
                    if (Mapping.Columns.Any(q => q.Value == col))
                    {
                        row.SelectedProperty = Mapping.Columns.First(q => q.Value == col).Key;
                    }
                    else
                    {
                        row.SelectedProperty = NOT_MAPPED_TEXT;
                    }
                }
                else if (ColumnsToMap.Select(s => s.ToUpper().Trim()).Contains(col.ToUpper().Trim()))
                {
                    row.SelectedProperty = ColumnsToMap.First(q => q.ToUpper().Trim() == col.ToUpper().Trim());
                }
                else
                {
                    row.SelectedProperty = NOT_MAPPED_TEXT;
                }

                // Attached after the first SelectedProperty assignment, so building the rows
                // triggers no rebuilds; the single rebuild happens after the loop.
                row.PropertyChanged += (object sender,
                                        PropertyChangedEventArgs args) =>
                {
                    if (args.PropertyName == "SelectedProperty")
                    {
                        UpdateColumnMapping();
                    }
                };

                ColumnMapping.Add(row);
            }

            RaisePropertyChanged("ColumnMapping");
            
            UpdateColumnMapping();
            ShowStep1 = false;
        }

        private void UpdateColumnMapping()
        {
            // Rebuilt from scratch as property name to column name; if two rows pick the same
            // property, the later row wins, so A→Depth and C→Depth give {Depth: C}.
            Mapping.Columns = new Dictionary<string, string>();

            foreach (var item in ColumnMapping.Where(q => !String.IsNullOrEmpty(q.SelectedProperty) && q.SelectedProperty != NOT_MAPPED_TEXT))
            {
                Mapping.Columns[item.SelectedProperty] = item.Column;
            }
        }
    }

    public class ImportColumnMappingRow : ViewModelBase
    {
        public string Column { get; set; }

        private string _selectedProperty;
        public string SelectedProperty
        {
            get => _selectedProperty;
            set
            {
                _selectedProperty = value;
                RaisePropertyChanged("SelectedProperty");
            }
        }
    }

    public class Mapping
    {
        public Dictionary<string, string> Columns { get; set; }

        public string Worksheet { get; set; }

        public IEnumerable<string> PropertiesToMap { get; private set; }

        /// <summary>
        /// One-based first row to read; the default 1 skips nothing.
        /// </summary>
        public int StartRow { get; set; } = 1;

        public bool HasHeader { get; set; }

        public Mapping(IEnumerable<string> propertiesToMap)
        {
            PropertiesToMap = propertiesToMap;
        }
    }
}

/*
 * Drives the sensitivity analysis view. It offers the sensitivity types that fit the calculation
 * method, the enabled support levels, and a validated minimum, maximum and step range, then turns
 * a finished result into chart points, axis bounds and labels. It holds the shared InputParameters
 * model and writes each selection and range value straight into it, but nothing is listed until
 * LoadChartFromModel supplies that model and loads the option lists. Changing the type or support
 * level resets the range from the model's current values, and the areValuesLoaded flag keeps those
 * resets by code out of the usage metrics.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.WPF.Services;
using System.Dynamic;
using System.CodeDom;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    /// <summary>
    /// One entry in the sensitivity type list: the label shown to the user and the Sensitivity
    /// value it selects.
    /// </summary>
    public class ListBoxItem
    {
        public string Text { get; set; }
        public Sensitivity Sensitivity { get; set; }
    }

    /// <summary>
    /// One entry in the support level list, pairing a display label with a level number from 1 to
    /// 5.
    /// </summary>
    public class SupportLevelItem
    {
        public string Text { get; set; }
        public int SupportLevel { get; set; }
        /// <summary>
        /// Maps levels 1 to 5 onto their ordinal names by index SupportLevel - 1, so level 3 gives
        /// Tertiary; 0, negative or larger values give Unknown.
        /// </summary>
        public string SupportLevelString
        {
            get
            {
                if(SupportLevel >= 1 && SupportLevel <= 5)
                {
                    string[] options = new string[] { "Primary", "Secondary", "Tertiary", "Quaternary", "Quinary" };
                    return options[SupportLevel - 1];
                }

                return "Unknown";
            }
        }
    }

    /// <summary>
    /// Implements IDataErrorInfo so that bindings with ValidatesOnDataErrors check Minimum, Maximum
    /// and Step through the indexer below.
    /// </summary>
    public class SensitivityAnalysisViewModel : RockMechanicsBaseViewModel, IDataErrorInfo
    {
        public ObservableCollection<ListBoxItem> ListOptions { get; set; } = new ObservableCollection<ListBoxItem>();
        public ObservableCollection<SupportLevelItem> SupportLevelOptions { get; set; } = new ObservableCollection<SupportLevelItem>();
        /// <summary>
        /// Points of the last loaded sensitivity curve; LoadChartFromModel clears and refills it on
        /// each call.
        /// </summary>
        public ObservableCollection<SensitivityAnalysisData> Data { get; set; } = new ObservableCollection<SensitivityAnalysisData>();
        /// <summary>
        /// Shared input model, null until LoadChartFromModel; the selection and range setters copy
        /// values into it only once it is set.
        /// </summary>
        private InputParameters _model;
        /// <summary>
        /// False while values are being filled in by code, so the setters record metrics events
        /// only for changes made after loading.
        /// </summary>
        private bool areValuesLoaded;

        #region Bindings

        private string _chartDescription;
        public string ChartDescription
        {
            get
            {
                return _chartDescription;
            }
            set
            {
                if (_chartDescription != value)
                {
                    _chartDescription = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _dataTableDescription;
        public string DataTableDescription
        {
            get
            {
                return _dataTableDescription;
            }
            set
            {
                if (_dataTableDescription != value)
                {
                    _dataTableDescription = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _xAxisTitle;
        public string XAxisTitle
        {
            get
            {
                return _xAxisTitle;
            }
            set
            {
                if (_xAxisTitle != value)
                {
                    _xAxisTitle = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Support levels matter only for the bolt and spacing types. Span width and intersection
        /// diameter take their default straight from the model, so the level picker is hidden for
        /// them and when nothing is selected.
        /// </summary>
        public bool ShowSupportLevelOptions
        {
            get
            {
                return SelectedItem != null && SelectedItem.Sensitivity != Sensitivity.SpanWidth && SelectedItem.Sensitivity != Sensitivity.IntersectionDiameter;
            }
        }

        private ListBoxItem _selectedItem;
        public ListBoxItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if(_selectedItem != value)
                {
                    // Logs only after loading and only when replacing an earlier choice, so the
                    // first automatic selection is not reported.
                    if (areValuesLoaded && _selectedItem != null)
                    {
                        SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Sensitivity Analysis Mode Changed - " + value?.Text, null);
                    }

                    _selectedItem = value;

                    // Pushes the chosen type into the model before SetDefaultValues, which reads
                    // _model.SensitivityType to pick the new default range.
                    if(_model != null && _selectedItem != null)
                    {
                        _model.SensitivityType = _selectedItem.Sensitivity;
                    }

                    SetDefaultValues();
                    RaisePropertyChanged();
                    // ShowSupportLevelOptions is derived from SelectedItem, so its change must be
                    // raised here by hand.
                    RaisePropertyChanged("ShowSupportLevelOptions");
                }
            }
        }

        private SupportLevelItem _selectedSupportLevel;
        public SupportLevelItem SelectedSupportLevel
        {
            get
            {
                return _selectedSupportLevel;
            }
            set
            {
                if (_selectedSupportLevel != value)
                {
                    if (areValuesLoaded)
                    {
                        SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Sensitivity Analysis Support Level Changed - " + value?.Text, null);
                    }

                    _selectedSupportLevel = value;
                    // A cleared selection stores level 0, which SetDefaultValues matches to no
                    // support parameters, giving a default of zero.
                    if (_model != null)
                    {
                        if(_selectedSupportLevel != null)
                        {
                            _model.SensitivitySupportLevel = _selectedSupportLevel.SupportLevel;
                        }
                        else
                        {
                            _model.SensitivitySupportLevel = 0;
                        }
                    }
                    // Resets the range for the new level, reading the level just written to the
                    // model.
                    SetDefaultValues();
                    RaisePropertyChanged();
                }
            }
        }

        private double _minimum;

        public double Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                if (_minimum != value)
                {
                    _minimum = value;

                    // Only edits made after loading are logged; SetDefaultValues clears the flag
                    // while it assigns this value.
                    if (areValuesLoaded)
                    {
                        SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Sensitivity Analysis Minimum Changed", null);
                    }

                    // Keeps the model's sensitivity minimum equal to the bound value; Maximum and
                    // Step below do the same for their fields.
                    if (_model != null)
                    {
                        _model.SensitivityMinimum = _minimum;
                    }

                    RaisePropertyChanged();
                }
            }
        }
        private double _maximum;

        public double Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                if (_maximum != value)
                {
                    _maximum = value;

                    if (areValuesLoaded)
                    {
                        SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Sensitivity Analysis Maximum Changed", null);
                    }

                    if (_model != null)
                    {
                        _model.SensitivityMaximum = _maximum;
                    }

                    RaisePropertyChanged();
                }
            }
        }

        private double _step;

        public double Step
        {
            get
            {
                return _step;
            }
            set
            {
                if (_step != value)
                {
                    _step = value;

                    if (areValuesLoaded)
                    {
                        SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Sensitivity Analysis Step Changed", null);
                    }

                    if (_model != null)
                    {
                        _model.SensitivityStep = _step;
                    }

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Chart axis bounds, set by LoadChartFromModel from the loaded data points.
        /// </summary>
        private double _xAxisStart;
        public double XAxisStart
        {
            get
            {
                return _xAxisStart;
            }
            set
            {
                if (_xAxisStart != value)
                {
                    _xAxisStart = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _xAxisEnd;
        public double XAxisEnd
        {
            get
            {
                return _xAxisEnd;
            }
            set
            {
                if (_xAxisEnd != value)
                {
                    _xAxisEnd = value;
                    RaisePropertyChanged();
                }
            }
        }

        private double _yAxisStart;
        public double YAxisStart
        {
            get
            {
                return _yAxisStart;
            }
            set
            {
                if (_yAxisStart != value)
                {
                    _yAxisStart = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _yAxisEnd;
        public double YAxisEnd
        {
            get
            {
                return _yAxisEnd;
            }
            set
            {
                if (_yAxisEnd != value)
                {
                    _yAxisEnd = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Builds one combined message by asking the indexer about every public instance property.
        /// Only Minimum, Maximum and Step can produce text, and each non-empty message becomes a
        /// bullet line joined by newlines. Example: Minimum 0, Maximum 5 and Step 0 give two bullet
        /// lines. Empty text means no errors.
        /// </summary>
        public string Error
        {
            get
            {
                List<string> errors = new List<string>();

                // Get all public properties of the view model instance
                foreach (System.Reflection.PropertyInfo item in this.GetType().GetProperties(
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Instance))
                {
                    // Retrieve the Binding.ValidatesOnDataErrors error message.
                    // Call this ViewModel implementation
                    string error = this[item.Name];
                    
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        errors.Add(error);
                    }
                }

                return String.Join("\n", errors.Select(q => "• " + q));
            }
        }

        /// <summary>
        /// Returns the first failing rule for the named property, or an empty string. A null or
        /// empty name checks Minimum, then Maximum, then Step, and stops at the first failure.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (string.IsNullOrEmpty(columnName) || (columnName == "Minimum"))
                {
                    if (Minimum <= 0)
                    {
                        return "The minimum input value must be greater than zero.";
                    }
                }

                if (string.IsNullOrEmpty(columnName) || (columnName == "Maximum"))
                {
                    if (Maximum <= 0)
                    {
                        return "The maximum input value must be greater than zero.";
                    }

                    // The cross-check against Minimum sits under Maximum, so an inverted range is
                    // reported on the Maximum field.
                    if (Maximum <= Minimum)
                    {
                        return "The maximum input value must be greater than the minimum input value.";
                    }
                }

                if (string.IsNullOrEmpty(columnName) || (columnName == "Step"))
                {
                    if (Step <= 0)
                    {
                        return "The step input value must be greater than zero.";
                    }

                    // The point count is floor((Maximum - Minimum) / Step). Example: a range of 2
                    // to 6 with step 1 gives 4 points, while step 0.001 over the same range gives
                    // 4000 and is rejected.
                    if (Math.Floor((Maximum - Minimum) / Step) >= 1000)
                    {
                        return $"The total data points ({Math.Floor((Maximum - Minimum) / Step)}) should not exceed 1,000. Reduce the range or increase the step input value.";
                    }

                    // A range shorter than one step floors to zero points, for example 2 to 2.5
                    // with step 1.
                    if (Math.Floor((Maximum - Minimum) / Step) == 0)
                    {
                        return $"The range and step values are not valid for calculation. Increase the range or decrease the step input value.";
                    }
                }
                return "";
            }
        }
        #endregion
        
        #region Constructors

        /// <summary>
        /// _model is still null here, so LoadListOptions returns at once and LoadSupportOptions
        /// only clears its list; both lists stay empty until LoadChartFromModel.
        /// </summary>
        public SensitivityAnalysisViewModel()
        {
            LoadListOptions();
            LoadSupportOptions();
        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Takes the default value from the model for the current type and support level. It then
        /// sets Minimum to half and Maximum to one and a half times that value, each rounded to a
        /// whole number, and Step to 1. Math.Round rounds halves to even by default: a default of 5
        /// gives 2.5 → 2 and 7.5 → 8, while a default of 4 gives 2 to 6. Needs _model to be set.
        /// </summary>
        private void SetDefaultValues()
        {
            double defaultValue = 0;

            if (_model.SensitivityType == Sensitivity.SpanWidth)
            {
                defaultValue = _model.SpanWidth;
            }
            else if(_model.SensitivityType == Sensitivity.IntersectionDiameter)
            {
                defaultValue = _model.ConeDiameter;
            }
            else
            {
                // The remaining types read per-level support parameters; a level outside 1 to 5,
                // such as 0 when no level is selected, leaves the default at zero.
                SupportParameters supportParameters = null;
                if(_model.SensitivitySupportLevel == 1)
                {
                    supportParameters = _model.SupportParametersLevel1;
                }
                else if(_model.SensitivitySupportLevel == 2)
                {
                    supportParameters = _model.SupportParametersLevel2;
                }
                else if (_model.SensitivitySupportLevel == 3)
                {
                    supportParameters = _model.SupportParametersLevel3;
                }
                else if (_model.SensitivitySupportLevel == 4)
                {
                    supportParameters = _model.SupportParametersLevel4;
                }
                else if (_model.SensitivitySupportLevel == 5)
                {
                    supportParameters = _model.SupportParametersLevel5;
                }

                if(supportParameters != null)
                {
                    if (_model.SensitivityType == Sensitivity.BoltLength)
                    {
                        defaultValue = supportParameters.BoltLength;
                    }
                    else if (_model.SensitivityType == Sensitivity.BoltCapacity)
                    {
                        defaultValue = supportParameters.BoltCapacity;
                    }
                    else if (_model.SensitivityType == Sensitivity.BoltCellGrout)
                    {
                        // The bond strength option maps to BoltCellGrout and takes its default
                        // from BondStrength.
                        defaultValue = supportParameters.BondStrength;
                    }
                    else if (_model.SensitivityType == Sensitivity.InPlaneSpacingConstantPlateYieldPressure ||
                        _model.SensitivityType == Sensitivity.InPlaneSpacingScaledOutOfPlaneSpacing)
                    {
                        defaultValue = supportParameters.InPlaneBoltSpacing;
                    }
                    else if (_model.SensitivityType == Sensitivity.OutOfPlaneBoltSpacing)
                    {
                        defaultValue = supportParameters.OutOfPlaneBoltSpacing;
                    }
                    else if (_model.SensitivityType == Sensitivity.XBoltSpacing)
                    {
                        defaultValue = supportParameters.XBoltSpacing;
                    }
                    else if (_model.SensitivityType == Sensitivity.YBoltSpacing)
                    {
                        defaultValue = supportParameters.YBoltSpacing;
                    }
                }
            }

            // Cleared so these assignments are not logged as user changes; the setters still copy
            // each value into the model.
            areValuesLoaded = false;
            Minimum = Math.Round(defaultValue * 0.5, 0);
            Maximum = Math.Round(defaultValue * 1.5, 0);
            Step = 1;
            areValuesLoaded = true;
        }

        /// <summary>
        /// Binds the view model to the given input and result and copies the current range into the
        /// model. It then refills Data from the output that matches the calculation method, and
        /// finally sets axis bounds and titles for the model's sensitivity type.
        /// </summary>
        public void LoadChartFromModel(InputParameters input, SpanOutput spanOutput, ConeOutput coneOutput)
        {
            // Must be set before the option lists are loaded, since LoadListOptions and
            // LoadSupportOptions fill nothing while _model is null.
            _model = input;

            // Writes the range currently on screen into the newly supplied model, replacing
            // whatever range it held.
            _model.SensitivityMinimum = Minimum;
            _model.SensitivityMaximum = Maximum;
            _model.SensitivityStep = Step;

            // Options are loaded only the first time a model is supplied; later calls keep the
            // existing lists and selections.
            if(ListOptions == null || !ListOptions.Any())
            {
                LoadListOptions();
                LoadSupportOptions();
            }

            Data.Clear();

            if (input.CalculationMethod == CalculationMethod.OneHalfSpanWedge
                || input.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
            {

                // Without a result the method returns here, leaving Data empty and the axes and
                // titles from the previous call.
                if (spanOutput == null || spanOutput.SensitivityAnalysisData == null)
                {
                    return;
                }

                foreach (SensitivityAnalysisData item in spanOutput.SensitivityAnalysisData)
                {
                    Data.Add(item);
                }
            }
            else if (input.CalculationMethod == CalculationMethod.ConeSupport)
            {
                if (coneOutput == null || coneOutput.SensitivityAnalysisData == null)
                {
                    return;
                }

                foreach (SensitivityAnalysisData item in coneOutput.SensitivityAnalysisData)
                {
                    Data.Add(item);
                }
            }

            // Looks up the label by the model's SensitivityType rather than by SelectedItem. If no
            // list entry matches, Data keeps its points but the axes and titles stay as they were.
            ListBoxItem selectedItem = ListOptions.FirstOrDefault(q => q.Sensitivity == input.SensitivityType);
            if(selectedItem != null)
            {
                if (Data.Any())
                {
                    // Pads the X range by one step on each side, with the start held at zero or
                    // above. Y runs from zero to the next whole number at or above the peak.
                    // Example: X from 2 to 6, step 1 and peak Y 2.3 give X 1 to 7 and Y 0 to 3.
                    XAxisStart = Math.Max(0, Data.Min(q => q.X)- Step);
                    XAxisEnd = Data.Max(q => q.X) + Step;

                    YAxisStart = 0;
                    YAxisEnd = Math.Ceiling(Data.Max(q => q.Y));
                }

                // The axis title is the type label, then the support level in brackets when it
                // applies, then a unit, for example Bolt length (Primary), m or Bolt capacity
                // (Secondary), ton.
                string text = selectedItem.Text + ", ";

                if (selectedItem.Sensitivity != Sensitivity.SpanWidth
                    && selectedItem.Sensitivity != Sensitivity.IntersectionDiameter
                    && SelectedSupportLevel != null)
                {
                    // Names the selected support level; with none enabled there is none to name.
                    text = selectedItem.Text + " (" + SelectedSupportLevel.SupportLevelString + "), ";
                }

                // Capacity and bond strength carry force and force-per-length units; every other
                // type is a length.
                if(selectedItem.Sensitivity == Sensitivity.BoltCapacity)
                {
                    if(input.UnitSystem == UnitSystem.English)
                    {
                        text += "ton";
                    }
                    else
                    {
                        text += "kN";
                    }
                }
                else if(selectedItem.Sensitivity == Sensitivity.BoltCellGrout)
                {
                    if (input.UnitSystem == UnitSystem.English)
                    {
                        text += "ton/ft";
                    }
                    else
                    {
                        text += "kN/m";
                    }
                }
                else
                {
                    if (input.UnitSystem == UnitSystem.English)
                    {
                        text += "ft";
                    }
                    else
                    {
                        text += "m";
                    }
                }
                

                XAxisTitle = text;

                ChartDescription = "Chart representing the " + selectedItem.Text + " sensitivity analysis type.";

                DataTableDescription = "Data table displaying the " + selectedItem.Text + " sensitivity analysis type chart data.";
             
            }
        }

        /// <summary>
        /// Fills the type list for the model's calculation method: seven span options, six cone
        /// options, or none for any other method. It then selects the first entry, which resets the
        /// default range through the SelectedItem setter.
        /// </summary>
        public void LoadListOptions()
        {
            if(_model == null)
            {
                return;
            }

            areValuesLoaded = false;
            ListOptions.Clear();

            if (_model.CalculationMethod == CalculationMethod.OneHalfSpanWedge
                || _model.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
            {
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.SpanWidth, Text = "Span width" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.BoltLength, Text = "Bolt length" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.InPlaneSpacingConstantPlateYieldPressure, Text = "In plane bolt spacing" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.OutOfPlaneBoltSpacing, Text = "Out of plane bolt spacing" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.InPlaneSpacingScaledOutOfPlaneSpacing, Text = "In plane spacing w/ scaled out of plane spacing" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.BoltCapacity, Text = "Bolt capacity" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.BoltCellGrout, Text = "Bond strength" });
            }
            else if (_model.CalculationMethod == CalculationMethod.ConeSupport)
            {
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.IntersectionDiameter, Text = "Intersection diameter" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.BoltLength, Text = "Bolt length" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.XBoltSpacing, Text = "X bolt spacing" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.YBoltSpacing, Text = "Y bolt spacing" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.BoltCapacity, Text = "Bolt capacity" });
                ListOptions.Add(new ListBoxItem() { Sensitivity = Sensitivity.BoltCellGrout, Text = "Bond strength" });
            }

            // Selecting the first entry runs SetDefaultValues through the setter; an empty list
            // sets the selection to null.
            SelectedItem = ListOptions.FirstOrDefault();
            areValuesLoaded = true;
        }

        /// <summary>
        /// Lists each support level whose parameters are enabled, in ascending order, then selects
        /// the first, which stores its level in the model and resets the range.
        /// SupportParametersLevel1 to 5 must each be non-null once a model is present.
        /// </summary>
        public void LoadSupportOptions()
        {
            areValuesLoaded = false;
            SupportLevelOptions.Clear();

            if(_model != null)
            {
                if(_model.SupportParametersLevel1.IsEnabled)
                {
                    SupportLevelOptions.Add(new SupportLevelItem() { SupportLevel = 1, Text = "Primary" });
                }
                if (_model.SupportParametersLevel2.IsEnabled)
                {
                    SupportLevelOptions.Add(new SupportLevelItem() { SupportLevel = 2, Text = "Secondary" });
                }
                if (_model.SupportParametersLevel3.IsEnabled)
                {
                    SupportLevelOptions.Add(new SupportLevelItem() { SupportLevel = 3, Text = "Tertiary" });
                }
                if (_model.SupportParametersLevel4.IsEnabled)
                {
                    SupportLevelOptions.Add(new SupportLevelItem() { SupportLevel = 4, Text = "Quaternary" });
                }
                if (_model.SupportParametersLevel5.IsEnabled)
                {
                    SupportLevelOptions.Add(new SupportLevelItem() { SupportLevel = 5, Text = "Quinary" });
                }

                // An empty list gives a null selection; the setter then stores level 0 if a level
                // was selected before.
                SelectedSupportLevel = SupportLevelOptions.FirstOrDefault();
            }

            areValuesLoaded = true;
        }
        #endregion
    }
}

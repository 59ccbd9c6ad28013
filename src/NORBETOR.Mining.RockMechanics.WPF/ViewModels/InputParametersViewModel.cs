/*
 * Wraps an InputParameters model, creating one when none is given, and fills in defaults for any
 * part of it that has not yet been set. Bindable properties read from and write through to the
 * model. A write that changes a value records a metrics event and raises the change notification;
 * a write of the same value does neither. Five child InputSupportParametersViewModel instances,
 * one per support level, are created after the defaults are in place, so the model's levels
 * already hold values when the children are built. Validation follows IDataErrorInfo: the indexer
 * checks single properties against the current calculation method, and Error combines those
 * results with the errors of the enabled support levels.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.WPF.Services;
using NORBETOR.Mining.Shared.Metrics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    /// <summary>
    /// A view model for the input parameters
    /// </summary>
    public class InputParametersViewModel : RockMechanicsBaseViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Properties

        #region Model Properties

        /// <summary>
        /// Gets the model for this view model.
        /// </summary>
        public InputParameters Model { get; private set; }

        /// <summary>
        /// Gets the view model for the support parameters level 1.
        /// </summary>
        public InputSupportParametersViewModel SupportParametersLevel1ViewModel { get; set; }

        /// <summary>
        /// Gets the view model for the support parameters level 2.
        /// </summary>
        public InputSupportParametersViewModel SupportParametersLevel2ViewModel { get; set; }

        /// <summary>
        /// Gets the view model for the support parameters level 3.
        /// </summary>
        public InputSupportParametersViewModel SupportParametersLevel3ViewModel { get; set; }

        /// <summary>
        /// Gets the view model for the support parameters level 4.
        /// </summary>
        public InputSupportParametersViewModel SupportParametersLevel4ViewModel { get; set; }

        /// <summary>
        /// Gets the view model for the support parameters level 5.
        /// </summary>
        public InputSupportParametersViewModel SupportParametersLevel5ViewModel { get; set; }

        /// <summary>
        /// The model is the only storage, so binding reads always reflect the model. The equality
        /// check stops a same-value write from logging a metrics event or raising a notification.
        /// </summary>
        public string ProjectName
        {
            get { return Model.ProjectName; }
            set
            {
                if (Model.ProjectName == value) return;
                Model.ProjectName = value;
                // The metrics engine is resolved from the SimpleIoc default container on every
                // real change, not kept in a field, so it must be registered before any of these
                // setters run.
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                    .TrackEvent("Project Name Updated");
                RaisePropertyChanged(nameof(ProjectName));
            }
        }

        /// <summary>
        /// Location uses the same pattern as ProjectName: skip when unchanged, store on the model,
        /// track an event, then notify.
        /// </summary>
        public string Location
        {
            get { return Model.Location; }
            set
            {
                if (Model.Location == value) return;
                Model.Location = value;
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                    .TrackEvent("Project Location Updated");
                RaisePropertyChanged(nameof(Location));
            }
        }

        /// <summary>
        /// Designer uses the same write-through pattern, with its own event name.
        /// </summary>
        public string Designer
        {
            get { return Model.Designer; }
            set
            {
                if (Model.Designer == value) return;
                Model.Designer = value;
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                    .TrackEvent("Project Designer Updated");
                RaisePropertyChanged(nameof(Designer));
            }
        }

        /// <summary>
        /// Notes uses the same write-through pattern, with its own event name.
        /// </summary>
        public string Notes
        {
            get { return Model.Notes; }
            set
            {
                if (Model.Notes == value) return;
                Model.Notes = value;
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                    .TrackEvent("Project Notes Updated");
                RaisePropertyChanged(nameof(Notes));
            }
        }

        /// <summary>
        /// A read-only value derived from CalculationMethod with no setter of its own, so the
        /// CalculationMethod setter raises its notification.
        /// </summary>
        public bool IsConeCalculationMethod
        {
            get { return CalculationMethod == CalculationMethod.ConeSupport; }
        }

        /// <summary>
        /// True for either span method. For example, OneThirdSpanBlock gives true and ConeSupport
        /// gives false. It is also raised from the CalculationMethod setter.
        /// </summary>
        public bool IsSpanCalculationMethod
        {
            get { return (CalculationMethod == CalculationMethod.OneHalfSpanWedge) || (CalculationMethod == CalculationMethod.OneThirdSpanBlock); }
        }

        public CalculationMethod CalculationMethod
        {
            get { return Model.CalculationMethod; }
            set
            {
                // Only a real change stores the value, records an event and raises three
                // notifications. The event name carries the enum value, for example "Calculation
                // Method Changed - ConeSupport".
                if (Model.CalculationMethod != value)
                {
                    Model.CalculationMethod = value;
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                        .TrackEvent("Calculation Method Changed - " + value);
                    // The two derived flags are raised after the method itself, so views bound to
                    // them re-evaluate against the new model value.
                    RaisePropertyChanged(nameof(CalculationMethod));
                    RaisePropertyChanged(nameof(IsConeCalculationMethod));
                    RaisePropertyChanged(nameof(IsSpanCalculationMethod));
                }
            }
        }

        public double RockBulkDensity
        {
            get { return Model.RockBulkDensity; }
            set
            {
                // An exact double comparison, so any different value, however small the
                // difference, counts as a change and logs an event.
                if (Model.RockBulkDensity != value)
                {
                    Model.RockBulkDensity = value;
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                        .TrackEvent("Rock Bulk Density Updated");
                    RaisePropertyChanged(nameof(RockBulkDensity));
                }
            }
        }

        /// <summary>
        /// SpanWidth is validated only while a span method is selected, but it is still stored
        /// whatever the method.
        /// </summary>
        public double SpanWidth
        {
            get { return Model.SpanWidth; }
            set
            {
                if (Model.SpanWidth != value)
                {
                    Model.SpanWidth = value;
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                        .TrackEvent("Span Width Updated");
                    RaisePropertyChanged(nameof(SpanWidth));
                }
            }
        }

        /// <summary>
        /// The value is only validated for the cone method. ConeChartViewModel halves this value to
        /// get the chart radius.
        /// </summary>
        public double ConeDiameter
        {
            get { return Model.ConeDiameter; }
            set
            {
                if (Model.ConeDiameter != value)
                {
                    Model.ConeDiameter = value;
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>()
                        .TrackEvent("Cone Diameter Updated");
                    RaisePropertyChanged(nameof(ConeDiameter));
                }
            }
        }

        #endregion

        #region Help Command Properties

        /// <summary>
        /// Gets the command for when calculation parameters help is requested.
        /// </summary>
        public RelayCommand CalculationParametersHelpCommand { get; private set; }

        /// <summary>
        /// Gets the command for when excavation parameters help is requested.
        /// </summary>
        public RelayCommand ExcavationParametersHelpCommand { get; private set; }

        /// <summary>
        /// Gets the command for when support parameters help is requested.
        /// </summary>
        public RelayCommand SupportParametersHelpCommand { get; private set; }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// A null model is replaced by a new InputParameters. LoadDefaultValues then fills it,
        /// because defaults are applied wherever level numbers or the unit system are still unset.
        /// </summary>
        public InputParametersViewModel(InputParameters model)
        {
            // Initialize the properties
            if (model == null)
            {
                Model = new InputParameters();
            }
            else
            {
                Model = model;
            }

            // Load the default values
            LoadDefaultValues();

            // Initialize the support parameter view models
            SupportParametersLevel1ViewModel = new InputSupportParametersViewModel(this, 1);
            // Each child receives this view model and its level number. Error reads IsEnabled and
            // Error from all five, so none of them may be left null.
            SupportParametersLevel2ViewModel = new InputSupportParametersViewModel(this, 2);
            SupportParametersLevel3ViewModel = new InputSupportParametersViewModel(this, 3);
            SupportParametersLevel4ViewModel = new InputSupportParametersViewModel(this, 4);
            SupportParametersLevel5ViewModel = new InputSupportParametersViewModel(this, 5);

            // Raise the events
            RaisePropertyChanged();
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Combines the property messages, each with a bullet, with the errors from every enabled
        /// support level. When no level is enabled, it adds a fixed message instead.
        /// </summary>
        public string Error
        {
            get
            {
                var messages = new List<string>();
                // Every public instance property is passed to the indexer by name, including
                // Model, Error and the indexer itself. Names outside the indexer's switch return
                // an empty string, so only RockBulkDensity, SpanWidth and ConeDiameter can add
                // messages, and reading Error this way does not recurse.
                var tempProperties = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

                foreach (var property in tempProperties)
                {
                    var tempValidate = this[property.Name];                    
                    if (!string.IsNullOrWhiteSpace(tempValidate))
                        messages.Add(tempValidate);
                }

                // With no messages this is an empty string. Every later addition starts with a
                // newline, so the result begins with one whenever only level errors or the
                // no-level message are present.
                var result = string.Join("\n", messages.Select(q => "• " + q));

                // If one of the parameters is enabled
                if (SupportParametersLevel1ViewModel.IsEnabled || SupportParametersLevel2ViewModel.IsEnabled || SupportParametersLevel3ViewModel.IsEnabled || SupportParametersLevel4ViewModel.IsEnabled || SupportParametersLevel5ViewModel.IsEnabled)
                {
                    // Level 1
                    if (SupportParametersLevel1ViewModel.IsEnabled)
                    {
                        // The child's text is appended as it is returned, with no bullet added
                        // here, and only for enabled levels. A disabled level's invalid values
                        // never show up.
                        var tempError = SupportParametersLevel1ViewModel.Error;
                        if (!string.IsNullOrWhiteSpace(tempError))
                            result += "\n" + tempError;
                    }

                    // Level 2
                    if (SupportParametersLevel2ViewModel.IsEnabled)
                    {
                        var tempError = SupportParametersLevel2ViewModel.Error;
                        if (!string.IsNullOrWhiteSpace(tempError))
                            result += "\n" + tempError;
                    }

                    // Level 3
                    if (SupportParametersLevel3ViewModel.IsEnabled)
                    {
                        var tempError = SupportParametersLevel3ViewModel.Error;
                        if (!string.IsNullOrWhiteSpace(tempError))
                            result += "\n" + tempError;
                    }

                    // Level 4
                    if (SupportParametersLevel4ViewModel.IsEnabled)
                    {
                        var tempError = SupportParametersLevel4ViewModel.Error;
                        if (!string.IsNullOrWhiteSpace(tempError))
                            result += "\n" + tempError;
                    }

                    // Level 5
                    if (SupportParametersLevel5ViewModel.IsEnabled)
                    {
                        var tempError = SupportParametersLevel5ViewModel.Error;
                        if (!string.IsNullOrWhiteSpace(tempError))
                            result += "\n" + tempError;
                    }
                }
                else
                {
                    // This is the only way Error reports a problem when all levels are disabled.
                    // The default setup enables level 1 so that a fresh model avoids it.
                    result += "\n• At least one support level must be enabled.";
                }

                return result;
            }
        }

        /// <summary>
        /// Returns an empty string for a valid value or an unknown name, and a message otherwise.
        /// Checks depend on the current CalculationMethod, so the same SpanWidth can be valid or
        /// invalid depending on the method.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(RockBulkDensity):
                        {
                            // Zero and negative values are rejected; any positive value passes, as
                            // there is no upper bound.
                            if (RockBulkDensity <= 0)
                            {
                                return $"The Rock Bulk Density input must be greater than zero.";
                            }
                            return "";
                        }
                    case nameof(SpanWidth):
                        {
                            // The property and the model are read for the method, but both give
                            // the same value because the property returns the model's. Example:
                            // SpanWidth 0 gives the "greater than zero" message, 10000 passes and
                            // 10000.5 gives the limit message.
                            if (CalculationMethod == CalculationMethod.OneHalfSpanWedge || Model.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
                            {
                                if (SpanWidth <= 0)
                                    return $"The Span Width input must be greater than zero.";
                                else if (SpanWidth > 10000)
                                    return $"The Span Width input must be not exceed 10,000.";
                            }
                            return "";
                        }
                    case nameof(ConeDiameter):
                        {
                            // The diameter must lie in (0, 500] for the cone method. For example,
                            // 25 passes and 500.1 fails; under a span method, any value passes.
                            if (CalculationMethod == CalculationMethod.ConeSupport)
                            {
                                if (ConeDiameter <= 0)
                                    return $"The Intersection Diameter input must be greater than zero.";
                                else if (ConeDiameter > 500)
                                    return $"The Intersection Diameter input must not exceed 500.";
                            }
                            return "";
                        }
                }

                // Any property not named in the switch is treated as valid.
                return "";
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads the default values for the properties and child properties.
        /// </summary>
        private void LoadDefaultValues()
        {
            // An Unknown unit system marks a model whose top-level inputs were never set. Only
            // then are English units, the half-span wedge method and the values 165, 16 and 25
            // applied, so a loaded model keeps its own values.
            if (Model.UnitSystem == UnitSystem.Unknown)
            {
                Model.UnitSystem = UnitSystem.English;
                Model.CalculationMethod = CalculationMethod.OneHalfSpanWedge;
                Model.RockBulkDensity = 165;
                Model.SpanWidth = 16;
                Model.ConeDiameter = 25;
            }

            // Support Parameters : Level 1
            if (Model.SupportParametersLevel1.SupportLevel == 0)
            {
                // Level 1 alone is enabled by default, so a fresh model meets the
                // at-least-one-level rule in Error.
                Model.SupportParametersLevel1.IsEnabled = true;
                Model.SupportParametersLevel1.SupportLevel = 1;
                // English values are used as written. Otherwise lengths are divided by
                // InputParameters.lengthConvert, capacity is multiplied by weightConvert and bond
                // strength by both. Because an Unknown unit system was just set to English,
                // conversion happens only for a non-English model whose level was never
                // initialized. Example in English: BoltLength = 8 / 1.0 = 8.
                Model.SupportParametersLevel1.BoltLength = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel1.InPlaneBoltSpacing = 4 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel1.OutOfPlaneBoltSpacing = 4 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel1.XBoltSpacing = 4 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel1.YBoltSpacing = 4 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel1.BoltCapacity = 12 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.weightConvert);
                Model.SupportParametersLevel1.BondStrength = 3 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert * InputParameters.weightConvert);
            }

            // Support Parameters : Level 2
            if (Model.SupportParametersLevel2.SupportLevel == 0)
            {
                // Levels 2 to 5 get the same kind of defaults but start disabled. Each level is
                // checked on its own SupportLevel being 0, so a model can have some levels
                // initialized and others not.
                Model.SupportParametersLevel2.IsEnabled = false;
                Model.SupportParametersLevel2.SupportLevel = 2;
                Model.SupportParametersLevel2.BoltLength = 12 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel2.InPlaneBoltSpacing = 6 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel2.OutOfPlaneBoltSpacing = 6 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel2.XBoltSpacing = 6 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel2.YBoltSpacing = 6 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel2.BoltCapacity = 24 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.weightConvert);
                Model.SupportParametersLevel2.BondStrength = 4 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert * InputParameters.weightConvert);
            }

            // Support Parameters : Level 3
            if (Model.SupportParametersLevel3.SupportLevel == 0)
            {
                Model.SupportParametersLevel3.IsEnabled = false;
                Model.SupportParametersLevel3.SupportLevel = 3;
                // Level 3 spacing differs between directions, 8 in plane and out of plane against
                // 7 for X and Y, before any unit conversion.
                Model.SupportParametersLevel3.BoltLength = 10 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel3.InPlaneBoltSpacing = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel3.OutOfPlaneBoltSpacing = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel3.XBoltSpacing = 7 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel3.YBoltSpacing = 7 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel3.BoltCapacity = 26 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.weightConvert);
                Model.SupportParametersLevel3.BondStrength = 5 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert * InputParameters.weightConvert);
            }

            // Support Parameters : Level 4
            if (Model.SupportParametersLevel4.SupportLevel == 0)
            {
                Model.SupportParametersLevel4.IsEnabled = false;
                Model.SupportParametersLevel4.SupportLevel = 4;
                Model.SupportParametersLevel4.BoltLength = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel4.InPlaneBoltSpacing = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel4.OutOfPlaneBoltSpacing = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel4.XBoltSpacing = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel4.YBoltSpacing = 8 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel4.BoltCapacity = 26 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.weightConvert);
                Model.SupportParametersLevel4.BondStrength = 5 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert * InputParameters.weightConvert);
            }

            // Support Parameters : Level 5
            if (Model.SupportParametersLevel5.SupportLevel == 0)
            {
                Model.SupportParametersLevel5.IsEnabled = false;
                Model.SupportParametersLevel5.SupportLevel = 5;
                Model.SupportParametersLevel5.BoltLength = 10 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel5.InPlaneBoltSpacing = 9 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel5.OutOfPlaneBoltSpacing = 9 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel5.XBoltSpacing = 9 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel5.YBoltSpacing = 9 / (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert);
                Model.SupportParametersLevel5.BoltCapacity = 26 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.weightConvert);
                Model.SupportParametersLevel5.BondStrength = 5 * (Model.UnitSystem == UnitSystem.English ? 1.0 : InputParameters.lengthConvert * InputParameters.weightConvert);
            }

            // Sensitivity Parameters
            if (Model.SensitivitySupportLevel == 0)
            {
                // Sensitivity defaults apply only while SensitivitySupportLevel is 0. They point
                // at level 1, the one level enabled by default, and vary bolt length from 2 to 6
                // in steps of 1. These numbers are not converted by unit system.
                Model.SensitivityType = Sensitivity.BoltLength;
                Model.SensitivitySupportLevel = 1;
                Model.SensitivityMinimum = 2;
                Model.SensitivityMaximum = 6;
                Model.SensitivityStep = 1;
            }

            // Raise the events
            RaisePropertyChanged(nameof(LoadDefaultValues));
        }

        #endregion
    }
}

/*
 * Edits one numbered level of rock-support inputs by reading and writing straight through to the
 * matching SupportParameters object on the parent view model's Model, keeping no copy of its own.
 * Each setter changes the model only when the value differs, records a metrics event through the
 * IRockMechanicsMetricsEngine resolved from SimpleIoc, then raises PropertyChanged on itself and
 * on the parent under the same name. Validation goes through IDataErrorInfo: the indexer checks
 * one property against rules that depend on the parent's calculation method and cone diameter.
 * Error runs the indexer over every public property and gathers the messages into a bulleted list.
 * The parent and its Model must be set before any property is read.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.WPF.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    /// <summary>
    /// The view model object for editing the support parameters
    /// </summary>
    public class InputSupportParametersViewModel : RockMechanicsBaseViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Gets the level of the support
        /// </summary>
        public int SupportLevel { get; private set; }

        /// <summary>
        /// Gets the name of support level as a word
        /// </summary>
        public string SupportLevelString
        {
            get
            {
                // Levels outside 1 to 5 have no word, so 0 or 6 give "Unknown" rather than an
                // index outside the array below.
                if (SupportLevel < 1 || SupportLevel > 5)
                {
                    return "Unknown";
                }
                // The level is one-based and the array zero-based, so level 3 reads index 2 and
                // gives "Tertiary".
                return new[] { "Primary", "Secondary", "Tertiary", "Quaternary", "Quinary" }[SupportLevel - 1];
            }
        }

        /// <summary>
        /// Gets the parent input parameters view model
        /// </summary>
        public InputParametersViewModel Parent { get; private set; }

        /// <summary>
        /// Gets the current support parameters
        /// </summary>
        private SupportParameters currentSupportParameters
        {
            get
            {
                // The parameters are looked up again from Parent.Model on every access, so this
                // view model follows the parent if its Model object is replaced.
                if (SupportLevel == 1)
                {
                    return this.Parent.Model.SupportParametersLevel1;
                }
                else if (SupportLevel == 2)
                {
                    return this.Parent.Model.SupportParametersLevel2;
                }
                else if (SupportLevel == 3)
                {
                    return this.Parent.Model.SupportParametersLevel3;
                }
                else if (SupportLevel == 4)
                {
                    return this.Parent.Model.SupportParametersLevel4;
                }
                else if (SupportLevel == 5)
                {
                    return this.Parent.Model.SupportParametersLevel5;
                }
                // Any other level yields null, and every property below reads through this value,
                // so the view model is only usable with levels 1 to 5.
                return null;
            }
        }

        /// <summary>
        /// Gets or sets whether this set of support parameters is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return currentSupportParameters.IsEnabled; }
            set
            {
                // The exact comparison is the change guard: setting the same value does nothing,
                // with no metrics event and no notification. Every setter below follows this same
                // pattern.
                if (currentSupportParameters.IsEnabled != value)
                {
                    // The metrics service is resolved from the default SimpleIoc container on each
                    // change. The event name carries the level word and the new state, for example
                    // "Support Level State Changed (Secondary) - Enabled".
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Support Level State Changed (" + SupportLevelString + ") - " + (value ? "Enabled" : "Disabled"), null);
                    // The model is written before either notification, so handlers that read the
                    // property back see the new value.
                    currentSupportParameters.IsEnabled = value;
                    this.RaisePropertyChanged(nameof(IsEnabled));
                    // The same property name is raised on the parent as well, so listeners
                    // attached to the parent hear of changes made at this level.
                    this.Parent.RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }
        /// <summary>
        /// Gets or sets whether a bolt is forced onto the centre line
        /// </summary>
        public bool IsForceCenterBolt
        {
            get { return currentSupportParameters.IsForceCenterBolt; }
            set
            {
                if (currentSupportParameters.IsForceCenterBolt != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Force Center Bolt State Changed (" + SupportLevelString + ") - " + (value ? "Enabled" : "Disabled"), null);
                    currentSupportParameters.IsForceCenterBolt = value;
                    this.RaisePropertyChanged(nameof(IsForceCenterBolt));
                    this.Parent.RaisePropertyChanged(nameof(IsForceCenterBolt));
                }
            }
        }
        /// <summary>
        /// Gets or sets the bolt length
        /// </summary>
        public double BoltLength
        {
            get { return currentSupportParameters.BoltLength; }
            set
            {
                // Numeric setters name only the field and level in the event, for example "Bolt
                // Length Changed (Primary)", not the value entered.
                if (currentSupportParameters.BoltLength != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Bolt Length Changed (" + SupportLevelString + ")", null);
                    // No range check happens on assignment; zero or negative values are stored and
                    // only reported later through the indexer.
                    currentSupportParameters.BoltLength = value;
                    this.RaisePropertyChanged(nameof(BoltLength));
                    this.Parent.RaisePropertyChanged(nameof(BoltLength));
                }
            }
        }

        /// <summary>
        /// Gets or sets the in-plane bolt spacing
        /// </summary>
        public double InPlaneBoltSpacing
        {
            get { return currentSupportParameters.InPlaneBoltSpacing; }
            set
            {
                // In-plane and out-of-plane spacing must be positive only under the two span
                // methods; under other methods any stored value passes validation.
                if (currentSupportParameters.InPlaneBoltSpacing != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("In Plane Bolt Spacing Changed (" + SupportLevelString + ")", null);
                    currentSupportParameters.InPlaneBoltSpacing = value;
                    this.RaisePropertyChanged(nameof(InPlaneBoltSpacing));
                    this.Parent.RaisePropertyChanged(nameof(InPlaneBoltSpacing));
                }
            }
        }

        /// <summary>
        /// Gets or sets the out-of-plane bolt spacing
        /// </summary>
        public double OutOfPlaneBoltSpacing
        {
            get { return currentSupportParameters.OutOfPlaneBoltSpacing; }
            set
            {
                if (currentSupportParameters.OutOfPlaneBoltSpacing != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Out of Plane Bolt Spacing Changed (" + SupportLevelString + ")", null);
                    currentSupportParameters.OutOfPlaneBoltSpacing = value;
                    this.RaisePropertyChanged(nameof(OutOfPlaneBoltSpacing));
                    this.Parent.RaisePropertyChanged(nameof(OutOfPlaneBoltSpacing));
                }
            }
        }

        /// <summary>
        /// Gets or sets the X bolt spacing
        /// </summary>
        public double XBoltSpacing
        {
            get { return currentSupportParameters.XBoltSpacing; }
            set
            {
                // X spacing is checked under the cone method both for being positive and against
                // the exclusion ratio and cone diameter.
                if (currentSupportParameters.XBoltSpacing != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("X Bolt Spacing Changed (" + SupportLevelString + ")", null);
                    currentSupportParameters.XBoltSpacing = value;
                    this.RaisePropertyChanged(nameof(XBoltSpacing));
                    this.Parent.RaisePropertyChanged(nameof(XBoltSpacing));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y bolt spacing
        /// </summary>
        public double YBoltSpacing
        {
            get { return currentSupportParameters.YBoltSpacing; }
            set
            {
                if (currentSupportParameters.YBoltSpacing != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Y Bolt Spacing Changed (" + SupportLevelString + ")", null); 
                    currentSupportParameters.YBoltSpacing = value;
                    this.RaisePropertyChanged(nameof(YBoltSpacing));
                    this.Parent.RaisePropertyChanged(nameof(YBoltSpacing));
                }
            }
        }

        /// <summary>
        /// Gets or sets the bolt capacity
        /// </summary>
        public double BoltCapacity
        {
            get { return currentSupportParameters.BoltCapacity; }
            set
            {
                if (currentSupportParameters.BoltCapacity != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Bolt Capacity Changed (" + SupportLevelString + ")", null);
                    currentSupportParameters.BoltCapacity = value;
                    this.RaisePropertyChanged(nameof(BoltCapacity));
                    this.Parent.RaisePropertyChanged(nameof(BoltCapacity));
                }
            }
        }

        /// <summary>
        /// Gets or sets the bond strength
        /// </summary>
        public double BondStrength
        {
            get { return currentSupportParameters.BondStrength; }
            set
            {
                if (currentSupportParameters.BondStrength != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Bond Strength Changed (" + SupportLevelString + ")", null);
                    currentSupportParameters.BondStrength = value;
                    this.RaisePropertyChanged(nameof(BondStrength));
                    this.Parent.RaisePropertyChanged(nameof(BondStrength));
                }
            }
        }

        /// <summary>
        /// Gets or sets the exclusion ratio
        /// </summary>
        public double ExclusionRatio
        {
            get { return currentSupportParameters.ExclusionRatio; }
            set
            {
                // Only ExclusionRatio is raised here. The ratio has no rule of its own in the
                // indexer; the limit it can break is reported under XBoltSpacing and YBoltSpacing
                // instead.
                if (currentSupportParameters.ExclusionRatio != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Exclusion Ratio Changed (" + SupportLevelString + ")", null);
                    currentSupportParameters.ExclusionRatio = value;
                    this.RaisePropertyChanged(nameof(ExclusionRatio));
                    this.Parent.RaisePropertyChanged(nameof(ExclusionRatio));
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InputSupportParametersViewModel"/> class.
        /// </summary>
        public InputSupportParametersViewModel(InputParametersViewModel parent, int supportLevel)
        {
            // Neither argument is checked here; a bad level or a parent without a Model only shows
            // up when a property is first read.
            SupportLevel = supportLevel;
            Parent = parent;
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <returns>An error message indicating what is wrong with this object. The default is an empty string ("").</returns>
        public string Error
        {
            get
            {
                // Collects every non-blank message the indexer gives for this object's properties.
                List<string> errors = new List<string>();
                // Reflection also returns Error itself and the indexer's property; neither name
                // matches a rule, so each gives an empty string and Error is not re-entered.
                foreach (var prop in this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    string error = this[prop.Name];
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        errors.Add(error);
                    }
                }
                // Each message gets a bullet and a line break, so two errors give "• A\n• B"; with
                // no errors the result is an empty string.
                return String.Join("\n", errors.Select(q => "• " + q));
            }
        }

        /// <summary>
        /// Method to check all properties for any errors
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Each column name matches at most one block, and the first failing check returns
                // at once. Bolt length, capacity and bond strength must be positive under every
                // calculation method.
                if (columnName == nameof(BoltLength) && BoltLength <= 0)
                {
                    return
                        $"The Bolt Length ({SupportLevelString}) input must be greater than zero.";
                }
                if (columnName == nameof(BoltCapacity) && BoltCapacity <= 0)
                {
                    return
                        $"The Bolt Capacity ({SupportLevelString}) input must be greater than zero.";
                }
                if (columnName == nameof(BondStrength) && BondStrength <= 0)
                {
                    return
                        $"The Bond Strength ({SupportLevelString}) input must be greater than zero.";
                }
                // In-plane and out-of-plane spacing are validated only for the two span methods.
                // Under the cone method they may be zero without error.
                if (columnName == nameof(OutOfPlaneBoltSpacing) &&
                    (Parent.Model.CalculationMethod == CalculationMethod.OneHalfSpanWedge ||
                     Parent.Model.CalculationMethod == CalculationMethod.OneThirdSpanBlock) &&
                    OutOfPlaneBoltSpacing <= 0)
                {
                    return
                        $"The Out of Plane Bolt Spacing ({SupportLevelString}) input must be greater than zero.";
                }
                // This mirrors the out-of-plane rule above: it applies only under the two span
                // methods and requires a value greater than zero.
                if (columnName == nameof(InPlaneBoltSpacing) &&
                    (Parent.Model.CalculationMethod == CalculationMethod.OneHalfSpanWedge ||
                     Parent.Model.CalculationMethod == CalculationMethod.OneThirdSpanBlock) &&
                    InPlaneBoltSpacing <= 0)
                {
                    return
                        $"The In Plane Bolt Spacing ({SupportLevelString}) input must be greater than zero.";
                }
                // X and Y spacing are validated only for the cone method. Under other methods they
                // are accepted at any value, including zero.
                if (columnName == nameof(XBoltSpacing) &&
                    Parent.Model.CalculationMethod == CalculationMethod.ConeSupport)
                {
                    // The ratio check below runs only once the spacing is positive, so a zero
                    // spacing reports the simpler message.
                    if (XBoltSpacing <= 0)
                    {
                        return
                            $"The X Bolt Spacing ({SupportLevelString}) input must be greater than zero.";
                    }
                    else if (ExclusionRatio * XBoltSpacing >= Parent.Model.ConeDiameter / 2.0)
                    {
                        // The limit is ratio times spacing below half the cone diameter. With a
                        // diameter of 10, ratio 1.5 and spacing 4, 6 ≥ 5 fails and the message
                        // suggests spacing below 5 / 1.5, shown with two decimals as 3.33.
                        return $"The exclusion ratio ({SupportLevelString})  of {ExclusionRatio} is too high based on the X bolt spacing and intersection diameter. The X bolt spacing should be below {((Parent.Model.ConeDiameter / 2.0) / ExclusionRatio):N2}.";
                    }
                }
                // Y spacing uses the same half-diameter bound as X, so under the cone method a
                // high ratio can be reported under both properties at once.
                if (columnName == nameof(YBoltSpacing) &&
                    Parent.CalculationMethod == CalculationMethod.ConeSupport)
                {
                    if (YBoltSpacing <= 0)
                    {
                        return
                            $"The Y Bolt Spacing ({SupportLevelString}) input must be greater than zero.";
                    }
                    else if (ExclusionRatio * YBoltSpacing >= Parent.Model.ConeDiameter / 2.0)
                    {
                        return $"The exclusion ratio ({SupportLevelString}) of {ExclusionRatio} is too high based on the Y bolt spacing and intersection diameter. The Y bolt spacing should be below {((Parent.Model.ConeDiameter / 2.0) / ExclusionRatio):N2}.";
                    }
                }
                // An empty string means no error for this property; Error drops blank results, so
                // it adds nothing to the summary.
                return "";
            }
        }
    }
}

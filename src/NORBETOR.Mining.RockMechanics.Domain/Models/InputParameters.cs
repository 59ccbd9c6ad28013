/*
 * Holds every input for the cone and span calculations: project text, density and sizes, five
 * support levels, and the sweep settings. ConvertToImperial and ConvertToMetric rescale every
 * dimensional value and flip UnitSystem. Write-only flat properties forward values onto the level
 * 1 and level 2 objects.
 */
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    public class InputParameters
    {
        /// <summary>
        /// These factors are used only by the two conversion methods; each one divides one way and
        /// multiplies the other.
        /// </summary>
        public const double densityConvert = 16.0185;

        public const double lengthConvert = 3.2808399;

        public const double weightConvert = 8.8964432;

        public const double massConvert = 0.9071858;

        /// <summary>
        /// This records which units the current values are in. The conversion methods check it and
        /// then flip it.
        /// </summary>
        public UnitSystem UnitSystem { get; set; }

        public CalculationMethod CalculationMethod { get; set; }

		public  string ProjectName { get; set; } = "";

        public string Location { get; set; } = "";

        public string Designer { get; set; } = "";

        public string Notes { get; set; } = "";

		public double RockBulkDensity { get; set; }

        public double SpanWidth { get; set; }

        public double ConeDiameter { get; set; }

        public SupportParameters SupportParametersLevel1 { get; set; } = new SupportParameters();

        public SupportParameters SupportParametersLevel2 { get; set; } = new SupportParameters();

        public SupportParameters SupportParametersLevel3 { get; set; } = new SupportParameters();

        public SupportParameters SupportParametersLevel4 { get; set; } = new SupportParameters();

        public SupportParameters SupportParametersLevel5 { get; set; } = new SupportParameters();

        /// <summary>
        /// Each read builds a new list over the same five objects. Editing an element edits that
        /// level, but adding or removing items has no effect. JsonIgnore keeps it out of JSON, so
        /// copies round-trip through the five level properties.
        /// </summary>
        [JsonIgnore]
        public IList<SupportParameters> SupportParameters => new List<SupportParameters> { SupportParametersLevel1, SupportParametersLevel2, SupportParametersLevel3, SupportParametersLevel4, SupportParametersLevel5 };

        public Sensitivity SensitivityType { get; set; }

        public int SensitivitySupportLevel { get; set; }

        public double SensitivityMinimum { get; set; }

        public double SensitivityMaximum { get; set; }

        public double SensitivityStep { get; set; }

        /// <summary>
        /// Does nothing when the values are already English, so a repeated call never scales twice.
        /// Otherwise it rescales and marks English: ConeDiameter 10 becomes 32.808399.
        /// </summary>
        public void ConvertToImperial()
        {
            if(UnitSystem == UnitSystem.English)
            {
                return;
            }
            RockBulkDensity = RockBulkDensity / densityConvert;
            SpanWidth = SpanWidth * lengthConvert;
            ConeDiameter = ConeDiameter * lengthConvert;
            foreach (var param in SupportParameters)
            {
                param.BoltLength = param.BoltLength * lengthConvert;
                param.InPlaneBoltSpacing = param.InPlaneBoltSpacing * lengthConvert;
                param.OutOfPlaneBoltSpacing = param.OutOfPlaneBoltSpacing * lengthConvert;
                param.XBoltSpacing = param.XBoltSpacing * lengthConvert;
                param.YBoltSpacing = param.YBoltSpacing * lengthConvert;
                param.BoltCapacity = param.BoltCapacity / weightConvert;
                // Bond strength is divided by both the length and the weight factor;
                // ConvertToMetric multiplies both back.
                param.BondStrength = param.BondStrength / lengthConvert / weightConvert;
            }
            UnitSystem = UnitSystem.English;
        }

        /// <summary>
        /// The exact inverse of ConvertToImperial. Multiplications and divisions swap, so a round
        /// trip returns the starting values apart from floating rounding.
        /// </summary>
        public void ConvertToMetric()
        {
            if (UnitSystem == UnitSystem.Metric)
            {
                return;
            }
            RockBulkDensity = RockBulkDensity * densityConvert;
            SpanWidth = SpanWidth / lengthConvert;
            ConeDiameter = ConeDiameter / lengthConvert;
            foreach (var param in SupportParameters)
            {
                param.BoltLength = param.BoltLength / lengthConvert;
                param.InPlaneBoltSpacing = param.InPlaneBoltSpacing / lengthConvert;
                param.OutOfPlaneBoltSpacing = param.OutOfPlaneBoltSpacing / lengthConvert;
                param.XBoltSpacing = param.XBoltSpacing / lengthConvert;
                param.YBoltSpacing = param.YBoltSpacing / lengthConvert;
                param.BoltCapacity = param.BoltCapacity * weightConvert;
                param.BondStrength = param.BondStrength * lengthConvert * weightConvert;
            }
            UnitSystem = UnitSystem.Metric;
        }

        // I know these might be a bit confusing to set, they exist to mirror spreadseet legacy
		public double BoltLengthPrimary
		{
			// Setting the level 1 bolt length also numbers it 1 and enables it, so level 1 takes
			// part in calculations once a length is assigned.
			set
			{
				SupportParametersLevel1.SupportLevel = 1;
				SupportParametersLevel1.IsEnabled = true;
				SupportParametersLevel1.BoltLength = value;
			}
		}

		/// <summary>
		/// These setters only forward values; to read them back, use SupportParametersLevel1.
		/// </summary>
		public double InPlaneBoltSpacingPrimary
		{
			set => SupportParametersLevel1.InPlaneBoltSpacing = value;
		}

		public double OutOfPlaneBoltSpacingPrimary
		{
			set => SupportParametersLevel1.OutOfPlaneBoltSpacing = value;
		}

		public double XBoltSpacingPrimary
		{
			set => SupportParametersLevel1.XBoltSpacing = value;
		}

		public double YBoltSpacingPrimary
		{
			set => SupportParametersLevel1.YBoltSpacing = value;
		}

		public double BoltCapacityPrimary
		{
			set => SupportParametersLevel1.BoltCapacity = value;
		}

		public double BondStrengthPrimary
		{
			set => SupportParametersLevel1.BondStrength = value;
		}

		public double ExclusionRatioPrimary
		{
			set => SupportParametersLevel1.ExclusionRatio = value;
		}

        public bool HasSecondarySupport
        {
            // Of the flat setters, only this one turns level 2 on or off.
            set => SupportParametersLevel2.IsEnabled = value;
        }
        
        public double BoltLengthSecondary
		{
			set
			{
				// Numbers level 2 but does not enable it; HasSecondarySupport does that.
				SupportParametersLevel2.SupportLevel = 2;
				SupportParametersLevel2.BoltLength = value;
			}
		}

		public double InPlaneBoltSpacingSecondary
		{
			set => SupportParametersLevel2.InPlaneBoltSpacing = value;
		}

		public double OutOfPlaneBoltSpacingSecondary
		{
			set => SupportParametersLevel2.OutOfPlaneBoltSpacing = value;
		}

		public double XBoltSpacingSecondary
		{
			set => SupportParametersLevel2.XBoltSpacing = value;

		}

		public double YBoltSpacingSecondary
		{
			set => SupportParametersLevel2.YBoltSpacing = value;
		}

		public double BoltCapacitySecondary
		{
			set => SupportParametersLevel2.BoltCapacity = value;
		}

		public double BondStrengthSecondary
		{
			set => SupportParametersLevel2.BondStrength = value;
		}

		public double ExclusionRatioSecondary
		{
			set => SupportParametersLevel2.ExclusionRatio = value;
		}

		public bool IsForceCenterBolt
		{
            // forced center bolt applies to both
			set
			{
				SupportParametersLevel1.IsForceCenterBolt = value;
				SupportParametersLevel2.IsForceCenterBolt = value;
			}
		}

        // sensitivity analysis
        public bool IsCalculateSecondary
        {
            // true sweeps level 2, false sweeps level 1.
            set => SensitivitySupportLevel = value ? 2 : 1;
        }

		public double Minimum
		{
			// Minimum, Maximum and Step forward to the Sensitivity properties that the sweep
			// reads.
			set => SensitivityMinimum = value;
		}

		public double Maximum
		{
			set => SensitivityMaximum = value;
		}

		public double Step
		{
			set => SensitivityStep = value;
		}

        
    }
}

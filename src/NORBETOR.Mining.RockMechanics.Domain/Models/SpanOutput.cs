using NORBETOR.Mining.RockMechanics.Domain.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    /// <summary>
    /// Wedge or block weight, bolt layout and factor of safety across a drift's span, for each
    /// support level, all computed once in the constructor.
    /// </summary>
    public class SpanOutput
    {
        public ICollection<BoltData> BoltData { get; private set; } = new List<BoltData>();

        /// <summary>
        /// One entry for each support level 1 to 5, in order.
        /// </summary>
        public ICollection<SpanOutputParameters> OutputParameters { get; private set; } = new List<SpanOutputParameters>();

        public double TotalSafetyFactor { get; private set; }

        public ICollection<SensitivityAnalysisData> SensitivityAnalysisData { get; set; } = new List<SensitivityAnalysisData>();

        public SpanOutput(InputParameters inputParameters)
        {
            Calculate(inputParameters);
        }

        /// <summary>
        /// The section runs across the span from the left wall (X = 0) to X = span, with the roof at
        /// height 0. A 1/2 span wedge is a triangle of height span / 2 with its apex over mid-span;
        /// a 1/3 span block is a rectangle of height span / 3.
        /// </summary>
        private void Calculate(InputParameters inputParameters)
        {
            if (inputParameters == null)
            {
                return;
            }
            double span = inputParameters.SpanWidth;
            // The same conversions as ConeOutput, so weights and capacities share one unit.
            double rockBulkDensity = inputParameters.RockBulkDensity / (inputParameters.UnitSystem == UnitSystem.Metric ? 1000d : 2000d);
            double forceConvert = inputParameters.UnitSystem == UnitSystem.Metric ? 0.10197162 : 1;
            bool isWedge = inputParameters.CalculationMethod == CalculationMethod.OneHalfSpanWedge;
            double wedgeHeight = isWedge ? span / 2 : span / 3;
            double area = isWedge ? span * wedgeHeight / 2 : span * wedgeHeight;

            foreach (var supportParameters in inputParameters.SupportParameters)
            {
                var output = new SpanOutputParameters
                {
                    SupportLevel = supportParameters.SupportLevel,
                    SupportLevelString = supportParameters.SupportLevelString,
                    IsValid = supportParameters.IsEnabled
                };
                OutputParameters.Add(output);
                if (!output.IsValid)
                {
                    continue;
                }

                // One row of bolts across the span, laid out as one axis of the cone's grid and
                // moved by half the span so that X counts from the left wall.
                var bolts = new List<BoltData>();
                foreach (var x in ConeOutput.GetRectangleCoords((float)supportParameters.InPlaneBoltSpacing, (float)span, 0.5f, 0, supportParameters.IsForceCenterBolt ? 1 : 0))
                {
                    double boltX = x + span / 2;
                    // Height of the wedge's underside above the bolt, which the bolt must pass to
                    // be anchored.
                    double underside = isWedge ? wedgeHeight * (1 - Math.Abs(boltX - span / 2) / (span / 2)) : wedgeHeight;
                    var bolt = new BoltData
                    {
                        SupportLevel = supportParameters.SupportLevel,
                        X = boltX,
                        Y = supportParameters.BoltLength,
                        BoltLength = supportParameters.BoltLength,
                        BoltCapacity = supportParameters.BoltCapacity * forceConvert,
                        BondLength = Math.Max(0, supportParameters.BoltLength - underside)
                    };
                    bolt.BondStrength = bolt.BondLength * supportParameters.BondStrength * forceConvert;
                    bolt.BoltSupport = Math.Min(bolt.BondStrength, bolt.BoltCapacity);
                    if (bolt.BondLength <= 0)
                    {
                        bolt.Notes = "Warning: Bolt does not extend above wedge.";
                        bolt.BoltSupportPercentage = 0;
                    }
                    else
                    {
                        bolt.BoltSupportPercentage = bolt.BoltSupport / bolt.BoltCapacity * 100;
                    }
                    bolts.Add(bolt);
                    BoltData.Add(bolt);
                }

                output.WedgeHeight = wedgeHeight;
                output.WedgeWeight = rockBulkDensity * area * supportParameters.OutOfPlaneBoltSpacing;
                output.BoltQuantity = bolts.Count;
                output.EmbeddedLength = bolts.Sum(q => q.BondLength);
                output.SupportCapacity = bolts.Sum(q => q.BoltSupport);
                output.SafetyFactor = output.SupportCapacity / output.WedgeWeight;
                TotalSafetyFactor += output.SafetyFactor.Value;
            }
        }

        /// <summary>
        /// Builds a fresh SpanOutput for each swept value, on a deep copy of the inputs, and does
        /// not change this instance.
        /// </summary>
        public ICollection<SensitivityAnalysisData> CalculateSensitivityAnalysis(InputParameters inputParameters)
        {
            List<SensitivityAnalysisData> results = new List<SensitivityAnalysisData>();
            InputParameters modified = JsonConvert.DeserializeObject<InputParameters>(JsonConvert.SerializeObject(inputParameters));
            if (modified != null)
            {
                if (modified.SensitivityStep <= 0 || Math.Floor((modified.SensitivityMaximum - modified.SensitivityMinimum) / modified.SensitivityStep) <= 0)
                {
                    return results;
                }
                int level = modified.SensitivitySupportLevel;
                SupportParameters supportParameters = level >= 1 && level <= 5 ? modified.SupportParameters[level - 1] : null;
                // The scaled sweep keeps the inputs' ratio of out-of-plane to in-plane spacing.
                double outOfPlaneRatio = supportParameters == null ? 0 : supportParameters.OutOfPlaneBoltSpacing / supportParameters.InPlaneBoltSpacing;
                // As in the cone's sweep, a hair past the maximum from float steps still counts.
                for (double i = modified.SensitivityMinimum; i <= modified.SensitivityMaximum + modified.SensitivityStep * 1e-4; i += modified.SensitivityStep)
                {
                    if (modified.SensitivityType == Sensitivity.SpanWidth)
                    {
                        modified.SpanWidth = i;
                    }
                    else if (supportParameters != null)
                    {
                        switch (modified.SensitivityType)
                        {
                            case Sensitivity.BoltLength:
                                supportParameters.BoltLength = i;
                                break;
                            case Sensitivity.BoltCapacity:
                                supportParameters.BoltCapacity = i;
                                break;
                            case Sensitivity.BoltCellGrout:
                                supportParameters.BondStrength = i;
                                break;
                            case Sensitivity.InPlaneSpacingConstantPlateYieldPressure:
                                supportParameters.InPlaneBoltSpacing = i;
                                break;
                            case Sensitivity.OutOfPlaneBoltSpacing:
                                supportParameters.OutOfPlaneBoltSpacing = i;
                                break;
                            case Sensitivity.InPlaneSpacingScaledOutOfPlaneSpacing:
                                supportParameters.InPlaneBoltSpacing = i;
                                supportParameters.OutOfPlaneBoltSpacing = i * outOfPlaneRatio;
                                break;
                        }
                    }
                    results.Add(new SensitivityAnalysisData
                    {
                        X = i,
                        Y = new SpanOutput(modified).TotalSafetyFactor
                    });
                }
            }
            return results;
        }
    }
}

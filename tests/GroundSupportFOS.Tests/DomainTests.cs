/*
 * Checks the rock-mechanics calculations against worked examples built by Models. Each test passes
 * an InputParameters to SpanOutput or ConeOutput and compares the bolt layout, weight and safety
 * factor with values traced by hand. In the English cases the asserted weights fit tons of 2000
 * lb. The sensitivity tests sweep one input and compare points with plain runs. The last tests
 * cover unit conversion and the JSON round trip.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using Xunit;

namespace GroundSupportFOS.Tests
{
    public class DomainTests
    {
        [Fact]
        public void OneHalfSpanWedgeHoldsTheWorkedExample()
        {
            // Span 16 gives a wedge 8 high whose surface rises one per one; bolts sit half a
            // spacing in from each edge, at 2, 6, 10 and 14, so an 8-long bolt at 2 keeps 8 − 2 =
            // 6 above the wedge and one at 6 keeps 2.
            var output = new SpanOutput(Models.Span());

            Assert.Equal(new[] { 2.0, 6, 10, 14 }, output.BoltData.Select(q => q.X));
            Assert.Equal(new[] { 6.0, 2, 2, 6 }, output.BoltData.Select(q => q.BondLength));
            // Each bolt holds the lesser of capacity 12 and bond length times strength 3: 6 × 3 =
            // 18 is capped at 12, while 2 × 3 = 6 is half of capacity, the 50 percent below.
            Assert.Equal(new[] { 12.0, 6, 6, 12 }, output.BoltData.Select(q => q.BoltSupport));
            Assert.Equal(new[] { 100.0, 50, 50, 100 }, output.BoltData.Select(q => q.BoltSupportPercentage));
            Assert.All(output.BoltData, q => Assert.Equal(8, q.Y));
            Assert.Equal(5, output.OutputParameters.Count);
            var level1 = output.OutputParameters.First();
            Assert.True(level1.IsValid);
            Assert.Equal("Primary", level1.SupportLevelString);
            Assert.Equal(8, level1.WedgeHeight);
            // A 16 × 8 / 2 = 64 ft² triangle, 4 ft out of plane, at 165 lb/ft³ is 42 240 lb, or
            // 21.12 tons.
            Assert.Equal(21.12, level1.WedgeWeight.Value, 6);
            Assert.Equal(4, level1.BoltQuantity);
            // Embedded length sums the bonds 6 + 2 + 2 + 6, and capacity the supports 12 + 6 + 6 +
            // 12; 36 / 21.12 ≈ 1.705.
            Assert.Equal(16, level1.EmbeddedLength);
            Assert.Equal(36, level1.SupportCapacity);
            Assert.Equal(1.70, output.TotalSafetyFactor, 2);
            // Models enables only level 1, so the other four levels are invalid and have no safety
            // factor.
            Assert.All(output.OutputParameters.Skip(1), q =>
            {
                Assert.False(q.IsValid);
                Assert.Null(q.SafetyFactor);
            });
        }

        [Fact]
        public void ForcedCenterBoltSitsAtTheApexAndIsWarned()
        {
            // The forced centre bolt stands at the apex x = 8, where the 8-high wedge takes its
            // whole length: bond 0, while the bolts at 4 and 12 keep 4 each, 12 + 0 + 12 = 24.
            var output = new SpanOutput(Models.Span(centerBolt: true));

            Assert.Equal(new[] { 4.0, 8, 12 }, output.BoltData.Select(q => q.X));
            Assert.Equal(new[] { 4.0, 0, 4 }, output.BoltData.Select(q => q.BondLength));
            var middle = output.BoltData.ElementAt(1);
            Assert.Equal(0, middle.BoltSupportPercentage);
            Assert.Equal("Warning: Bolt does not extend above wedge.", middle.Notes);
            Assert.Equal(24 / 21.12, output.TotalSafetyFactor, 6);
        }

        [Fact]
        public void OneThirdSpanBlockHoldsTheWorkedExample()
        {
            // The block is a rectangle 16/3 high: 16 × 16/3 × 4 × 165 / 2000 = 28.16; each bolt
            // keeps 8 − 16/3 ≈ 2.67, holding 8, so four hold 32 and 32 / 28.16 ≈ 1.14.
            var output = new SpanOutput(Models.Span(CalculationMethod.OneThirdSpanBlock));

            var level1 = output.OutputParameters.First();
            Assert.Equal(16 / 3.0, level1.WedgeHeight.Value, 6);
            Assert.Equal(28.16, level1.WedgeWeight.Value, 6);
            Assert.All(output.BoltData, q => Assert.Equal(8 - 16 / 3.0, q.BondLength, 6));
            Assert.All(output.BoltData, q => Assert.Equal(8, q.BoltSupport, 6));
            Assert.Equal(1.14, output.TotalSafetyFactor, 2);
        }

        [Fact]
        public void ConeOutputLaysBoltsInsideTheExclusionRadius()
        {
            // Only the bolts at (±0.5, ±0.5) are inside the default circle; each is √0.5 ≈ 0.707
            // from the axis, where the cone is 2 − 0.707 high, leaving 0.707 of a 2-long bolt.
            // That bond holds 7.07, so capacity 5 rules: four bolts give 20.
            var input = Models.Cone();
            var output = new ConeOutput(input);

            Assert.Equal(8 * Math.PI / 3, output.Weight, 4);
            Assert.Equal(4, output.DataFrames.Count);
            Assert.All(output.DataFrames, q => Assert.Equal(0.5, Math.Abs(q.X), 4));
            Assert.All(output.DataFrames, q => Assert.Equal(Math.Sqrt(2) / 2, q.BondLength, 4));
            Assert.Equal(20, output.SupportCapacity, 4);
            Assert.Equal(20 / (8 * Math.PI / 3), output.FactorOfSafety, 4);

            // The level's own exclusion ratio widens the circle that bolts may stand in.
            input.SupportParametersLevel1.ExclusionRatio = 0.2;
            // Ratio 0.2 admits the eight bolts √2.5 ≈ 1.58 from the axis besides the four inner
            // ones; the corners at about 2.12 stay out.
            Assert.Equal(12, new ConeOutput(input).DataFrames.Count);
        }

        [Fact]
        public void ConeLayoutPastThreeThousandBoltsGivesNoDataFrames()
        {
            // A 100-wide cone at spacing 1 covers about π × 50² ≈ 7 850 grid points.
            var input = Models.Cone();
            input.ConeDiameter = 100;

            var output = new ConeOutput(input);

            Assert.Null(output.DataFrames);
            Assert.Equal(0, output.FactorOfSafety);
        }

        [Fact]
        public void SpanSensitivitySweepsTheChosenInput()
        {
            var input = Models.Span();
            input.SensitivityType = Sensitivity.BoltLength;
            input.SensitivitySupportLevel = 1;
            input.SensitivityMinimum = 6;
            input.SensitivityMaximum = 10;
            input.SensitivityStep = 2;

            // Level 1's bolt length goes 6, 8, 10; afterwards the input must be back at 8.
            var data = new SpanOutput(input).CalculateSensitivityAnalysis(input);

            Assert.Equal(new[] { 6.0, 8, 10 }, data.Select(q => q.X));
            Assert.Equal(new SpanOutput(Models.Span()).TotalSafetyFactor, data.ElementAt(1).Y, 6);
            Assert.True(data.First().Y < data.Last().Y);
            Assert.Equal(8, input.SupportParametersLevel1.BoltLength);

            // In-plane spacing 8 with the out-of-plane spacing scaled alike: bolts at 4 and 12
            // hold 24 of a 42.24 slice.
            input.SensitivityType = Sensitivity.InPlaneSpacingScaledOutOfPlaneSpacing;
            input.SensitivityMinimum = 4;
            input.SensitivityMaximum = 8;
            input.SensitivityStep = 4;
            data = new SpanOutput(input).CalculateSensitivityAnalysis(input);
            Assert.Equal(24 / 42.24, data.Last().Y, 6);

            input.SensitivityStep = 5;
            // A step of 5 that does not divide the range 4 to 8 gives no points at all, not the
            // lone point at 4.
            Assert.Empty(new SpanOutput(input).CalculateSensitivityAnalysis(input));
        }

        [Fact]
        public void ConeSensitivitySweepsTheDiameter()
        {
            var input = Models.Cone();
            input.SensitivityType = Sensitivity.IntersectionDiameter;
            input.SensitivitySupportLevel = 1;
            input.SensitivityMinimum = 3;
            input.SensitivityMaximum = 5;
            input.SensitivityStep = 1;

            var data = new ConeOutput(input).CalculateSensitivityAnalysis(input);

            Assert.Equal(new[] { 3.0, 4, 5 }, data.Select(q => q.X));
            Assert.Equal(new ConeOutput(Models.Cone()).FactorOfSafety, data.ElementAt(1).Y, 4);

            input.SensitivityStep = 0;
            // A step of 0 gives an empty sweep.
            Assert.Empty(new ConeOutput(input).CalculateSensitivityAnalysis(input));

            // A spacing sweep from zero: no bolts at zero spacing, then the worked cone.
            input.SensitivityType = Sensitivity.XBoltSpacing;
            input.SensitivityMinimum = 0;
            input.SensitivityMaximum = 1;
            input.SensitivityStep = 1;
            // The sweep runs on a task with a 10-second wait, so that a hang at zero spacing fails
            // the test rather than blocking the run; Y is cast to float to match the expected
            // array.
            var sweep = System.Threading.Tasks.Task.Run(() => new ConeOutput(input).CalculateSensitivityAnalysis(input));
            Assert.True(sweep.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { 0, new ConeOutput(Models.Cone()).FactorOfSafety }, sweep.Result.Select(q => (float)q.Y));
        }

        [Fact]
        public void UnitConversionRoundTripKeepsTheValues()
        {
            var input = Models.Span();

            // A second ConvertToMetric must change nothing: a single ConvertToImperial afterwards
            // has to give back 165, 16, 12 and 3.
            input.ConvertToMetric();
            Assert.Equal(UnitSystem.Metric, input.UnitSystem);
            Assert.Equal(165 * InputParameters.densityConvert, input.RockBulkDensity, 6);
            Assert.Equal(8 / InputParameters.lengthConvert, input.SupportParametersLevel1.BoltLength, 6);
            input.ConvertToMetric();

            input.ConvertToImperial();
            Assert.Equal(UnitSystem.English, input.UnitSystem);
            Assert.Equal(165, input.RockBulkDensity, 9);
            Assert.Equal(16, input.SpanWidth, 9);
            Assert.Equal(12, input.SupportParametersLevel1.BoltCapacity, 9);
            Assert.Equal(3, input.SupportParametersLevel1.BondStrength, 9);
        }

        [Fact]
        public void MetricSpanIsWeighedInTonnes()
        {
            // 2 t/m³ over a 6 m span: a wedge of height 3, bolts at 1, 3 and 5 with bond lengths
            // 3, 1 and 3; capacity 100 kN and bond 50 kN/m become tonnes.
            var input = Models.Span();
            input.UnitSystem = UnitSystem.Metric;
            input.RockBulkDensity = 2000;
            input.SpanWidth = 6;
            var level = input.SupportParametersLevel1;
            level.BoltLength = 4;
            level.InPlaneBoltSpacing = 2;
            level.OutOfPlaneBoltSpacing = 2;
            level.BoltCapacity = 100;
            level.BondStrength = 50;

            // The slice is 6 × 3 / 2 = 9 m² by 2 m at 2 t/m³, 36 t; outer bolts hold min(100, 3 ×
            // 50) = 100 kN, the middle one 1 × 50, each turned to tonnes by 0.10197162.
            var output = new SpanOutput(input);

            Assert.Equal(new[] { 1.0, 3, 5 }, output.BoltData.Select(q => q.X));
            Assert.Equal(36, output.OutputParameters.First().WedgeWeight.Value, 9);
            Assert.Equal(50 * 0.10197162, output.BoltData.ElementAt(1).BoltSupport, 9);
            Assert.Equal((2 * 100 + 50) * 0.10197162 / 36, output.TotalSafetyFactor, 9);

            // 3.6 m at 0.9 m: the fourth bolt's float step lands a hair past the margin.
            input.SpanWidth = 3.6;
            level.InPlaneBoltSpacing = 0.9;
            // The bolts are expected at 0.45, 1.35, 2.25 and 3.15.
            Assert.Equal(4, new SpanOutput(input).BoltData.Count());
        }

        [Fact]
        public void ProjectFileRoundTripKeepsTheInputs()
        {
            var input = Models.Cone();
            input.ProjectName = "Drift 7";
            input.SupportParametersLevel1.ExclusionRatio = 0.3;

            // SupportLevelString must stay out of the JSON, while ExclusionRatio and the IsEnabled
            // flags must survive so the read inputs give the same factor of safety.
            string json = JsonConvert.SerializeObject(input);
            var read = JsonConvert.DeserializeObject<InputParameters>(json);

            Assert.DoesNotContain("SupportLevelString", json);
            Assert.Equal(CalculationMethod.ConeSupport, read.CalculationMethod);
            Assert.Equal("Drift 7", read.ProjectName);
            Assert.Equal(0.3, read.SupportParametersLevel1.ExclusionRatio);
            Assert.True(read.SupportParametersLevel1.IsEnabled);
            Assert.False(read.SupportParametersLevel2.IsEnabled);
            Assert.Equal(new ConeOutput(input).FactorOfSafety, new ConeOutput(read).FactorOfSafety);
        }
    }
}

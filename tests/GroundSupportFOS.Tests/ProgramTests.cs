/*
 * Exercises the program's view models and services without a window: input validation messages,
 * the cone exclusion-ratio check, the sensitivity option lists and ranges, the span chart
 * geometry, output figures from span and cone results, and the recent-projects store. Each test
 * builds its own inputs, either from a fresh InputParametersViewModel or from the Models helpers.
 * Shared setup is limited to the AppServices registration in the constructor. The recent-projects
 * test points XDG_CONFIG_HOME at a temporary folder and restores the old value afterwards.
 */
using System;
using System.IO;
using System.Linq;
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.WPF.Services;
using NORBETOR.Mining.RockMechanics.WPF.ViewModels;
using Xunit;

namespace GroundSupportFOS.Tests
{
    /// <summary>
    /// The program's view models and services that run without WPF.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the services are registered again before
        /// every test.
        /// </summary>
        public ProgramTests()
        {
            AppServices.Register();
        }

        [Fact]
        public void InputValidationReportsEachBadInput()
        {
            var inputs = new InputParametersViewModel(null);
            // A fresh view model with default inputs reports the empty string, not null.
            Assert.Equal("", inputs.Error);

            inputs.RockBulkDensity = -1;
            inputs.SpanWidth = 0;
            // Turning off level 1 leaves no enabled level, so by default only level 1 is on.
            inputs.SupportParametersLevel1ViewModel.IsEnabled = false;

            // Error gathers every message at once, which is why each is checked with Contains.
            Assert.Contains("The Rock Bulk Density input must be greater than zero.", inputs.Error);
            Assert.Contains("The Span Width input must be greater than zero.", inputs.Error);
            Assert.Contains("At least one support level must be enabled.", inputs.Error);

            // Under the cone method the span is not checked, but the intersection diameter is.
            inputs.CalculationMethod = CalculationMethod.ConeSupport;
            inputs.ConeDiameter = 0;
            // The bad span width of 0 is still set, yet its message drops out under the cone
            // method.
            Assert.DoesNotContain("Span Width", inputs.Error);
            Assert.Contains("The Intersection Diameter input must be greater than zero.", inputs.Error);
        }

        [Fact]
        public void ConeExclusionRatioMustLeaveRoomInTheIntersection()
        {
            var inputs = new InputParametersViewModel(null);
            var level = inputs.SupportParametersLevel1ViewModel;
            // With diameter 6 and spacing 6 the span method reports nothing, because the ratio
            // check applies only once the cone method is chosen.
            inputs.ConeDiameter = 6;
            level.XBoltSpacing = 6;
            Assert.Equal("", inputs.Error);

            inputs.CalculationMethod = CalculationMethod.ConeSupport;

            // The indexer reports the message against XBoltSpacing, and the text quotes the
            // default ratio of 0.5.
            Assert.StartsWith("The exclusion ratio (Primary)  of 0.5 is too high", level[nameof(level.XBoltSpacing)]);
            Assert.Contains("should be below 6.00", inputs.Error);
            // At ratio 0.4 the same spacing of 6 passes, which clears both the property message
            // and Error.
            level.ExclusionRatio = 0.4;
            Assert.Equal("", inputs.Error);
        }

        [Fact]
        public void SensitivityOptionsRangeAndTitleFollowTheMethod()
        {
            var model = new InputParametersViewModel(null).Model;
            var output = new SpanOutput(model);
            var sensitivity = new SensitivityAnalysisViewModel();

            // As MainViewModel does: load, sweep once the range is valid, then load the points.
            sensitivity.LoadChartFromModel(model, output, null);
            // The span method offers seven variables and starts on span width, with range 8 to 24,
            // step 1 and no level picker.
            Assert.Equal(7, sensitivity.ListOptions.Count);
            Assert.Equal(Sensitivity.SpanWidth, sensitivity.SelectedItem.Sensitivity);
            Assert.False(sensitivity.ShowSupportLevelOptions);
            Assert.Equal((8.0, 24.0, 1.0), (sensitivity.Minimum, sensitivity.Maximum, sensitivity.Step));
            Assert.Equal("", sensitivity.Error);
            // Data stays empty until the sweep is stored on the output and the chart is loaded
            // again. From 8 to 24 at step 1 there are (24 - 8) / 1 + 1 = 17 points.
            output.SensitivityAnalysisData = output.CalculateSensitivityAnalysis(model);
            sensitivity.LoadChartFromModel(model, output, null);
            Assert.Equal(17, sensitivity.Data.Count);
            Assert.Equal("Span width, ft", sensitivity.XAxisTitle);

            // Bolt capacity belongs to a support level, so picking it shows the level options and
            // the title names the level.
            sensitivity.SelectedItem = sensitivity.ListOptions.Single(q => q.Sensitivity == Sensitivity.BoltCapacity);
            Assert.True(sensitivity.ShowSupportLevelOptions);
            sensitivity.LoadChartFromModel(model, output, null);
            Assert.Equal("Bolt capacity (Primary), ton", sensitivity.XAxisTitle);

            sensitivity.Maximum = sensitivity.Minimum;
            Assert.Contains("The maximum input value must be greater than the minimum input value.", sensitivity.Error);
            // A range of 1 with a step of 2 is also rejected.
            sensitivity.Maximum = sensitivity.Minimum + 1;
            sensitivity.Step = 2;
            Assert.Contains("The range and step values are not valid for calculation.", sensitivity.Error);
            // With no level left enabled the title names none.
            model.SupportParametersLevel1.IsEnabled = false;
            // The support options are reloaded after the model change. With no level enabled, the
            // title carries no level name.
            sensitivity.LoadSupportOptions();
            sensitivity.LoadChartFromModel(model, output, null);
            Assert.Equal("Bolt capacity, ton", sensitivity.XAxisTitle);

            model.CalculationMethod = CalculationMethod.ConeSupport;
            sensitivity.LoadListOptions();
            // The cone list has six options led by intersection diameter and no span width, and
            // its range resets to 12 to 38.
            Assert.Equal(new[] { Sensitivity.IntersectionDiameter, Sensitivity.BoltLength, Sensitivity.XBoltSpacing, Sensitivity.YBoltSpacing, Sensitivity.BoltCapacity, Sensitivity.BoltCellGrout },
                sensitivity.ListOptions.Select(q => q.Sensitivity));
            Assert.Equal((12.0, 38.0), (sensitivity.Minimum, sensitivity.Maximum));
        }

        [Fact]
        public void SpanChartDrawsTheSectionAndColoursBoltsByLevel()
        {
            // Models.Span gives a 16 ft span. Level 2 is added here with spacing 8 and length 10.
            var input = Models.Span();
            input.SupportParametersLevel2.IsEnabled = true;
            input.SupportParametersLevel2.BoltLength = 10;
            input.SupportParametersLevel2.InPlaneBoltSpacing = 8;
            input.SupportParametersLevel2.OutOfPlaneBoltSpacing = 8;
            input.SupportParametersLevel2.BoltCapacity = 20;
            input.SupportParametersLevel2.BondStrength = 4;
            var chart = new SpanChartViewModel();

            chart.LoadChartFromModel(input, new SpanOutput(input));

            // The walls drop 8 below the back at x = 0 and x = 16.
            Assert.Equal(new[] { (0.0, -8.0), (0, 0), (16, 0), (16, -8) }, chart.WallPoints.Select(q => (q.X, q.Y)));
            // The half-span wedge rises to its apex at mid-span, 8 above the back.
            Assert.Equal(new[] { (0.0, 0.0), (8, 8), (16, 0) }, chart.WedgePoints.Select(q => (q.X, q.Y)));
            Assert.Equal(Enumerable.Range(1, 6), chart.ChartDataPoints.Select(q => q.Index));
            // Bolts start half a spacing from the wall. Level 1 at spacing 4 gives 2, 6, 10 and
            // 14, and level 2 at spacing 8 gives 4 and 12.
            Assert.Equal(new[] { 2.0, 6, 10, 14, 4, 12 }, chart.ChartDataPoints.Select(q => q.X));
            // Level 2 bolts stand at 10, their bolt length.
            Assert.Equal(new[] { 8.0, 8, 8, 8, 10, 10 }, chart.ChartDataPoints.Select(q => q.Y));
            // Each level has its own colour, so the six points show exactly two.
            Assert.Equal(new[] { "#FFE41A1C", "#FF377EB8" }, chart.ChartDataPoints.Select(q => q.Color).Distinct());

            input.CalculationMethod = CalculationMethod.OneThirdSpanBlock;
            chart.LoadChartFromModel(input, new SpanOutput(input));
            // The one-third span block is a rectangle of height 16 / 3, a third of the span.
            Assert.Equal(new[] { (0.0, 0.0), (0, 16 / 3.0), (16, 16 / 3.0), (16, 0) }, chart.WedgePoints.Select(q => (q.X, q.Y)));
        }

        [Fact]
        public void OutputFiguresComeFromEitherOutput()
        {
            var input = Models.Span();
            var span = new OutputParametersViewModel(new SpanOutput(input));
            // Four bolts give 36 of capacity against a wedge load of 21.12, a factor of about
            // 1.70.
            Assert.Equal((4.0, 16.0, 36.0), (span.BoltQuantity, span.EmbeddedLength, span.SupportCapacity));
            Assert.Equal(36 / 21.12, span.SafetyFactor, 9);
            Assert.False(span.HasMultipleSupportLevels);

            input.SupportParametersLevel2.IsEnabled = true;
            input.SupportParametersLevel2.InPlaneBoltSpacing = 4;
            // Enabling a second level with a spacing is enough for the output to count multiple
            // levels.
            Assert.True(new OutputParametersViewModel(new SpanOutput(input)).HasMultipleSupportLevels);

            var cone = new OutputParametersViewModel(new ConeOutput(Models.Cone()));
            Assert.Equal(4, cone.BoltQuantity);
            Assert.Equal(20, cone.SupportCapacity, 4);
            // The cone load is 8π/3 ≈ 8.38, so 20 of capacity gives a factor of about 2.39.
            Assert.Equal(20 / (8 * Math.PI / 3), cone.SafetyFactor, 4);
            Assert.False(cone.HasMultipleSupportLevels);
        }
    }

    public class RecentProjectsTests
    {
        [Fact]
        public void RecentProjectsAreKeptNewestFirstAcrossRuns()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // The store writes under XDG_CONFIG_HOME. A temporary folder holds the file here, and
            // the finally block restores the variable and deletes the folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            try
            {
                var recent = new RecentProjects();
                recent.AddToRecentProjects(new RecentProject { Location = "/p/a.rmcalc", LastOpened = new DateTime(2026, 1, 1) });
                recent.AddToRecentProjects(new RecentProject { Location = "/p/b.rmcalc", LastOpened = new DateTime(2026, 1, 2) });
                // Adding a.rmcalc again moves it to the front with its newer date instead of
                // making a second entry.
                recent.AddToRecentProjects(new RecentProject { Location = "/p/a.rmcalc", LastOpened = new DateTime(2026, 1, 3) });

                // A new instance reads the saved file, so the list outlasts the object that wrote
                // it.
                var again = new RecentProjects().GetRecentProjects();
                Assert.Equal(new[] { "/p/a.rmcalc", "/p/b.rmcalc" }, again.Select(q => q.Location));
                Assert.Equal(new DateTime(2026, 1, 3), again[0].LastOpened);
                Assert.True(File.Exists(Path.Combine(folder, "GroundSupportFOS", "RecentProjects.json")));

                // Removal is by location and is saved at once, since a fresh instance no longer
                // sees b.
                recent.RemoveFromRecentProjects("/p/b.rmcalc");
                Assert.Equal(new[] { "/p/a.rmcalc" }, new RecentProjects().GetRecentProjects().Select(q => q.Location));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before);
                Directory.Delete(folder, true);
            }
        }
    }
}

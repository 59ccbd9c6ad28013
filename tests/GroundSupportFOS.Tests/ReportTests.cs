/*
 * Renders complete HTML reports for a span case and a cone case. It checks the title, the method
 * citation, the figures rounded to two places, the optional bolt table and the embedded styles and
 * scripts.
 */
using NORBETOR.Mining.RockMechanics.Domain.Models;
using NORBETOR.Mining.RockMechanics.Domain.Report;
using Xunit;

namespace GroundSupportFOS.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Fills only the output that matches the calculation method and leaves the other null. The
        /// flag decides whether the bolt data table is included.
        /// </summary>
        private static string Render(InputParameters input, bool boltTable)
        {
            return new Report
            {
                Model = new ReportModel
                {
                    ApplicationName = "Calculator",
                    InputParameters = input,
                    SpanOutput = input.CalculationMethod == NORBETOR.Mining.RockMechanics.Domain.Enums.CalculationMethod.ConeSupport ? null : new SpanOutput(input),
                    ConeOutput = input.CalculationMethod == NORBETOR.Mining.RockMechanics.Domain.Enums.CalculationMethod.ConeSupport ? new ConeOutput(input) : null,
                    ReportConfig = new ReportConfig { IncludeBoltDataTable = boltTable }
                }
            }.GenerateString();
        }

        [Fact]
        public void SpanReportShowsTheLevelFiguresAndBoltTable()
        {
            string html = Render(Models.Span(centerBolt: true), boltTable: true);

            Assert.Contains("<title>Calculator</title>", html);
            Assert.Contains("1/2 Span Wedge (Pakalnis, 2008)", html);
            // 21.12 is the wedge load of Models.Span, the same figure the output view model uses.
            Assert.Contains(">21.12<", html);
            Assert.Contains(">1.14<", html);
            Assert.Contains("Calculated bolt data", html);
            Assert.Contains("Warning: Bolt does not extend above wedge.", html);
            // The styles and libraries are written inline, so the page needs no other files.
            Assert.Contains(".bg-custom", html);
            Assert.Contains("Bootstrap v4.6.2", html);
            Assert.Contains("jQuery v3.4.1", html);
        }

        [Fact]
        public void ConeReportShowsWeightAndFactorWithoutBoltTable()
        {
            string html = Render(Models.Cone(), boltTable: false);

            Assert.Contains("Intersection Support (Pakalnis, 2014)", html);
            // 8.38 and 2.39 are 8π/3 and 20 divided by that load, rounded to two places.
            Assert.Contains(">8.38<", html);
            Assert.Contains(">2.39<", html);
            // With the flag off, the bolt data section is left out entirely.
            Assert.DoesNotContain("Calculated bolt data", html);
        }
    }
}

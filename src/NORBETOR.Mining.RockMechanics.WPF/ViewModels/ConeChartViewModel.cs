using NORBETOR.Mining.RockMechanics.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    /// <summary>
    /// A view model for the cone chart view.
    /// </summary>
    public class ConeChartViewModel : RockMechanicsBaseViewModel
    {
        #region Properties

        public string ChartXAxisTitle { get; set; }
        public string ChartYAxisTitle { get; set; }
        public string ChartZAxisTitle { get; set; }

        /// <summary>
        /// Gets or sets the min point of the 3D chart axis.
        /// </summary>
        public double AxisMin { get; set; }

        /// <summary>
        /// Gets or sets the maximum point of the 3D chart axis.
        /// </summary>
        public double AxisMax { get; set; }

        /// <summary>
        /// Gets or sets the height of the 3D chart.
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Gets or sets the radius of the 3D chart.
        /// </summary>
        public float Radius { get; set; }

        /// <summary>
        /// Gets or sets the inner radius of the 3D chart.
        /// </summary>
        public float InnerRadius { get; set; }

        /// <summary>
        /// Gets or sets the gradient to derive the box data color from.
        /// </summary>
        public LinearGradientBrush Gradient { get; set; }

        private double scaleMin;
        private double scaleMax;

        public double ScaleStep1 { get { return scaleMin; } }
        /// <summary>
        /// Each inner step adds a fifth of the range to the minimum, so with a minimum of 0 and a
        /// maximum of 30 the six labels read 0, 6, 12, 18, 24 and 30. When minimum equals maximum
        /// every step shows that one value.
        /// </summary>
        public double ScaleStep2 { get { return scaleMin == scaleMax ? scaleMax : (((scaleMax - scaleMin) / 5) * 1) + scaleMin; } }
        public double ScaleStep3 { get { return scaleMin == scaleMax ? scaleMax : (((scaleMax - scaleMin) / 5) * 2) + scaleMin; } }
        public double ScaleStep4 { get { return scaleMin == scaleMax ? scaleMax : (((scaleMax - scaleMin) / 5) * 3) + scaleMin; } }
        public double ScaleStep5 { get { return scaleMin == scaleMax ? scaleMax : (((scaleMax - scaleMin) / 5) * 4) + scaleMin; } }
        public double ScaleStep6 { get { return scaleMax; } }

        /// <summary>
        /// Gets or sets the list of points which will be displayed on the 3D chart.
        /// </summary>
        public IList<BoltDataItem> Points { get; set; } = new List<BoltDataItem>();
        #endregion

        #region Constructors

        /// <summary>
        /// The gradient runs red at offset 0, yellow at one third and blue at 1, so a bolt load of
        /// zero maps to red and a load equal to the scale maximum maps to blue.
        /// </summary>
        public ConeChartViewModel()
        {
            // Initialize the properties with default values
            Gradient = new LinearGradientBrush
            {
                StartPoint = new System.Windows.Point(0, 0),
                EndPoint = new System.Windows.Point(1, 1),
                GradientStops = new GradientStopCollection()
                {
                    new GradientStop(Color.FromArgb(255, 255, 0, 0), 0),
                    new GradientStop(Color.FromArgb(255, 255, 255, 0), 0.3333333333333333),
                    new GradientStop(Color.FromArgb(255, 0, 0, 255), 1)
                }
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the 3D chart from an input and output model.
        /// </summary>
        /// <param name="input">The input model to create the 3D chart from.</param>
        /// <param name="output">The output model to create the 3D chart from.</param>
        public void LoadChartFromModel(InputParameters input, ConeOutput output)
        {
            // Set the chart axis titles
            ChartXAxisTitle = (input.UnitSystem == Domain.Enums.UnitSystem.English) ? "x (ft)" : "x (m)";
            // The titles depend only on the unit system: English gives feet, and any other value,
            // Metric included, gives metres.
            ChartYAxisTitle = (input.UnitSystem == Domain.Enums.UnitSystem.English) ? "y (ft)" : "y (m)";
            ChartZAxisTitle = (input.UnitSystem == Domain.Enums.UnitSystem.English) ? "z (ft)" : "z (m)";

            RaisePropertyChanged(nameof(ChartXAxisTitle));
            RaisePropertyChanged(nameof(ChartYAxisTitle));
            RaisePropertyChanged(nameof(ChartZAxisTitle));

            // Set the height, radius, and inner radius
            Height = output.Height;
            // The cone diameter is halved to give the outer radius, and the exclusion distance is
            // taken off that to give the inner radius. For a diameter of 25 and an exclusion
            // distance of 5, the radius is 12.5 and the inner radius is 7.5.
            Radius = (float)input.ConeDiameter / 2;
            InnerRadius = Radius - output.ExclusionDistance;

            // Create the points data collection
            Points = new List<BoltDataItem>();

            // Exit if no properties are enabled
            if (!(input.SupportParameters.Any(q => q.IsEnabled)))
            {
                // On this early exit Points has been replaced by an empty list and announced; the
                // scale and axis values keep whatever the previous load set.
                RaisePropertyChanged(nameof(Points));
                return;
            }

            // Find the min/max property
            scaleMin = 0;
            // The scale minimum is always zero and the maximum is the largest bolt capacity over
            // the enabled levels. Max is safe here because the check above guarantees at least one
            // enabled level.
            scaleMax = input.SupportParameters.Where(q => q.IsEnabled).Max(q => q.BoltCapacity);

            // Convert the scale max from kilonewtons to tonnes for metric unit systems
            if (input.UnitSystem == Domain.Enums.UnitSystem.Metric)
            {
                // In the metric branch the maximum is multiplied by about 0.102, so 100 becomes
                // roughly 10.2. The bolt support values coloured below are not converted, so both
                // must already share the same unit for the offsets to line up with the scale.
                scaleMax *= 0.10197161883115768;
            }

            // Loop the data frames
            var tempIndex = 0;
            // Frames are ordered by support level, then X, then Y, so each point's Index is stable
            // for the same output. It counts from 1.
            foreach (var tempData in output.DataFrames.OrderBy(q => q.SupportLevel).ThenBy(q => q.X).ThenBy(q => q.Y))
            {
                // Increment the temp index count
                tempIndex += 1;

                // Get the relative color from the gradient by the bolt support
                var tempOffset = (scaleMax != 0) ? (tempData.BoltSupport - scaleMin) / scaleMax : 0;
                // The offset is the bolt support over the scale maximum, which equals its share of
                // the range because the minimum is zero. A scale maximum of zero gives offset 0,
                // the first stop's colour. Offsets outside 0..1 are clamped to the end stops.
                var tempColor = GetColorByOffset(Gradient.GradientStops, tempOffset).ToString();

                // Add to the point list
                Points.Add(new BoltDataItem() { Index = tempIndex, Color = tempColor, BoltData = tempData });
            }

            // The axis half-width is the larger of the cone radius and the longest enabled bolt.
            // This keeps the axes symmetric about zero and wide enough to hold both.
            var tempMax = (float)input.SupportParameters.Where(q => q.IsEnabled).Max(q => q.BoltLength);
            var tempMaxBoltAbsolute = Math.Max(Radius, tempMax);

            AxisMin = -tempMaxBoltAbsolute;
            AxisMax = tempMaxBoltAbsolute;

            // The scale steps are computed properties, so they must be announced explicitly after
            // scaleMin and scaleMax change, or the legend keeps showing old values.
            RaisePropertyChanged(nameof(ScaleStep1));
            RaisePropertyChanged(nameof(ScaleStep2));
            RaisePropertyChanged(nameof(ScaleStep3));
            RaisePropertyChanged(nameof(ScaleStep4));
            RaisePropertyChanged(nameof(ScaleStep5));
            RaisePropertyChanged(nameof(ScaleStep6));
            RaisePropertyChanged(nameof(AxisMin));
            RaisePropertyChanged(nameof(AxisMax));
            RaisePropertyChanged(nameof(Points));
        }

        /// <summary>
        /// Gets the color from a gradient stop collection at a specific offset (0.0 - 1.0)
        /// </summary>
        /// <param name="collection">The gradient collection.</param>
        /// <param name="offset">A relative value (0.0 - 1.0) of where to retrieve the color.</param>
        private Color GetColorByOffset(GradientStopCollection collection, double offset)
        {
            // Sort the array by offset
            var tempColors = collection.OrderBy(x => x.Offset).ToArray();

            // Check trivial case - smaller than first stop
            if (offset <= 0)
                return tempColors[0].Color;

            // Check trivial case - greater than last stop
            if (offset >= 1)
                return tempColors[tempColors.Length - 1].Color;

            // Find matching colors
            GradientStop gradFrom = tempColors[0];
            // A stop at or past the offset always exists here, because offsets of 1 or more
            // returned early and the last stop of this gradient sits at 1.
            GradientStop gradTo = null;

            foreach (GradientStop grad in tempColors)
            {
                if (grad.Offset >= offset)
                {
                    gradTo = grad;
                    break;
                }
                // gradFrom becomes the last stop below the offset, so the pair found is the two
                // stops that bracket it.
                gradFrom = grad;
            }

            // Get relative offset (distance between the two stops)
            offset = Math.Round(((offset - gradFrom.Offset) / (gradTo.Offset - gradFrom.Offset)), 2);

            // Lerp colors
            byte resultA = (byte)(((gradTo.Color.A - gradFrom.Color.A) * offset) + gradFrom.Color.A);
            // The offset within the segment is rounded to two decimals, so colours step in
            // hundredths of a segment. For example, an offset of 0.5 between the stops at 1/3 and
            // 1 gives 0.25, and red becomes 255 - 255 × 0.25, truncated to 191.
            byte resultR = (byte)(((gradTo.Color.R - gradFrom.Color.R) * offset) + gradFrom.Color.R);
            byte resultG = (byte)(((gradTo.Color.G - gradFrom.Color.G) * offset) + gradFrom.Color.G);
            byte resultB = (byte)(((gradTo.Color.B - gradFrom.Color.B) * offset) + gradFrom.Color.B);

            return System.Windows.Media.Color.FromArgb(resultA, resultR, resultG, resultB);
        }

        #endregion
    }
}

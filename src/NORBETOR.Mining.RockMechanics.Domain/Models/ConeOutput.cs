/*
 * Estimates how well rock bolts hold up a cone-shaped rock block. The constructor runs Calculate,
 * which derives the cone's height, angle and weight from the inputs and builds a ConeBoltPattern
 * for each enabled support level. It then lays each pattern out as a grid of bolt positions
 * clipped to a circle, and scores each bolt by how far it reaches past the cone surface. Summed
 * bolt support divided by weight gives FactorOfSafety. CalculateSensitivityAnalysis repeats the
 * whole construction on a copy of the inputs while sweeping one value.
 */
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORBETOR.Mining.RockMechanics.Domain.Models
{
    /// <summary>
    /// Results have private setters and are fixed once the constructor returns;
    /// SensitivityAnalysisData is the only one callers can set.
    /// </summary>
    public class ConeOutput
    {
        public float Weight { get; private set; }

        public float Height { get; private set; }

        public float Theta { get; private set; }

        public float ExclusionDistance { get; private set; }

        public float SupportCapacity { get; private set; }

        public float FactorOfSafety { get; private set; }

        /// <summary>
        /// Holds one pattern per enabled support level, added in level order.
        /// </summary>
        public ICollection<ConeBoltPattern> BoltPatterns { get; private set; } = new List<ConeBoltPattern>();

        public int NumberOfBolts { get; private set; }

        /// <summary>
        /// Calculate replaces this list, and it becomes null when any pattern has more than 3000
        /// candidate positions.
        /// </summary>
        public ICollection<BoltData> DataFrames { get; private set; } = new List<BoltData>();

        public ICollection<SensitivityAnalysisData> SensitivityAnalysisData { get; set; } = new List<SensitivityAnalysisData>();

        /// <summary>
        /// A null input leaves every result at its default: zero, or an empty list.
        /// </summary>
        public ConeOutput(InputParameters inputParameters)
        {
            Calculate(inputParameters);
        }

        private void Calculate(InputParameters inputParameters)
        { 
            if (inputParameters != null)
            {
                float diameter = (float)inputParameters.ConeDiameter;
                // Height equals the cone radius, so the half-angle is 45 degrees: diameter 4 gives
                // Height 2 and Theta atan(2/2) ≈ 0.785 rad.
                Height = (float)inputParameters.ConeDiameter / 2;
                double rockBulkDensity = inputParameters.RockBulkDensity;
                // Density is divided by 1000 for metric and by 2000 otherwise before it multiplies
                // the volume.
                if (inputParameters.UnitSystem == UnitSystem.Metric)
                {
                    rockBulkDensity = rockBulkDensity / 1000d;
                }                
                else
                {
                    rockBulkDensity = rockBulkDensity / 2000d;
                }

                // Cone volume is π r² H / 3; for diameter 4 that is π·4·2/3 ≈ 8.38.
                float volume = (float)(Math.PI * Math.Pow((double)diameter / 2, 2) * Height * (1d / 3d));
                Theta = (float)Math.Atan((double)diameter / 2 / Height);
                Weight = volume * (float)rockBulkDensity;
                // SupportParameters lists all five levels; only the enabled ones become patterns.
                var list = inputParameters.SupportParameters.Where(q => q.IsEnabled).ToList();
                foreach (var supportParameters in list)
                {
                    // Each pattern covers a square as wide as the cone, centred on the axis. A
                    // forced centre bolt sets the centre flag to 1 on both axes, which puts a bolt
                    // at 0.
                    var pattern = new ConeBoltPattern
                    {
                        SupportLevel = supportParameters.SupportLevel,
                        CenterX = supportParameters.IsForceCenterBolt ? 1 : 0,
                        CenterY = supportParameters.IsForceCenterBolt ? 1 : 0,
                        Diameter = inputParameters.ConeDiameter,
                        XSpacing = (float)supportParameters.XBoltSpacing,
                        YSpacing = (float)supportParameters.YBoltSpacing,
                        ExtentX = (float)inputParameters.ConeDiameter,
                        ExtentY = (float)inputParameters.ConeDiameter,
                        OffsetX = 0,
                        OffsetY = 0,
                        BoltLength = (float)supportParameters.BoltLength,
                        BoltStrength = (float)supportParameters.BoltCapacity,
                        BondStrength = (float)supportParameters.BondStrength,
                        ExclusionRatio = (float)supportParameters.ExclusionRatio
                    };
                    // Metric strengths are scaled by a fixed factor; other unit systems keep the
                    // values as entered.
                    if (inputParameters.UnitSystem == UnitSystem.Metric)
                    {
                        pattern.BoltStrength = pattern.BoltStrength * 0.10197162f;
                        pattern.BondStrength = pattern.BondStrength * 0.10197162f;
                    }
                    BoltPatterns.Add(pattern);
                }
                // only run calculations if bolt patterns exist
                if (!BoltPatterns.Any())
                    return;
                // The guard above matters here, because Enumerable.Min throws on an empty
                // sequence.
                ExclusionDistance = GetExclusionDistance();
                // When this is null, SupportCapacity and FactorOfSafety stay 0.
                DataFrames = FilterAndConcatDfs();
                if (DataFrames != null)
                {
                    // AddBoltStats fills BoltSupport, so it must run before the sum.
                    AddBoltStats(DataFrames);
                    SupportCapacity = (float)DataFrames.Sum(q => q.BoltSupport);
                    // For example, a capacity of 30 against a weight of 15 gives 2.
                    FactorOfSafety = SupportCapacity / Weight;
                }
            }
        }

        /// <summary>
        /// Returns one point per step, with the swept value as X and FactorOfSafety as Y. It leaves
        /// this instance's results and its SensitivityAnalysisData unchanged.
        /// </summary>
        public ICollection<SensitivityAnalysisData> CalculateSensitivityAnalysis(InputParameters inputParameters)
        {
            List<SensitivityAnalysisData> results = new List<SensitivityAnalysisData>();
            // The JSON round trip makes a deep copy, so the caller's InputParameters and its level
            // objects are never changed. SupportParameters is skipped by JSON, but it is rebuilt
            // from the copied level properties.
            InputParameters modified = JsonConvert.DeserializeObject<InputParameters>(JsonConvert.SerializeObject(inputParameters));
            if (modified != null)
            {
                // This guard keeps the loop below from running forever on a zero or negative step.
                // It also returns an empty list when the range holds no whole step: min 1 and max
                // 1 give floor(0) = 0.
                if(modified.SensitivityStep <= 0 || Math.Floor((modified.SensitivityMaximum - modified.SensitivityMinimum) / modified.SensitivityStep) <= 0)
                {
                    return results;
                }
                // This references a level object inside the copy, so setting its fields changes
                // what the next ConeOutput reads. A level outside 1 to 5 leaves it null, and then
                // only the IntersectionDiameter sweep changes anything. A sweep on a disabled
                // level has no effect, since Calculate skips it.
                SupportParameters supportParameters = null;
                if(modified.SensitivitySupportLevel == 1)
                {
                    supportParameters = modified.SupportParametersLevel1;
                }
                else if(modified.SensitivitySupportLevel == 2)
                {
                    supportParameters = modified.SupportParametersLevel2;
                }
                else if(modified.SensitivitySupportLevel == 3)
                {
                    supportParameters = modified.SupportParametersLevel3;
                }
                else if (modified.SensitivitySupportLevel == 4)
                {
                    supportParameters = modified.SupportParametersLevel4;
                }
                else if (modified.SensitivitySupportLevel == 5)
                {
                    supportParameters = modified.SupportParametersLevel5;
                }
                // Floating steps gather rounding error, so a value within a small fraction of the
                // step past the maximum still counts as the maximum; 0.1 to 0.3 in steps of 0.1
                // ends at 0.3.
                for (double i = modified.SensitivityMinimum; i <= modified.SensitivityMaximum + modified.SensitivityStep * 1e-4; i += modified.SensitivityStep)
                {
                    if (modified.SensitivityType == Sensitivity.IntersectionDiameter)
                    {
                        // The diameter sweep applies whatever the chosen level.
                        modified.ConeDiameter = i;
                    }
                    else
                    {
                        if (supportParameters != null)
                        {
                            if (modified.SensitivityType == Sensitivity.BoltLength)
                            {
                                supportParameters.BoltLength = i;
                            }
                            if (modified.SensitivityType == Sensitivity.BoltCapacity)
                            {
                                supportParameters.BoltCapacity = i;
                            }
                            if (modified.SensitivityType == Sensitivity.BoltCellGrout)
                            {
                                // The BoltCellGrout type drives BondStrength.
                                supportParameters.BondStrength = i;
                            }
                            if (modified.SensitivityType == Sensitivity.XBoltSpacing)
                            {
                                supportParameters.XBoltSpacing = i;
                            }
                            if (modified.SensitivityType == Sensitivity.YBoltSpacing)
                            {
                                supportParameters.YBoltSpacing = i;
                            }
                        }                        
                    }
                    // Each step builds a fresh ConeOutput from the same mutated copy; the swept
                    // field is overwritten before every build.
                    ConeOutput output = new ConeOutput(modified);
                    results.Add(new SensitivityAnalysisData {
                        X = i,
                        Y = output.FactorOfSafety
                    });
                }                
            }
            return results;
        }

        public float GetExclusionDistance()
        {
            // Takes the smallest ratio × spacing over all patterns. Ratio 0.5 with spacings 1.2
            // and 1.0 gives 0.5.
            return BoltPatterns.Min(q => Math.Min(q.ExclusionRatio * q.XSpacing, q.ExclusionRatio * q.YSpacing));
        }

        public List<BoltData> FilterAndConcatDfs()
        {
            // Concatenates the bolts of all patterns. A null from any pattern aborts the whole
            // result, and the rest are sorted by Y, then X, so bolts read row by row across
            // levels.
            List<BoltData> dfs = new List<BoltData>();
            foreach (var boltPattern in BoltPatterns)
            {
                var df = GetDataframe(boltPattern);
                if (df == null)
                    return null;
                dfs.AddRange(df);
            }
            dfs = dfs.OrderBy(q => q.Y).ThenBy(q => q.X).ToList();
            return dfs;
        }

        public void AddBoltStats(ICollection<BoltData> dataFrames)
        {
            if (dataFrames == null)
                return;
            foreach (var df in dataFrames)
            {
                df.BondLength = GetLengthAboveCone(df);
                var bondStrength = df.BondLength * df.BondStrength;
                df.BondStrength = bondStrength;
                // Support is the weaker of bond and bolt. A bond length of 1.5 × strength 10 = 15
                // against capacity 12 gives support 12 and 100%.
                var boltSupport = Math.Min(df.BondStrength, df.BoltCapacity);
                df.BoltSupport = boltSupport;
                // A bolt ending below the cone surface has bond length 0, so its support is
                // already 0. It gets a note and 0%.
                if (df.BondLength <= 0)
                {
                    df.Notes = "Warning: Bolt does not extend above cone.";
                    df.BoltSupportPercentage = 0;
                }
                else
                {
                    df.BoltSupportPercentage = boltSupport / (df.BoltCapacity) * 100;
                }
            }
        }

        public float GetLengthAboveCone(BoltData df)
        {
            // h = H - r / tan(theta)
            float coneSlopeHeight = Height - (float)df.Radius / (float)Math.Tan(Theta);
            float delta = (float)df.BoltLength - coneSlopeHeight;
            return delta >= 0 ? delta : 0;
        }

        //    # get dataframe for specific bolt pattern parameters
        public ICollection<BoltData> GetDataframe(ConeBoltPattern boltPattern)
        {
            // Grids of more than 3000 positions return null, which cancels the whole bolt
            // calculation.
            List<Tuple<float, float>> circleBoundedCoordinates = GetCircleBoundedCoordinates(boltPattern);
            if(circleBoundedCoordinates.Count() > 3000)
            {
                return null;
            }
            List<BoltData> boltData = new List<BoltData>();
            // Radii line up with the coordinates by index. IndexOf returns the first equal tuple,
            // and equal coordinates share a radius, so the lookup stays correct.
            List<float> radii = Norm(circleBoundedCoordinates);
            foreach (var coord in circleBoundedCoordinates)
            {
                boltData.Add(new BoltData
                {
                    SupportLevel = boltPattern.SupportLevel,
                    X = coord.Item1,
                    Y = coord.Item2,
                    BoltLength = boltPattern.BoltLength,
                    BoltCapacity = boltPattern.BoltStrength,
                    BondStrength = boltPattern.BondStrength,
                    Radius = radii[circleBoundedCoordinates.IndexOf(coord)]
                });
            }
            return boltData;
        }

        private List<Tuple<float, float>> GetCircleBoundedCoordinates(ConeBoltPattern boltPattern)
        {
            // The circle limit is the cone radius less the exclusion distance. Diameter 4, spacing
            // 1 and ratio 0.5 give 1.5, so from a 4×4 grid at ±0.5 and ±1.5 only the four (±0.5,
            // ±0.5) points stay, since (1.5, 0.5) lies at 1.58.
            float exclusionDistance = Math.Min(boltPattern.ExclusionRatio * boltPattern.XSpacing, boltPattern.ExclusionRatio * boltPattern.YSpacing);
            float radius = (float)boltPattern.Diameter / 2 - exclusionDistance;
            Dictionary<int, List<Tuple<float, float>>> lengthToCoordinates = new Dictionary<int, List<Tuple<float, float>>>();
            var rectangleBoundingCoords = GetRectangleBoundingCoords(boltPattern);
            List<Tuple<float, float>> coordList = new List<Tuple<float, float>>();
            // Distances are measured from the cone axis at the origin.
            List<float> radii = Norm(rectangleBoundingCoords);
            for (int i = 0; i < rectangleBoundingCoords.Count; i++)
            {
                if (radii[i] <= radius)
                {
                    coordList.Add(rectangleBoundingCoords[i]);
                }
            }
            lengthToCoordinates[coordList.Count] = coordList;
            return lengthToCoordinates[lengthToCoordinates.Keys.Max()];
        }

        private List<Tuple<float, float>> GetRectangleBoundingCoords(ConeBoltPattern boltPattern)
        {            
            List<Tuple<float,float>> rectangleBoundingCoords = new List<Tuple<float, float>>();
            // Builds the full cross product, so the point count is the X count × the Y count.
            var xCoords = GetRectangleCoords(boltPattern.XSpacing, boltPattern.ExtentX, boltPattern.ExclusionRatio, boltPattern.OffsetX, boltPattern.CenterX);
            var yCoords = GetRectangleCoords(boltPattern.YSpacing, boltPattern.ExtentY, boltPattern.ExclusionRatio, boltPattern.OffsetY, boltPattern.CenterY);
            for (int i = 0; i < xCoords.Count; i++)
            {
                for(int j = 0; j< yCoords.Count; j++)
                {
                    rectangleBoundingCoords.Add(new Tuple<float, float>(xCoords[i], yCoords[j]));
                }
            }
            return rectangleBoundingCoords;
        }

        /// <summary>
        /// Gives positions along one axis, kept a margin of spacing × ratio inside each end of the
        /// extent and shifted by offset. center 1 fixes a bolt at 0, center −1 puts 0 midway
        /// between two bolts, and any other value fills the range from the margin.
        /// </summary>
        internal static List<float> GetRectangleCoords(float spacing, float extent, float exclusionRatio, float offset, int center)
        {
            List<float> coords = new List<float>();                        
            float dims = spacing * exclusionRatio;
            float start = -extent / 2 + dims + offset;
            // Spacing 1, extent 4 and ratio 0.5 give dims 0.5, start −1.5 and end 1.5.
            float end = extent / 2 - dims + offset;
            // fixed bolt on center
            if (center == 1) 
            {
                // accounts for alternating spacing
                var part1 = NpArange(0, start - spacing, -spacing);
                // With the numbers above, part1 counts down 0, −1, −2 and part2 counts up 1, 2.
                // The sorted union is then filtered to −1, 0, 1.
                var part2 = NpArange(spacing, end + spacing, spacing);
                coords = Enumerable.Union(part1, part2).OrderBy(q=>q).ToList();
            } 
            // fixed bolt between 2 spacings
            else if (center == -1) 
            {
                // accounts for alternating spacing
                var part1 = NpArange(-spacing / 2, start - spacing, -spacing);
                // The same numbers give −0.5, −1.5 and 0.5, 1.5, so no bolt sits at 0.
                var part2 = NpArange(spacing / 2, end + spacing, spacing);
                coords = Enumerable.Union(part1, part2).OrderBy(q=>q).ToList();
            } 
            // range covering all bolts
            else 
            {
                // The same numbers give NpArange(−1.5, 2.5, 1), which is −1.5, −0.5, 0.5, 1.5.
                coords =  NpArange(start, end + spacing, spacing);
            }
            // Bolts outside the margin are dropped after generation, which is why both parts run
            // one spacing past their limits; a bolt within a small fraction of the spacing past
            // either margin counts as inside, so a float step landing a hair past it is kept.
            coords = coords.Where(q => q >= start - spacing * 1e-4f && q <= end + spacing * 1e-4f).ToList();
            // With no offset, the coordinates are shifted so their mean is the margins' midpoint,
            // balancing a lopsided set: 0 and 1 would become −0.5 and 0.5. An empty list is
            // skipped because Average throws on an empty sequence.
            if(offset == 0 && coords.Any())
            {
                var shift = (start + end) / 2 - coords.Average();
                List<float> newcoords = new List<float>();
                foreach(var coord in coords)
                {
                    newcoords.Add(coord + shift);
                }
                coords = newcoords;
            }
            return coords;
        }

        /// <summary>
        /// Counts from start toward stop, leaving out stop. The direction comes from which bound is
        /// larger, and only the step's size is used.
        /// </summary>
        private static List<float> NpArange(float start, float stop, float step)
        {
            List<float> coords = new List<float>();
            // A zero step would never move past stop, so it gives no coordinates.
            if (step == 0)
            {
                return coords;
            }
            // NpArange(0, −2.5, −1) gives 0, −1, −2; NpArange(1, 2.5, 1) gives 1, 2.
            if (start < stop)
            {
                for (float i = start; i < stop; i += Math.Abs(step))
                {
                    coords.Add(i);
                }
            }
            else
            {
                for (float i = start; i > stop; i -= Math.Abs(step))
                {
                    coords.Add(i);
                }
            }
            return coords;
        }

        private List<float> Norm(List<Tuple<float, float>> array)
        {
            // Euclidean distance of each point from the origin.
            return array.Select(q => (float)Math.Sqrt(q.Item1 * q.Item1 + q.Item2 * q.Item2)).ToList();
        }
    }
}

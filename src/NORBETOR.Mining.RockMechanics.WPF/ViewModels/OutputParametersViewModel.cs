/*
 * Presents the summary figures of one calculation result to the view, taken either from a span
 * result or from a cone result. Each constructor fills just one of the two outputs. Every derived
 * property checks the span output first, then the cone output, and falls back to zero or false
 * when both are null. The figures are recomputed from the output collections on each read rather
 * than stored.
 */
using System.Linq;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using System;
using System.Runtime.CompilerServices;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    public class OutputParametersViewModel : RockMechanicsBaseViewModel
    {
        #region Properties

        public SpanOutput SpanOutput
        {
            get; set;
        }

        public ConeOutput ConeOutput
        {
            get; set;
        }

        /// <summary>
        /// True when the result covers more than one support level. For span output, more than one
        /// parameter set must be flagged valid; for cone output, the data frames must hold more
        /// than one distinct SupportLevel. Example: frames with levels 1, 1, 2 give two distinct
        /// values, so true.
        /// </summary>
        public bool HasMultipleSupportLevels
        {
            get
            {
                if(SpanOutput != null)
                {
                    return SpanOutput.OutputParameters.Count(q => q.IsValid) > 1;
                }
                else if(ConeOutput != null)
                {
                    return ConeOutput.DataFrames.Select(q => q.SupportLevel).Distinct().Count() > 1;
                }

                return false;
            }
        }

        /// <summary>
        /// Counts the bolt records in the span output or the data frames in the cone output,
        /// returned as a double.
        /// </summary>
        public double BoltQuantity
        {
            get
            {
                if(SpanOutput != null)
                {
                    return SpanOutput.BoltData.Count;
                }
                else if(ConeOutput != null)
                {
                    return ConeOutput.DataFrames.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Total bond length summed over every bolt record or data frame; an empty collection sums
        /// to zero.
        /// </summary>
        public double EmbeddedLength
        {
            get
            {
                if(SpanOutput != null)
                {
                    return SpanOutput.BoltData.Sum(q => q.BondLength);
                }
                else if(ConeOutput != null)
                {
                    return ConeOutput.DataFrames.Sum(q => q.BondLength);
                }

                return 0;
            }
        }

        public double SupportCapacity
        {
            get
            {
                if (SpanOutput != null)
                {
                    return SpanOutput.BoltData.Sum(q => q.BoltSupport);
                }
                else if (ConeOutput != null)
                {
                    return ConeOutput.DataFrames.Sum(q => q.BoltSupport);
                }

                return 0;
            }
        }

        /// <summary>
        /// Passes on the span's TotalSafetyFactor or the cone's FactorOfSafety as given, with no
        /// further calculation.
        /// </summary>
        public double SafetyFactor
        {
            get
            {
                if (SpanOutput != null)
                {
                    return SpanOutput.TotalSafetyFactor;
                }
                else if (ConeOutput != null)
                {
                    return ConeOutput.FactorOfSafety;
                }

                return 0;
            }
        }
        #endregion
        public OutputParametersViewModel(SpanOutput output)
        {
            SpanOutput = output;
            RaisePropertyChanged();
        }

        public OutputParametersViewModel(ConeOutput output)
        {
            ConeOutput = output;
            RaisePropertyChanged();
        }
    }
}

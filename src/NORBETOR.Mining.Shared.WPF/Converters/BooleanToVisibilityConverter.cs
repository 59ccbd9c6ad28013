using System.Windows;

namespace NORBETOR.Mining.Shared.WPF.Converters
{
    /// <summary>
    /// Converts a true/false boolean to Visible or Collapsed depending.
    /// </summary>
    public sealed class BooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        /// <summary>
        /// True maps to Visible and false to Collapsed, so hidden elements also give up their
        /// layout space.
        /// </summary>
        public BooleanToVisibilityConverter() :
            base(Visibility.Visible, Visibility.Collapsed)
        { }
    }
}

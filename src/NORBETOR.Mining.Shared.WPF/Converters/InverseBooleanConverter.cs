/*
 * Hands false then true to BooleanConverter, in the order BooleanToVisibilityConverter gives
 * Visible then Collapsed.
 */
using System.Windows;

namespace NORBETOR.Mining.Shared.WPF.Converters
{
    public class InverseBooleanConverter : BooleanConverter<bool>
    {
        public InverseBooleanConverter()
            : base(false, true)
        {
        }
    }
}

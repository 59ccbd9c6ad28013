// Stands in for Telerik UI for WPF's Fluent theme palette and automation settings: the values are
// kept, and no Telerik control is styled by them.
using System.Windows.Media;

namespace Telerik.Windows.Controls.Theming
{
    public enum ScrollViewerScrollBarsMode
    {
        Auto,
        Compact,
        Normal
    }
}

namespace Telerik.Windows.Controls
{
    public class FluentPalette
    {
        public enum ColorVariation
        {
            Light,
            Dark
        }

        public static FluentPalette Palette { get; private set; } = new FluentPalette();

        /// <summary>
        /// Starts the palette again from the preset, before the program sets its own values.
        /// </summary>
        public static void LoadPreset(ColorVariation variation)
        {
            // The variation is ignored and every property returns to its type's default, unlike
            // Telerik, which loads the Light or Dark preset values.
            Palette = new FluentPalette();
        }

        public Color MainColor { get; set; }
        public Color MouseOverColor { get; set; }
        public Color PressedColor { get; set; }
        public Color MarkerColor { get; set; }
        public Color MarkerInvertedColor { get; set; }
        public Color MarkerMouseOverColor { get; set; }
        public Color AccentColor { get; set; }
        public Color AccentFocusedColor { get; set; }
        public Color AccentMouseOverColor { get; set; }
        public Color AccentPressedColor { get; set; }
        public Color AlternativeColor { get; set; }
        public Color BasicColor { get; set; }
        public Color BasicSolidColor { get; set; }
        public Color ComplementaryColor { get; set; }
        public Color IconColor { get; set; }
        public Color PrimaryBackgroundColor { get; set; }
        public Color PrimaryColor { get; set; }
        public Color PrimaryMouseOverColor { get; set; }
        public Color ReadOnlyBackgroundColor { get; set; }
        public Color ReadOnlyBorderColor { get; set; }
        public Color ValidationColor { get; set; }
        public double DisabledOpacity { get; set; }
        public double ReadOnlyOpacity { get; set; }
        public double InputOpacity { get; set; }
        public double FontSizeXL { get; set; }
        public double FontSizeL { get; set; }
        public Theming.ScrollViewerScrollBarsMode ScrollBarsMode { get; set; }
    }
}

namespace Telerik.Windows.Automation.Peers
{
    public enum AutomationMode
    {
        Basic,
        Advanced
    }

    public static class AutomationManager
    {
        /// <summary>
        /// Only stored here; in Telerik it sets how much UI automation support its controls give.
        /// </summary>
        public static AutomationMode AutomationMode { get; set; }

        public static bool UseDefaultHelpText { get; set; }
    }
}

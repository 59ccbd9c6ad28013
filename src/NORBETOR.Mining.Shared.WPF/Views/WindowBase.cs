using System.Windows;

namespace NORBETOR.Mining.Shared.WPF.Views
{
    /// <summary>
    /// Common base of the programs' windows.
    /// </summary>
    public class WindowBase : Window
    {
    }
}

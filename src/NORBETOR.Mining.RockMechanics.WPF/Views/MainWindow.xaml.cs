/*
 * Main window code-behind for the application. It applies the Telerik Fluent palette and a merged
 * theme dictionary to match the Windows high-contrast setting, and re-applies them when the OS
 * reports a theme change through a window-message hook installed at SourceInitialized. It fills
 * the recent-projects menu from the MainViewModel and rebuilds it whenever the view model raises a
 * RecentProjects change. It answers messenger notifications for export and help, and maps keyboard
 * shortcuts to view model commands. Export switches chart tabs, waits for them to render, captures
 * each chart as Base64 PNG and hands the images to the view model's ExportReport, while a metrics
 * engine resolved from SimpleIoc records page views, keys and handled errors.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using NORBETOR.Mining.RockMechanics.Domain.Enums;
using NORBETOR.Mining.RockMechanics.WPF.Services;
using NORBETOR.Mining.RockMechanics.WPF.ViewModels;
using NORBETOR.Mining.RockMechanics.WPF.Views.Dialogs;
using NORBETOR.Mining.Shared.WPF;
using NORBETOR.Mining.Shared.WPF.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using NORBETOR.Mining.RockMechanics.WPF.Views;
using Telerik.Windows;
using Telerik.Windows.Automation.Peers;
using Microsoft.Win32;
using NORBETOR.Mining.RockMechanics.Domain.Models;
using System.Threading.Tasks;
using Telerik.Windows.Media.Imaging;
using System.Windows.Media.Imaging;
using System.IO;
using GalaSoft.MvvmLight.Views;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Telerik.Windows.Controls;
using NORBETOR.Mining.Shared.WPF.Metrics;
using NORBETOR.Mining.Shared.Metrics;
using System.Reflection;

namespace NORBETOR.Mining.RockMechanics.WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : WindowBase
    {
        /// <summary>
        /// Set on the first Loaded so the limitations dialog appears once per window instance, even
        /// if Loaded is raised again.
        /// </summary>
        private bool _hasShownLimitationsDialog = false;

        /// <summary>
        /// These two flags record which theme branch LoadDefaultTheme last applied, so it skips
        /// re-theming when the high-contrast state has not changed. After either branch runs,
        /// exactly one of them is true. Both start false, so the first call always applies one
        /// branch.
        /// </summary>
        private bool _isHighContrastThemeSet = false;
        private bool _isDefaultThemeSet = false;

        /// <summary>
        /// Captured in Window_SourceInitialized; hsource is the source that WndProc is registered
        /// on.
        /// </summary>
        protected IntPtr hwnd;
        protected HwndSource hsource;

        #region Theming
        /// <summary>
        /// Hidden WinForms form created once with the window and used as the parent for the
        /// compiled help viewer; OpenHelp sets TopLevel to false before each use.
        /// </summary>
        private System.Windows.Forms.Form _dummyFormForHelp = new System.Windows.Forms.Form();

        /// <summary>
        /// Both theme dictionaries are located once up front by a substring match on their Source
        /// URI. Only the opposite theme's dictionary is removed before the new one is added. The
        /// font sizes, input opacity and scroll-bar mode at the end are applied on every call,
        /// including calls where neither branch runs because the theme state is unchanged.
        /// </summary>
        public void LoadDefaultTheme()
        {
            // Pack-URI paths into the application's component resources; the same strings are used
            // both to find an already merged dictionary and to create a new one.
            string pathToDefaultTheme = "/GroundSupportFOS;component/Themes/DefaultTheme.xaml";
            string pathToHighContrastTheme = "/GroundSupportFOS;component/Themes/HighContrastTheme.xaml";
            var groundSupportThemeResource =
                Application.Current.Resources.MergedDictionaries.FirstOrDefault(
                    q => q.Source.ToString().Contains(pathToDefaultTheme));
            var highContrastThemeResourceDictionary =
                Application.Current.Resources.MergedDictionaries.FirstOrDefault(
                    q => q.Source.ToString().Contains(pathToHighContrastTheme));

            //High Contrast theme
            if (SystemParameters.HighContrast && !_isHighContrastThemeSet)
            {
                _isHighContrastThemeSet = true;
                _isDefaultThemeSet = false;

                // Both branches start from the Dark preset and then override individual palette
                // colors.
                FluentPalette.LoadPreset(FluentPalette.ColorVariation.Dark);

                // In high contrast every palette color is taken from SystemColors, so controls
                // follow the user's chosen contrast scheme rather than the application's own
                // colors.
                FluentPalette.Palette.MainColor = SystemColors.ControlColor;
                FluentPalette.Palette.MouseOverColor = SystemColors.HighlightColor;
                FluentPalette.Palette.PressedColor = SystemColors.HighlightColor;
                FluentPalette.Palette.MarkerColor = SystemColors.WindowTextColor;
                FluentPalette.Palette.MarkerInvertedColor = SystemColors.WindowColor;
                FluentPalette.Palette.MarkerMouseOverColor = SystemColors.HighlightColor;
                FluentPalette.Palette.AccentColor = SystemColors.WindowTextColor;
                FluentPalette.Palette.AccentFocusedColor = SystemColors.HighlightColor;
                FluentPalette.Palette.AccentMouseOverColor = SystemColors.HighlightColor;
                FluentPalette.Palette.AccentPressedColor = SystemColors.HighlightColor;
                FluentPalette.Palette.AlternativeColor = SystemColors.MenuBarColor;
                FluentPalette.Palette.BasicColor = SystemColors.WindowTextColor;
                FluentPalette.Palette.BasicSolidColor = SystemColors.WindowTextColor;
                FluentPalette.Palette.ComplementaryColor = SystemColors.WindowTextColor;
                FluentPalette.Palette.IconColor = SystemColors.WindowTextColor;
                FluentPalette.Palette.PrimaryBackgroundColor = SystemColors.WindowColor;
                FluentPalette.Palette.PrimaryColor = SystemColors.WindowColor;
                FluentPalette.Palette.PrimaryMouseOverColor = SystemColors.WindowColor;
                FluentPalette.Palette.ReadOnlyBackgroundColor = SystemColors.WindowColor;
                FluentPalette.Palette.ReadOnlyBorderColor = SystemColors.GrayTextColor;
                FluentPalette.Palette.ValidationColor = SystemColors.WindowTextColor;

                // clear out the existing theme
                // remove default theme
                if (groundSupportThemeResource != null)
                {
                    // Removing the default dictionary first keeps both theme dictionaries from
                    // being merged at once, since the later one would otherwise win for shared
                    // keys.
                    Application.Current.Resources.MergedDictionaries.Remove(groundSupportThemeResource);
                }
                // add in new theme
                Application.Current.Resources.MergedDictionaries.Add(
                    new ResourceDictionary()
                    {
                        Source = new Uri(pathToHighContrastTheme, UriKind.RelativeOrAbsolute)
                    }
                );

                // Full opacity for disabled and read-only states is set only in the high-contrast
                // branch.
                FluentPalette.Palette.DisabledOpacity = 1;
                FluentPalette.Palette.ReadOnlyOpacity = 1;
            }
            // Default theme
            else if (!SystemParameters.HighContrast && !_isDefaultThemeSet)
            {
                _isHighContrastThemeSet = false;
                _isDefaultThemeSet = true;

                // The default dictionary must be added before the lookups below, because the color
                // keys they read are resolved through Application.Current.Resources after this
                // merge.
                FluentPalette.LoadPreset(FluentPalette.ColorVariation.Dark);

                // clear out the existing theme
                // remove highcontrast theme
                if (highContrastThemeResourceDictionary != null)
                {
                    // Removed only if present; on the first call nothing high-contrast is merged
                    // yet.
                    Application.Current.Resources.MergedDictionaries.Remove(highContrastThemeResourceDictionary);
                }
                // add in new theme
                Application.Current.Resources.MergedDictionaries.Add(
                    new ResourceDictionary()
                    {
                        Source = new Uri(pathToDefaultTheme, UriKind.RelativeOrAbsolute)
                    }
                );

                // Each key such as "SurfaceColor" must exist in the merged resources, and its
                // value's ToString must be text ColorConverter can parse, for example "#FF202020",
                // or the conversion throws.
                FluentPalette.Palette.PrimaryMouseOverColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["SurfaceColor"].ToString());
                FluentPalette.Palette.MouseOverColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["AccentColor"].ToString());
                FluentPalette.Palette.MarkerMouseOverColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["OnAccent"].ToString());
                FluentPalette.Palette.AccentMouseOverColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["AccentColor"].ToString());
                FluentPalette.Palette.MainColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["SurfaceColor"].ToString());
                FluentPalette.Palette.PressedColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["AccentColor"].ToString());
                FluentPalette.Palette.MarkerColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["OnSurface"].ToString());
                FluentPalette.Palette.MarkerInvertedColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["SurfaceColor"].ToString());
                FluentPalette.Palette.AccentColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["PrimaryColor"].ToString());
                FluentPalette.Palette.AccentFocusedColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["AccentColor"].ToString());
                FluentPalette.Palette.AccentPressedColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["AccentColor"].ToString());
                FluentPalette.Palette.AlternativeColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["BackgroundColor"].ToString());
                FluentPalette.Palette.BasicColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["BorderColor"].ToString());
                FluentPalette.Palette.BasicSolidColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["BorderColor"].ToString());
                FluentPalette.Palette.ComplementaryColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["OnSurface"].ToString());
                FluentPalette.Palette.IconColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["OnSurface"].ToString());
                FluentPalette.Palette.PrimaryBackgroundColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["SurfaceColor"].ToString());
                FluentPalette.Palette.PrimaryColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["SurfaceColor"].ToString());
                FluentPalette.Palette.ValidationColor =
                    (Color)ColorConverter.ConvertFromString(
                        Application.Current.Resources["ErrorColor"].ToString());
            }
            // Runs after both branches and also when neither ran, so these values are reasserted
            // on every theme message.
            FluentPalette.Palette.FontSizeXL = 24;
            FluentPalette.Palette.FontSizeL = 14;

            FluentPalette.Palette.InputOpacity = 1;
            FluentPalette.Palette.ScrollBarsMode = Telerik.Windows.Controls.Theming.ScrollViewerScrollBarsMode.Auto;
        }
        #endregion

        /// <summary>
        /// The theme is loaded before InitializeComponent so the palette and theme dictionary are
        /// already in place when the XAML elements are created.
        /// </summary>
        public MainWindow()
        {
            LoadDefaultTheme();
            InitializeComponent();

            // The limitations dialog waits for Loaded so it can be owned by a window that is
            // already shown.
            Loaded += MainWindow_Loaded;

            // The subscription is made only if DataContext is already a MainViewModel after
            // InitializeComponent; a DataContext assigned later is not subscribed.
            if (DataContext is MainViewModel vm)
            {
                vm.PropertyChanged += Vm_PropertyChanged;
            }

            // This window is registered as recipient, so every NotificationMessage sent on the
            // default messenger reaches HandleMessage.
            Messenger.Default.Register<NotificationMessage>(this, HandleMessage);

            // Order matters: the user is asked about metrics first, then a session is opened with
            // the app's session id, and only then is the launch recorded.
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().PromptUserPreferenceForMetrics();
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().BeginSession(sessionId: App.SessionId.ToString());
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackLaunched();

            // Advanced mode exposes Telerik controls' UI Automation peers to assistive tools;
            // default help text is turned off.
            AutomationManager.AutomationMode = AutomationMode.Advanced;
            AutomationManager.UseDefaultHelpText = false;

            FluentPalette.Palette.InputOpacity = 1;

            FluentPalette.Palette.ScrollBarsMode = Telerik.Windows.Controls.Theming.ScrollViewerScrollBarsMode.Auto;

            // Initial fill, because Vm_PropertyChanged only fires for later changes.
            LoadRecentProjects();


        }

        /// <summary>
        /// Rebuilds only when the property name string equals "RecentProjects" exactly; any other
        /// property change is ignored.
        /// </summary>
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RecentProjects")
            {
                LoadRecentProjects();
            }
        }
        /// <summary>
        /// Rebuilds the submenu from scratch each time, so removed entries disappear and no
        /// duplicates accumulate.
        /// </summary>
        private void LoadRecentProjects()
        {
            var vm = this.DataContext as MainViewModel;

            // Cleared before the null check, so a missing view model or list leaves an empty menu.
            recentProjectsMenuItem.Items.Clear();

            if (vm != null && vm.RecentProjects != null)
            {
                foreach (RecentProject project in vm.RecentProjects)
                {
                    // Each entry shows the project location and runs OpenRecentProjectCommand with
                    // the RecentProject itself as parameter.
                    recentProjectsMenuItem.Items.Add(new RadMenuItem
                    {
                        Header = project.Location,
                        Command = vm.OpenRecentProjectCommand,
                        CommandParameter = project
                    });
                }
            }

            // Disabled when empty, including when there is no view model or list.
            recentProjectsMenuItem.IsEnabled = recentProjectsMenuItem.Items.Count > 0;
        }

        /// <summary>
        /// Adds a hook to allow for theming to change during runtime
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <exception cref="InvalidOperationException"></exception>
        protected void Window_SourceInitialized(object sender, EventArgs e)
        {
            // The handle exists only from SourceInitialized onward, which is why the hook is
            // installed here rather than in the constructor.
            hwnd = new WindowInteropHelper(this).Handle;
            if (hwnd == IntPtr.Zero)
                throw new InvalidOperationException("Could not get window handle.");

            // WndProc then sees every message sent to this window.
            hsource = HwndSource.FromHwnd(hwnd);
            hsource.AddHook(WndProc);
        }

        /// <summary>
        /// Win32 message ids for a visual-style change, a DWM composition change and a DWM
        /// colorization color change.
        /// </summary>
        private const int
            WM_THEMECHANGED = 0x031A,
            WM_DWMCOMPOSITIONCHANGED = 0x031E,
            WM_DWMCOLORIZATIONCOLORCHANGED = 0x0320;

        /// <summary>
        /// Hook that watches for windows settings changes to reload the theme. Windows will only get one input at a time.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Any of the three messages re-runs LoadDefaultTheme. Thanks to its flags, repeated
            // messages with no high-contrast change only reapply the trailing palette settings.
            switch (msg)
            {
                case WM_THEMECHANGED:
                case WM_DWMCOMPOSITIONCHANGED:
                case WM_DWMCOLORIZATIONCOLORCHANGED:
                    LoadDefaultTheme();
                    break;
                default:
                    break;
            }
            // handled is never set and zero is returned, so every message still reaches the
            // window's normal processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Dims and blurs the main window while the limitations dialog is up. ShowDialog blocks
        /// until that dialog closes, and the tint and blur are removed only afterwards.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is set before the dialog is shown, so a second Loaded during the modal loop
            // does not open another dialog.
            if (!_hasShownLimitationsDialog)
            {
                _hasShownLimitationsDialog = true;

                // get our tint'er ready
                // and add drama
                Opacity = 0.5;
                // Blur together with half opacity makes the main window look inactive behind the
                // modal dialog.
                Effect = new System.Windows.Media.Effects.BlurEffect();

                // show the dialog
                var limitationsWindow = new LimitationsDialog()
                {
                    Owner = this,
                    ShowInTaskbar = false,
                };
                // Owner is this window and ShowInTaskbar is false, so the dialog stays above the
                // main window and gets no taskbar entry of its own.
                limitationsWindow.ShowDialog();

                // remove the tint
                Opacity = 1;
                Effect = null;
            }
        }

        /// <summary>
        /// Dispatches on the notification string. "Export" starts Export, and "Help" opens the
        /// manual or, if the message carries a target, the topic named by its ToString.
        /// </summary>
        private void HandleMessage(NotificationMessage message)
        {
            if (message.Notification == "Export")
            {
                Export();
            }
            else if (message.Notification == "Help")
            {
                // A null, empty or whitespace target opens the whole manual instead of a topic.
                if (string.IsNullOrWhiteSpace(message.Target?.ToString()))
                {
                    OpenHelp();
                }
                else
                {
                    OpenHelp(message.Target.ToString());
                }
            }
            else if (message.Notification == MiningSharedMessages.OpenUsageDataMoreInfo)
            {
                // Runs HelpCommand with the usage-data help entry; nothing happens if there is no
                // MainViewModel or it has no command.
                if (DataContext is MainViewModel vm && vm.HelpCommand is not null)
                    vm.HelpCommand.Execute(ContextualHelp.UsageData);
            }
        }

        /// <summary>
        /// Closing proceeds only when DataContext is a MainViewModel whose CanWindowClose returns
        /// true; in every other case, including a missing or foreign DataContext, the close is
        /// cancelled.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (DataContext is MainViewModel)
            {
                if ((DataContext as MainViewModel).CanWindowClose())
                {
                    base.OnClosing(e);
                    // Shutting the application down also ends any other open windows, such as the
                    // owned document window.
                    Application.Current.Shutdown();
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// The help file is resolved as Assets\GroundSupportFactorOfSafetyHelp.chm beside the entry
        /// assembly. A section name becomes a topic file, so "Inputs" opens "Inputs.htm" and is
        /// tracked as "User Manual - Inputs".
        /// </summary>
        public void OpenHelp(string? section = null)
        {
            // Setting TopLevel to false keeps the hidden parent form from being a top-level
            // window.
            _dummyFormForHelp.TopLevel = false;
            // create a reference to the Help file settings
            var windowsFormsHelpFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Assets\\GroundSupportFactorOfSafetyHelp.chm");

            // A null, empty or whitespace section opens the manual at its default page.
            if (string.IsNullOrWhiteSpace(section))
            {
                // open the help file and close this one
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackPageViewed("User Manual");
                System.Windows.Forms.Help.ShowHelp(_dummyFormForHelp, windowsFormsHelpFile);
            }
            else
            {

                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackPageViewed($"User Manual - {section}");

                // The topic must match an .htm page name inside the help file.
                System.Windows.Forms.Help.ShowHelp(_dummyFormForHelp, windowsFormsHelpFile, System.Windows.Forms.HelpNavigator.Topic, $"{section}.htm");
            }
        }
        /// <summary>
        /// Holds the single open document window, or null when none is open.
        /// </summary>
        private Pakalnis2008? _pakalnisPaper2008Window;

        /// <summary>
        /// The first request creates and shows the window owned by this one. Later requests restore
        /// it from minimized and bring it forward instead of opening a second copy. A page view is
        /// recorded either way.
        /// </summary>
        protected void OpenPakalnisPaper2008(object sender, RadRoutedEventArgs e)
        {
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackPageViewed($"Pakalnis Paper 2008");

            // Closed resets the field, so a null here means no live window exists.
            if (_pakalnisPaper2008Window == null)
            {
                _pakalnisPaper2008Window = new Pakalnis2008
                {
                    Owner = this
                };
                _pakalnisPaper2008Window.Closed += PdfWindow_Closed;
                _pakalnisPaper2008Window.Show();
            }
            else
            {
                // Setting Normal brings the window back if it was minimized before Activate brings
                // it forward.
                _pakalnisPaper2008Window.WindowState = WindowState.Normal;
                _pakalnisPaper2008Window.Activate();
            }
        }

        /// <summary>
        /// A closed WPF window cannot be shown again, so the reference is dropped and the next
        /// request creates a new one.
        /// </summary>
        private void PdfWindow_Closed(object? sender, EventArgs e)
        {
            if (sender is Pakalnis2008)
            {
                _pakalnisPaper2008Window = null;
            }
        }

        /// <summary>
        /// F1 is checked first and ignores modifiers. The Ctrl checks use HasFlag, so Ctrl+Shift+S
        /// still counts as Ctrl+S. Each match returns early, and e.Handled is not set, so the key
        /// event keeps routing.
        /// </summary>
        protected void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1
            if (e.Key == Key.F1)
            {
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackKeyCapture("F1", $"F1 Help");
                OpenHelp();
                return;
            }
            // Ctrl + N
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.N)
            {
                // The null-conditional calls make the shortcut do nothing if there is no
                // MainViewModel or command.
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackKeyCapture("Ctrl + N", $"New File");
                (DataContext as MainViewModel)?.NewFileCommand?.Execute(null);
                return;
            }
            // Ctrl + O
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.O)
            {
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackKeyCapture("Ctrl + O", $"Open File");
                (DataContext as MainViewModel)?.OpenFileCommand?.Execute(null);
                return;
            }
            // Ctrl + S
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.S)
            {
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackKeyCapture("Ctrl + S", $"Save File");
                (DataContext as MainViewModel)?.SaveFileCommand?.Execute(null);
                return;
            }
        }

        /// <summary>
        /// Builds the About content in code: a bold "Limitations" heading, an empty TextBlock used
        /// as a spacer, and a wrapped body text. These are wrapped in a UserControl and passed to
        /// About with the application name.
        /// </summary>
        protected void OpenAbout(object sender, RadRoutedEventArgs e)
        {

            // Each TextBlock wraps so the long text fits the About window width.
            var limitationsBlock = new StackPanel();
            limitationsBlock.Children.Add(new TextBlock()
            {
                TextWrapping = TextWrapping.Wrap,
                FontWeight = FontWeights.Bold,
                Text = "Limitations",
            });
            limitationsBlock.Children.Add(new TextBlock()
            {
                TextWrapping = TextWrapping.Wrap,
            });
            limitationsBlock.Children.Add(new TextBlock()
            {
                TextWrapping = TextWrapping.Wrap,
                Text = "The software is intended for the static design of rock reinforcement (cables and rockbolts) against estimated deadweight rock loads. It does not consider ground deformations or more complex loading mechanisms. Also, this design methodology does not consider surface support for the ground between rockbolts. This method was developed through experience in weak rock mass “hard rock” mines, at shallow to moderate depths. In the US it has been successfully implemented at depths less than 4000 ft below ground surface. The applicability of this design methodology outside these conditions has not been assessed. The user should consult available published surface support design methodologies for such guidance.",
            });
            // The StackPanel is wrapped in a UserControl because About takes that control as its
            // limitations content.
            var limitations = new UserControl()
            {
                Content = limitationsBlock
            };
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackPageViewed($"About");

            // Owned and modal, so the main window is blocked until About closes.
            var window = new About(Properties.Resources.ApplicationName, limitations)
            {
                Owner = this
            };

            window.ShowDialog();
        }
        /// <summary>
        /// Lets the user revisit the metrics preference after startup.
        /// </summary>
        protected void OpenUsageData(object sender, RadRoutedEventArgs e)
        {
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackPageViewed("Usage Data");

            // Passes false here, whereas the constructor calls this method with no argument.
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().PromptUserPreferenceForMetrics(false);

        }
        protected void OpenMoreResources(object sender, RadRoutedEventArgs e)
        {
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackPageViewed("More Resources");

            var window = new MiningPromoView()
            {
                Owner = this,
            };

            window.ShowDialog();
        }
        /// <summary>
        /// Opens the feedback page in the default browser through the shell.
        /// </summary>
        protected void OpenBugReport(object sender, RadRoutedEventArgs e)
        {
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackPageViewed("Bug Report");

            // Disposing the Process object only releases this handle; the browser keeps running.
            using (Process explorer = new Process())
            {
                explorer.StartInfo.UseShellExecute = true;
                explorer.StartInfo.FileName = "https://feedback.example/software_feedback.html?App=Ground%20Support%20-%201/2%20Span%20Deadweight%20FoS%20Calculator";
                explorer.Start();
            }
        }

        /// <summary>
        /// Only IOException, InvalidOperationException, Win32Exception and
        /// PlatformNotSupportedException are caught. Each is tracked and shown as an error dialog,
        /// while any other exception escapes this async void method. IsBusy is cleared before the
        /// save dialog and again at the end, so it is false after both success and a caught error.
        /// </summary>
        public async void Export()
        {
            // A direct cast, so a DataContext that is not a MainViewModel throws before the try
            // block.
            MainViewModel vm = (MainViewModel)DataContext;

            // Set while tabs are switched and charts captured.
            vm.IsBusy = true;

            try
            {
                // Saved so the user's tab is restored after the export has switched through the
                // chart tabs.
                int selected = tabCharts.SelectedIndex;

                string groundSupportChartImage = "";
                string sensitivityAnalysisChartImage = "";
                string cone2dChartImage = "";
                string cone3dChartImage = "";

                // Which charts are captured depends on the calculation method. Wedge and block
                // methods give only the ground support image, and cone support gives the 2D and 3D
                // images. Any image not captured stays an empty string, while the sensitivity
                // chart is always captured.
                if (vm.InputParametersViewModel.CalculationMethod == CalculationMethod.OneHalfSpanWedge || vm.InputParametersViewModel.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
                {
                    // ground support
                    tabCharts.SelectedItem = groundSupportTab;
                    // The tab must be selected and given time to render before its chart can be
                    // exported, hence the delay after each switch.
                    await Task.Delay(350);

                    using (var stream = new MemoryStream())
                    {
                        // Exported as PNG at 300 by 300 DPI into memory and then Base64-encoded
                        // for embedding in the report.
                        GroundSupportChart.chartContainer.ExportToImage(stream, 300, 300, new PngBitmapEncoder());
                        groundSupportChartImage = Convert.ToBase64String(stream.ToArray());
                    }
                }
                else if (vm.InputParametersViewModel.CalculationMethod == CalculationMethod.ConeSupport)
                {
                    // cone
                    tabCharts.SelectedItem = cone2dTab;

                    await Task.Delay(350);

                    using (var stream = new MemoryStream())
                    {
                        ConeIntersection.chartContainer.ExportToImage(stream, 300, 300, new PngBitmapEncoder());
                        cone2dChartImage = Convert.ToBase64String(stream.ToArray());
                    }

                    tabCharts.SelectedItem = cone3dTab;

                    await Task.Delay(350);

                    using (var stream = new MemoryStream())
                    {
                        ConeIntersection3d.chartContainer.ExportToImage(stream, 300, 300, new PngBitmapEncoder());
                        cone3dChartImage = Convert.ToBase64String(stream.ToArray());
                    }
                }

                // sensitivity
                tabCharts.SelectedItem = sensitivityTab;

                await Task.Delay(250);

                double height = SensitivityAnalysis.SensitivityAnalysisChart.chart.Height;
                double width = SensitivityAnalysis.SensitivityAnalysisChart.chart.Width;
                // The sensitivity chart is temporarily set to 1000 by 500. The layout is then
                // forced so the export uses that size, and the saved Height and Width are restored
                // afterwards.
                SensitivityAnalysis.SensitivityAnalysisChart.chart.Width = 1000;
                SensitivityAnalysis.SensitivityAnalysisChart.chart.Height = 500;
                // UpdateLayout runs measure and arrange synchronously so the new size takes effect
                // before ExportToImage.
                tabCharts.InvalidateVisual();
                tabCharts.UpdateLayout();

                using (var stream = new MemoryStream())
                {
                    SensitivityAnalysis.SensitivityAnalysisChart.chart.ExportToImage(stream, 300, 300, new PngBitmapEncoder());
                    sensitivityAnalysisChartImage = Convert.ToBase64String(stream.ToArray());
                }

                // Restored as saved, so an unset or automatic size is put back unchanged.
                SensitivityAnalysis.SensitivityAnalysisChart.chart.Height = height;
                SensitivityAnalysis.SensitivityAnalysisChart.chart.Width = width;

                // reset selected index
                tabCharts.SelectedIndex = selected;

                // Cleared before the save dialog, since the rest of the export waits on the user.
                vm.IsBusy = false;

                // get save file
                SaveFileDialog dialog = new SaveFileDialog();
                // Restricts the dialog to .html files.
                dialog.Filter = "HTML File|*.html";
                dialog.Title = "Export Calculation Results";
                // The dialog's result is not checked; a cancelled dialog leaves FileName empty,
                // which the check below skips.
                dialog.ShowDialog();

                // An empty path skips both writing the report and opening it.
                string selectedFile = dialog.FileName;

                // check output file
                if (!string.IsNullOrWhiteSpace(selectedFile))
                {
                    using (Process explorer = new Process())
                    {
                        // Writes the report to the chosen path from the captured images, the
                        // current units, ReportConfig, the sensitivity axis title and the
                        // sensitivity points copied into (X, Y) tuples.
                        vm.ExportReport(
                            Properties.Resources.ApplicationName,
                            selectedFile,
                            groundSupportChartImage,
                            sensitivityAnalysisChartImage,
                            cone2dChartImage,
                            cone3dChartImage,
                            vm.LengthUnit,
                            vm.StrengthUnit,
                            vm.WeightUnit,
                            vm.DensityUnit,
                            vm.ReportConfig,
                            vm.SensitivityAnalysisViewModel.XAxisTitle,
                            vm.SensitivityAnalysisViewModel.Data
                                .Select(q => new Tuple<double, double>(q.X, q.Y))
                                .ToList()
                            );

                        // Opened through the shell only after ExportReport returns, so the file is
                        // shown in the default HTML handler once it is written.
                        explorer.StartInfo.UseShellExecute = true;
                        explorer.StartInfo.FileName = selectedFile;
                        explorer.Start();
                    }
                }
            }
            catch (IOException ex)
            {
                // Each caught error is tracked and then shown with the same message, regardless of
                // its type.
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ex);
                await SimpleIoc.Default.GetInstance<IDialogService>().ShowError("An error occured while generating the export", "Error", "OK", null);
            }
            catch (InvalidOperationException ex)
            {
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ex);
                await SimpleIoc.Default.GetInstance<IDialogService>().ShowError("An error occured while generating the export", "Error", "OK", null);
            }
            catch (Win32Exception ex)
            {
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ex);
                await SimpleIoc.Default.GetInstance<IDialogService>().ShowError("An error occured while generating the export", "Error", "OK", null);
            }
            catch (PlatformNotSupportedException ex)
            {
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ex);
                await SimpleIoc.Default.GetInstance<IDialogService>().ShowError("An error occured while generating the export", "Error", "OK", null);
            }


            // Also reached after a caught error, so the busy state never stays on after those four
            // exception types.
            vm.IsBusy = false;
        }

        /// <summary>
        /// The popup gets this window's DataContext, so it works on the same view model instance
        /// whose ReportConfig Export passes to the report.
        /// </summary>
        protected void OpenExportOptions(object sender, System.Windows.RoutedEventArgs e)
        {
            // Modal and owned by this window.
            var window = new ReportConfigPopup()
            {
                Owner = this,
                DataContext = DataContext,
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Whenever any tab's visibility changes, the first visible tab in item order is selected.
        /// This keeps the selection off a tab that was just hidden; if no tab is visible, the
        /// selection is left as it is.
        /// </summary>
        protected void RadTabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // set tab to first visible tab
            foreach(RadTabItem tab in tabCharts.Items)
            {
                // Stops at the first visible tab, so earlier tabs take priority over the one
                // currently selected.
                if (tab.Visibility == Visibility.Visible)
                {
                    tabCharts.SelectedItem = tab;
                    break;
                }
            }
        }

        /// <summary>
        /// Records a metric for each newly selected tab, using its header's text; selections that
        /// do not add a RadTabItem are not tracked.
        /// </summary>
        private void tabCharts_SelectionChanged(object sender, RadSelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is RadTabItem)
                {
                var header = (e.AddedItems[0] as RadTabItem).Header;
                // The header object is interpolated through its ToString, so a non-text header
                // gives its type's string form.
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent($"Charts/Sensitivity Analysis Tab Viewed - {header}");
            }
        }
    }
}

/*
 * Code-behind for a window that asks the user to accept or decline: accepting records the choice
 * with the metrics engine and closes the window, while declining records it and ends the whole
 * application.
 */
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NORBETOR.Mining.RockMechanics.WPF.Services;
using Telerik.Windows.Controls;
using NORBETOR.Mining.Shared.WPF.Views;

namespace NORBETOR.Mining.RockMechanics.WPF.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for LimitationsDialog.xaml
    /// </summary>
    public partial class LimitationsDialog : WindowBase
    {

        public LimitationsDialog()
        {
            InitializeComponent();
        }

        protected void Accept_Click(object sender, RoutedEventArgs e)
        {
            // The engine is resolved from the default SimpleIoc container on each click, so it
            // must already be registered there.
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackLimitationsAccepted();
            this.Close();

        }
        
        protected void Quit_Click(object sender, RoutedEventArgs e)
        {
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackLimitationsDeclined();
            // Exits the whole process with code 0 instead of closing only this window.
            Environment.Exit(0);
        }
    }
}

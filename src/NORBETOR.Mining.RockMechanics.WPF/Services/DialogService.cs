/*
 * Shows each message or question in WPF's MessageBox, which blocks until it is closed, so every
 * returned Task is already complete and any callback has already run. The box's own OK or Yes/No
 * buttons appear whatever button texts are passed.
 */
using GalaSoft.MvvmLight.Views;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace NORBETOR.Mining.RockMechanics.WPF.Services
{
    /// <summary>
    /// Messages and questions through WPF's message box; each call returns once it is closed.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowError(string message, string title, string buttonText, Action afterHideCallback)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            // The callback runs after the box closes and before the finished task is returned.
            afterHideCallback?.Invoke();
            return Task.CompletedTask;
        }

        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback)
        {
            // Only the exception's Message is shown; a null error throws NullReferenceException
            // here.
            return ShowError(error.Message, title, buttonText, afterHideCallback);
        }

        public Task ShowMessage(string message, string title)
        {
            // With no button text and no callback, the box simply closes.
            return ShowMessage(message, title, null, null);
        }

        public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
            afterHideCallback?.Invoke();
            return Task.CompletedTask;
        }

        /// <summary>
        /// A Yes/No question; true when the user answers Yes.
        /// </summary>
        public Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
        {
            bool confirmed = MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            afterHideCallback?.Invoke(confirmed);
            // The task already holds the answer, so awaiting callers resume at once.
            return Task.FromResult(confirmed);
        }

        public Task ShowMessageBox(string message, string title)
        {
            return ShowMessage(message, title);
        }
    }
}

using System.Windows;

namespace NORBETOR.Mining.Shared.WPF.Services
{
    /// <summary>
    /// So WPF services which are invalid for most of the SystemForms has an interface saying functions any WPF app should implement.
    /// Attempting take off a SystemForms dependency
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Returns the chosen file path for the importer.
        /// </summary>
        string OpenFileDialog();

        /// <summary>
        /// Returns bool of yes or no only
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        bool Confirm(string text);

        /// <summary>
        /// Returns bool of yes or no only, allows for passing a requestor for getting context dependent dialogs
        /// </summary>
        /// <param name="requestor"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        bool Confirm(object requestor,
                     string text);

        /// <summary>
        /// Shows information only; no result is returned to the caller.
        /// </summary>
        void Message(string header, string text);
    }
}

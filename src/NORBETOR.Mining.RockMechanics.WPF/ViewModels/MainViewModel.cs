/*
 * Runs the main calculation screen: it holds the current input, rebuilds the output, chart and
 * sensitivity view models from it, and handles new, open and save of calculation files, plus the
 * recent-project list, help and export requests. LoadModel builds the child view models, Calculate
 * validates the input and builds a SpanOutput or ConeOutput depending on the calculation method,
 * GetOutputErrors checks that result, CalculateSensitivityAnalysis adds sensitivity data, and
 * NotifyOutputChanged pushes everything into the chart and bolt-data view models. Edits reach this
 * class through PropertyChanged handlers, which mark the calculation dirty and recalculate. Files
 * are JSON copies of the input model, and _currentFilename together with IsDirty decides whether a
 * save prompt or a save dialog is needed. Dialogs, recent projects and metrics come from
 * SimpleIoc.Default, so those services must be registered before the constructor runs.
 */
namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Views;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using NORBETOR.Mining.RockMechanics.Domain.Enums;
    using NORBETOR.Mining.RockMechanics.Domain.Models;
    using NORBETOR.Mining.RockMechanics.Domain.Report;
    using NORBETOR.Mining.RockMechanics.WPF.Properties;
    using NORBETOR.Mining.RockMechanics.WPF.Services;
    using NORBETOR.Mining.Shared.Metrics;

    public class MainViewModel : RockMechanicsBaseViewModel
    {
        /// <summary>
        /// Guard for Calculate and CalculateSensitivityAnalysis: while false, both return at once,
        /// so nothing runs against child view models that LoadModel is still replacing.
        /// </summary>
        bool areValuesLoaded = false;
        bool _isBusy;
        /// <summary>
        /// Null means the calculation has never been saved or opened; Title then shows "New
        /// Calculation" and SaveFile falls through to the Save As dialog.
        /// </summary>
        string _currentFilename;
        /// <summary>
        /// True once any input property changes after a load or save; it drives the "*" in Title
        /// and the save prompts in NewFile, OpenFile, OpenRecentProject and CanWindowClose.
        /// </summary>
        bool _isDirty;
        string _errorMessage;

        /// <summary>
        /// Maps a help section to a topic key and broadcasts it over the default Messenger with the
        /// notification "Help"; this class does not display the help itself.
        /// </summary>
        public RelayCommand<ContextualHelp> HelpCommand { get; private set; }

        public InputParametersViewModel InputParametersViewModel { get; set; }

        /// <summary>
        /// Written by Calculate only: it is replaced with a new instance built from a fresh
        /// SpanOutput or ConeOutput each time input validation passes, and stays as it was when
        /// validation fails.
        /// </summary>
        public OutputParametersViewModel OutputParametersViewModel { get; set; }

        public BoltDataViewModel BoltDataViewModel { get; set; }

        public SpanChartViewModel SpanChartViewModel { get; set; }

        public ConeChartViewModel ConeChartViewModel { get; set; }

        public SensitivityAnalysisViewModel SensitivityAnalysisViewModel { get; set; }

        public RelayCommand ExportCommand { get; set; }

        public RelayCommand NewFileCommand { get; set; }

        public RelayCommand OpenFileCommand { get; set; }

        public RelayCommand SaveFileCommand { get; set; }

        public RelayCommand SaveAsFileCommand { get; set; }

        public RelayCommand ExitCommand { get; set; }

        public RelayCommand<RecentProject> OpenRecentProjectCommand { get; set; }

        /// <summary>
        /// Replaced with a new list on each UpdateRecentProjects call rather than edited in place,
        /// so bindings see the change through the raised "RecentProjects" notification.
        /// </summary>
        public IList<RecentProject> RecentProjects { get; set; }

        /// <summary>
        /// Set to true at the start of the open and save operations and back to false when they
        /// finish or fail with one of the handled exception types.
        /// </summary>
        public bool IsBusy
        {
            get { return this._isBusy; }
            set
            {
                this._isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public string Title
        {
            get
            {
                // For example, with no file name and unsaved edits this gives the application name
                // followed by " - New Calculation*"; after a save to a path the path replaces "New
                // Calculation" and the "*" goes away.
                return Resources.ApplicationName + " - " + (this._currentFilename ?? "New Calculation") + (this.IsDirty ? "*" : string.Empty);
            }
        }

        public bool IsDirty
        {
            get
            {
                return this._isDirty;
            }

            set
            {
                this._isDirty = value;
                this.RaisePropertyChanged("IsDirty");
                // Title is computed from IsDirty, so it has to be announced as well or the window
                // caption would keep showing the old "*" state.
                this.RaisePropertyChanged("Title");
            }
        }

        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set
            {
                this._errorMessage = value;
                // ExportCommand may run only while ErrorMessage is blank, so every change here
                // must re-query its CanExecute or the export button would stay stuck in its old
                // state.
                this.ExportCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Gets or sets the unit system being used in the input parameters
        /// </summary>
        public UnitSystem Units
        {
            get
            {
                return InputParametersViewModel.Model.UnitSystem;
            }

            // Converts only when the value actually differs, which keeps repeated sets from
            // converting the stored numbers twice; English calls ConvertToImperial and Metric
            // calls ConvertToMetric on the same model that Calculate reads.
            set
            {
                if (InputParametersViewModel.Model.UnitSystem != value)
                {
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Unit System Changed - " + value.ToString());
                    if (value == UnitSystem.English)
                    {
                        InputParametersViewModel.Model.ConvertToImperial();
                    }
                    else if (value == UnitSystem.Metric)
                    {
                        InputParametersViewModel.Model.ConvertToMetric();
                    }

                    // After a conversion every bound input value and every unit label below has
                    // changed, so all view models are told to refresh everything at once.
                    this.NotifyEverythingChanged();
                }
            }
        }

        public string DensityUnit
        {
            get
            {
                // This and the label properties below test only for English; any other unit system
                // gets the metric text, so a new unit system would need its own branch in each of
                // them.
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "lb/ft³" : "kg/m³";
            }            
        }

        public string LengthUnit
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "ft" : "m";
            }
        }

        public string WeightUnit
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "ton" : "kN";
            }
        }

        public string MassUnit
        {
            get
            {
                // MassUnit and MassUnit2 differ only in the metric case, "kg" against "Tonne";
                // both give "ton" for English.
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "ton" : "kg";
            }
        }

        public string MassUnit2
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "ton" : "Tonne";
            }
        }

        public string StrengthUnit
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "ton/ft" : "kN/m";
            }
        }

        public string BoltDataXPositionHeader
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "X-position (ft)" : "X-position (m)";
            }
        }

        public string BoltDataYPositionHeader
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "Y-position (ft)" : "Y-position (m)";
            }
        }

        public string BoltDataBondLengthHeader
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "Bond length (ft)" : "Bond length (m)";
            }
        }

        public string EffectiveBoltSupportLabel
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "Effective bolt support capacity (ton)" : "Effective bolt support capacity (Tonne)";
            }
        }

        public string ChartXAxisTitle
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "Width (ft)" : "Width (m)";
            }
        }

        public string ChartYAxisTitle
        {
            get
            {
                return (InputParametersViewModel.Model.UnitSystem == UnitSystem.English) ? "Height (ft)" : "Height (m)";
            }
        }

        /// <summary>
        /// Gets or sets the report config.
        /// </summary>
        public ReportConfig ReportConfig { get; set; } = new ReportConfig() { IncludeBoltDataTable = true };

        /// <summary>
        /// Loads the model input and recalculates.
        /// </summary>
        /// <param name="input">The input being loaded.</param>
        private void LoadModel(InputParameters input = null)
        {
            // Cleared first so that any Calculate or CalculateSensitivityAnalysis call made while
            // the child view models are being replaced returns without touching half-built state.
            this.areValuesLoaded = false;

            // remove event handler if it exists
            if (this.InputParametersViewModel != null)
            {
                // Handlers are removed from the old instances so that a discarded view model can
                // no longer mark this calculation dirty or start a recalculation.
                this.InputParametersViewModel.PropertyChanged -= InputParametersViewModel_PropertyChanged;
            }

            if (this.SensitivityAnalysisViewModel != null)
            {
                this.SensitivityAnalysisViewModel.PropertyChanged -= SensitivityAnalysisViewModel_PropertyChanged;
            }

            // load input model
            this.InputParametersViewModel = new InputParametersViewModel(input);

            // generate new outputs
            this.BoltDataViewModel = new BoltDataViewModel();
            this.SpanChartViewModel = new SpanChartViewModel();
            this.ConeChartViewModel = new ConeChartViewModel();
            this.SensitivityAnalysisViewModel = new SensitivityAnalysisViewModel();
            // Set only after every child view model exists, because Calculate and
            // NotifyOutputChanged read all of them.
            this.areValuesLoaded = true;

            // calculate model output
            this.Calculate();
            // Calculate already runs this after a calculation with no errors; calling it here
            // makes sure the new sensitivity view model also gets its error message or data after
            // a load.
            this.CalculateSensitivityAnalysis();

            // notify that outputs changed
            this.NotifyOutputChanged();

            // add event handlers
            this.InputParametersViewModel.PropertyChanged += InputParametersViewModel_PropertyChanged;
            // Handlers are attached only after the first calculation, so the loading steps
            // themselves never set IsDirty.
            this.SensitivityAnalysisViewModel.PropertyChanged += SensitivityAnalysisViewModel_PropertyChanged;

            // Setting false also raises "Title", so the caption drops any "*" left from the
            // previous calculation.
            this.IsDirty = false;
        }

        #region Commands

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel" /> class.
        /// </summary>
        public MainViewModel()
        {
            // Runs before any command exists, which needs IRecentProjects to be registered in
            // SimpleIoc by the time this view model is built.
            this.UpdateRecentProjects();

            this.NewFileCommand = new RelayCommand(NewFile);
            this.OpenFileCommand = new RelayCommand(OpenFile);
            this.OpenRecentProjectCommand = new RelayCommand<RecentProject>(OpenRecentProject);
            // SaveAsFile and SaveFile return bool, so they are wrapped in lambdas to fit the
            // parameterless Action that RelayCommand takes; the result is dropped here.
            this.SaveAsFileCommand = new RelayCommand(() => { this.SaveAsFile(); });
            this.SaveFileCommand = new RelayCommand(() => { this.SaveFile(); });
            this.ExitCommand = new RelayCommand(Quit);
            this.HelpCommand = new RelayCommand<ContextualHelp>((section) =>
            {
                // Each section sends a fixed topic key; a section with no case, including any
                // value added to ContextualHelp later, falls to the default branch.
                switch (section)
                {
                    case ContextualHelp.CalculationParameters:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "calculationparameters", "Help"));
                            break;
                        }

                    case ContextualHelp.ExcavationParameters:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "excavationparameters", "Help"));
                            break;
                        }

                    case ContextualHelp.Span2SupportParameters:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "supportparameters", "Help"));
                            break;
                        }

                    case ContextualHelp.ProjectSettings:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "projectsettings", "Help"));
                            break;
                        }

                    case ContextualHelp.FactorOfSafetyCalculationParameters:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "factorofsafetycalculationparameters", "Help"));
                            break;
                        }

                    case ContextualHelp.IndividualBoltParameters:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "individualboltparameters", "Help"));
                            break;
                        }

                    case ContextualHelp.Span12NetSpan3NetSection:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "12spanand13spanfortunnelsanddrifts", "Help"));
                            break;
                        }

                    case ContextualHelp.ConeIntersectionSupportParameters:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "conesupport3dforintersections", "Help"));
                            break;
                        }

                    case ContextualHelp.FOSSensitivityAnalysis:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "fossensitivityanalysis", "Help"));
                            break;
                        }

                    case ContextualHelp.AppendixAApplicationMetrics:
                        {
                            Messenger.Default.Send(new NotificationMessage(this, "appendixaapplicationmetrics", "Help"));
                            break;
                        }

                    default:
                        {
                            // A null topic is sent for sections without a mapping; what the
                            // receiver does with it is up to the receiver.
                            Messenger.Default.Send(new NotificationMessage(this, null, "Help"));
                            break;
                        }
                }
            });

            // Export is enabled only while ErrorMessage is null, empty or whitespace, which
            // Calculate keeps in step with validation and output errors.
            this.ExportCommand = new RelayCommand(Export, () => { return string.IsNullOrWhiteSpace(this.ErrorMessage); });

            // load initial model
            this._currentFilename = null;
            // The filename is cleared before the default model is loaded, so the first Title reads
            // "New Calculation".
            this.LoadModel();
        }

        public bool CanWindowClose()
        {
            // Short-circuit order matters: a clean calculation closes at once; otherwise the
            // prompt is shown, answering No returns true and discards the changes, and answering
            // Yes returns whatever SaveFile returns, so a failed or cancelled save keeps the
            // window open.
            return !this.IsDirty || !SimpleIoc.Default.GetInstance<IDialogService>().ShowMessage("The current calculation is not saved. Do you want to save before exiting?", "Save", "Yes", "No", null).Result || this.SaveFile();
        }

        /// <summary>
        /// Creates a new file.
        /// </summary>
        protected void NewFile()
        {
            // Answering No discards the unsaved changes; answering Yes and then failing or
            // cancelling the save leaves the current calculation untouched.
            if (this.IsDirty)
            {
                if (SimpleIoc.Default.GetInstance<IDialogService>().ShowMessage("The current calculation is not saved. Do you want to save before opening a new file?", "Save", "Yes", "No", null).Result)
                {
                    if (!this.SaveFile())
                    {
                        return;
                    }
                }
            }

            // The filename is cleared before LoadModel so that the next SaveFile asks for a
            // location instead of overwriting the previous file.
            this._currentFilename = null;
            this.LoadModel();
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackNewFileCreated();
        }

        /// <summary>
        /// Opens a project file from dialog box.
        /// </summary>
        protected void OpenFile()
        {
            // Same prompt rule as NewFile: only a Yes followed by an unsuccessful save stops the
            // open.
            if (this.IsDirty)
            {
                if (SimpleIoc.Default.GetInstance<IDialogService>().ShowMessage("The current calculation is not saved. Do you want to save before opening another file?", "Save", "Yes", "No", null).Result)
                {
                    if (!this.SaveFile())
                    {
                        return;
                    }
                }
            }

            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = "Calculation File|*.rmcalc";
            openFileDlg.Title = "Open Calculation file";
            // The dialog result is not checked; when the user cancels, FileName is empty, and
            // OpenFile(string) then skips loading and only toggles IsBusy.
            openFileDlg.ShowDialog();

            string filePath = openFileDlg.FileName;

            OpenFile(filePath);
        }

        /// <summary>
        /// Open a project file.
        /// </summary>
        /// <param name="filename">The name of the file.</param>
        protected void OpenFile(string filename)
        {
            // Set before the empty-name check, so a cancelled dialog still sets IsBusy to true and
            // then back to false at the end.
            this.IsBusy = true;

            if (!string.IsNullOrWhiteSpace(filename))
            {
                // verify file exists
                if (!File.Exists(filename))
                {
                    // A missing file is dropped from the recent list before the error is shown,
                    // and the UpdateRecentProjects call after the branch then removes it from the
                    // menu.
                    SimpleIoc.Default.GetInstance<IRecentProjects>().RemoveFromRecentProjects(filename);
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError($"The file {filename} does not exist.", "Error", "OK", null);
                }
                else try
                {
                    // The file holds a JSON-serialized InputParameters, the same form SaveFile and
                    // SaveAsFile write; a read or parse failure lands in one of the catch blocks
                    // below before any state changes.
                    InputParameters input = JsonConvert.DeserializeObject<InputParameters>(File.ReadAllText(filename));
                    // The filename is taken only once the file has been read, so a failed open
                    // keeps the previous file as the target of Save.
                    this._currentFilename = filename;
                    this.LoadModel(input);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackFileOpened();
                    SimpleIoc.Default.GetInstance<IRecentProjects>().AddToRecentProjects(new RecentProject() { Location = this._currentFilename, LastOpened = DateTime.Now });
                }
                catch (ArgumentException ae)
                {
                    // The five handlers show the same message and record the exception; the loaded
                    // model, the filename and IsDirty all stay as they were before the open.
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error opening file - " + filename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ae);
                }
                catch (IOException ioe)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error opening file - " + filename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ioe);
                }
                catch (NotSupportedException nse)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error opening file - " + filename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(nse);
                }
                catch (System.Security.SecurityException se)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error opening file - " + filename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(se);
                }
                catch (JsonException je)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error opening file - " + filename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(je);
                }

                // update recent projects menu
                this.UpdateRecentProjects();
            }

            // Reached on every path that raises none of the caught exception types; any other
            // exception leaves IsBusy set.
            this.IsBusy = false;
        }

        /// <summary>
        /// Opens a recent project.
        /// </summary>
        /// <param name="project">The project being opened.</param>
        protected void OpenRecentProject(RecentProject project)
        {
            // The selection is tracked before the save prompt, so it is counted even when the open
            // is abandoned.
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent("Recent Project Selected");
            // Asks to save unsaved changes as the Open command does; a failed or cancelled save
            // keeps the current calculation.
            if (this.IsDirty && SimpleIoc.Default.GetInstance<IDialogService>().ShowMessage("The current calculation is not saved. Do you want to save before opening another file?", "Save", "Yes", "No", null).Result && !this.SaveFile())
            {
                return;
            }

            // Passes the stored Location straight through, so a recent entry whose file no longer
            // exists gets the missing-file handling in OpenFile(string).
            this.OpenFile(project.Location);
        }

        /// <summary>
        /// Saves the project file to a selected file location
        /// </summary>
        protected bool SaveAsFile()
        {
            Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog();
            saveFileDlg.Filter = "Calculation File|*.rmcalc";
            saveFileDlg.Title = "Save Calculation File";

            // The dialog result is not checked; a cancel leaves FileName empty, which the next
            // test turns into a false return with nothing written.
            saveFileDlg.ShowDialog();

            string filePath = saveFileDlg.FileName;

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                try
                {
                    this.IsBusy = true;
                    // Only the input model is stored; outputs are rebuilt by Calculate when the
                    // file is opened again.
                    string serializedInput = JsonConvert.SerializeObject(this.InputParametersViewModel.Model);
                    File.WriteAllText(filePath, serializedInput);
                    this._currentFilename = filePath;
                    // The new path is adopted and IsDirty cleared only after the write succeeds,
                    // so later plain saves go to this path.
                    this.IsDirty = false;
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackFileSaved();
                    SimpleIoc.Default.GetInstance<IRecentProjects>().AddToRecentProjects(new RecentProject() { Location = this._currentFilename, LastOpened = DateTime.Now });
                    this.UpdateRecentProjects();
                    this.IsBusy = false;
                    return true;
                }
                catch (ArgumentException ae)
                {
                    // Each handler shows the same error text built from _currentFilename and
                    // records the exception; the method then returns false, which the save prompts
                    // treat as an abort.
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ae);
                }
                catch (IOException ioe)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ioe);
                }
                catch (NotSupportedException nse)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(nse);
                }
                catch (System.Security.SecurityException se)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(se);
                }

                // Reached only after a handled exception, since the success path returns inside
                // the try.
                this.IsBusy = false;
            }

            return false;            
        }

        /// <summary>
        /// Saves the project file to the selected location. If no file location exist it will bring
        /// up a save file dialog window to select the file save location and file name.
        /// </summary>
        protected bool SaveFile()
        {
            // With a known filename the file is overwritten in place; otherwise the call falls
            // through to SaveAsFile at the end.
            if (!string.IsNullOrWhiteSpace(this._currentFilename))
            {
                this.IsBusy = true;
                // The save is recorded before the write is attempted, so it is counted even when
                // the write then fails.
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackFileSaved();
                try
                {
                    string serializedInput = JsonConvert.SerializeObject(this.InputParametersViewModel.Model);
                    File.WriteAllText(this._currentFilename, serializedInput);
                    this.IsDirty = false;
                    this.IsBusy = false;
                    SimpleIoc.Default.GetInstance<IRecentProjects>().AddToRecentProjects(new RecentProject() { Location = this._currentFilename, LastOpened = DateTime.Now });
                    this.UpdateRecentProjects();
                    return true;
                }
                catch (ArgumentException ae)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ae);
                }
                catch (IOException ioe)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(ioe);
                }
                catch (NotSupportedException nse)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(nse);
                }
                catch (System.Security.SecurityException se)
                {
                    SimpleIoc.Default.GetInstance<IDialogService>().ShowError("Error saving file - " + this._currentFilename, "Error", "OK", null);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackHandledError(se);
                }

                this.IsBusy = false;
                return false;
            }

            // An unsaved calculation gets the Save As dialog, and its bool result (false on cancel
            // or failure) is returned as this method's result.
            return this.SaveAsFile();
        }

        /// <summary>
        /// Updates the recent projects list.
        /// </summary>
        protected void UpdateRecentProjects()
        {
            // The list is rebuilt from the service on each call, so it matches whatever order and
            // contents IRecentProjects returns.
            this.RecentProjects = new List<RecentProject>();

            foreach (var project in SimpleIoc.Default.GetInstance<IRecentProjects>().GetRecentProjects())
            {
                this.RecentProjects.Add(project);
            }

            this.RaisePropertyChanged("RecentProjects");
        }

        /// <summary>
        /// Exits the application.
        /// </summary>
        protected void Quit()
        {
            if (this.CanWindowClose())
            {
                // Ends the process with exit code 0 only after CanWindowClose returns true, that
                // is, with no unsaved changes, with the user declining to save, or after a
                // successful save.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Exports a printable PDF report.
        /// </summary>
        protected void Export()
        {
            // Records which sections the current ReportConfig asks for before the export request
            // goes out.
            SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackReportExported(this.ReportConfig.IncludeBoltDataTable, this.ReportConfig.IncludeSensitivityAnalysisChart, this.ReportConfig.IncludeSensitivityAnalysisTable);
            // Only broadcasts an "Export" notification over the default Messenger; no file is
            // written at this point.
            Messenger.Default.Send(new NotificationMessage("Export"));
        }

        /// <summary>
        /// Exports a printable PDF report.
        /// </summary>
        /// <param name="applicationName">The application name.</param>
        /// <param name="filename">The filename being exported to.</param>
        /// <param name="groundSupportChartImage">The ground support chart image.</param>
        /// <param name="sensitivityAnalysisChartImage">The sensitivity analysis chart image.</param>
        /// <param name="cone2dChartImage">The 2D cone chart image.</param>
        /// <param name="cone3dChartImage">The 3D cone chart image.</param>
        public void ExportReport(string applicationName, string filename, string groundSupportChartImage, string sensitivityAnalysisChartImage, string cone2dChartImage, string cone3dChartImage, string lengthUnit, string strengthUnit, string weightUnit, string densityUnit, ReportConfig reportConfig, string sensitivityAnalysisType, ICollection<Tuple<double, double>> sensitivityAnalysisData)
        {
            // The second argument false truncates an existing file rather than appending, and the
            // text is written as UTF-8.
            using (StreamWriter sw = new StreamWriter(filename, false, Encoding.UTF8))
            {
                // Combines the caller-supplied chart images, unit labels and sensitivity data with
                // the live input model and both outputs; for any one calculation method only one
                // of SpanOutput and ConeOutput is built, so the other can be null.
                Report report = new Report
                {
                    Model = new ReportModel
                    {
                        ApplicationName = applicationName,
                        cone2dChartImage = cone2dChartImage,
                        cone3dChartImage = cone3dChartImage,
                        groundSupportChartImage = groundSupportChartImage,
                        sensitivityAnalysisChartImage = sensitivityAnalysisChartImage,
                        DensityUnit = densityUnit,
                        LengthUnit = lengthUnit,
                        StrengthUnit = strengthUnit,
                        WeightUnit = weightUnit,
                        InputParameters = this.InputParametersViewModel.Model,
                        ReportConfig = reportConfig,
                        SensitivityAnalysisType = sensitivityAnalysisType,
                        SensitivityAnalysisData = sensitivityAnalysisData,
                        ConeOutput = this.OutputParametersViewModel.ConeOutput,
                        SpanOutput = this.OutputParametersViewModel.SpanOutput,
                    }
                };

                // The whole report is produced as one string by GenerateString and written in a
                // single call before the writer is disposed.
                sw.Write(report.GenerateString());
            }
        }

        #endregion Commands

        /// <summary>
        /// Calculates the sensitivity analysis for the output.
        /// </summary>
        private void CalculateSensitivityAnalysis()
        {
            // Returns while LoadModel is rebuilding the child view models.
            if (!this.areValuesLoaded)
            {
                return;
            }

            // Joining a one-element array gives the Error text unchanged, with a null Error
            // becoming an empty string.
            var validationMessages = string.Join("\n", new[] { this.SensitivityAnalysisViewModel.Error });
            if (!string.IsNullOrWhiteSpace(validationMessages))
            {
                this.SensitivityAnalysisViewModel.ErrorMessage = validationMessages;
                if (this.OutputParametersViewModel.SpanOutput != null)
                {
                    // Stale sensitivity data is removed from whichever output exists, so the
                    // charts stop showing results for settings that no longer validate.
                    this.OutputParametersViewModel.SpanOutput.SensitivityAnalysisData = null;
                }

                if (this.OutputParametersViewModel.ConeOutput != null)
                {
                    this.OutputParametersViewModel.ConeOutput.SensitivityAnalysisData = null;
                }

                return;
            }

            // Clears a previous sensitivity error before new data is computed.
            this.SensitivityAnalysisViewModel.ErrorMessage = string.Empty;
            // OneHalfSpanWedge and OneThirdSpanBlock share SpanOutput; only ConeSupport uses
            // ConeOutput, and any other method produces no sensitivity data.
            if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneHalfSpanWedge || this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
            {
                if (this.OutputParametersViewModel.SpanOutput != null)
                {
                    // The data is computed from the span output and the current input, then stored
                    // back on that same output object, where NotifyOutputChanged passes it to the
                    // sensitivity chart.
                    this.OutputParametersViewModel.SpanOutput.SensitivityAnalysisData = this.OutputParametersViewModel.SpanOutput.CalculateSensitivityAnalysis(this.InputParametersViewModel.Model);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent(
                        "Sensitivity Analysis Calculated",
                        new Dictionary<string, string>
                            {
                                { "Calculation Method", this.InputParametersViewModel.Model.CalculationMethod.ToString() },
                                { "Type", this.InputParametersViewModel.Model.SensitivityType.ToString() },
                                { "Support Level", this.InputParametersViewModel.Model.SensitivitySupportLevel.ToString() }
                            });
                }
            }
            else
            {
                // Both the method and a non-null ConeOutput are required; Calculate sets the
                // outputs to null when output errors exist, so in that case no data is computed.
                if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.ConeSupport && this.OutputParametersViewModel.ConeOutput != null)
                {
                    this.OutputParametersViewModel.ConeOutput.SensitivityAnalysisData = this.OutputParametersViewModel.ConeOutput.CalculateSensitivityAnalysis(this.InputParametersViewModel.Model);
                    SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent(
                        "Sensitivity Analysis Calculated",
                        new Dictionary<string, string>
                            {
                                { "Calculation Method", this.InputParametersViewModel.Model.CalculationMethod.ToString() },
                                { "Type", this.InputParametersViewModel.Model.SensitivityType.ToString() },
                                { "Support Level", this.InputParametersViewModel.Model.SensitivitySupportLevel.ToString() }
                            });
                }
            }
        }

        /// <summary>
        /// Calculates based on the input.
        /// </summary>
        private void Calculate()
        {
            // Returns while LoadModel is rebuilding the child view models.
            if (!this.areValuesLoaded)
            {
                return;
            }

            // Input validation errors stop the calculation before any output is built and leave
            // the previous output view model in place.
            var validationMessages = this.InputParametersViewModel.Error;
            if (!string.IsNullOrWhiteSpace(validationMessages))
            {
                this.ErrorMessage = validationMessages;
                return;
            }

            // Clears any earlier input error before the output is built, so only output errors can
            // fill ErrorMessage below.
            this.ErrorMessage = string.Empty;

            if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneHalfSpanWedge
                || this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
            {
                // A new output view model is created on each valid calculation, so the chart and
                // bolt-data view models are always fed from outputs built from the current input.
                var spanOutput = new SpanOutput(this.InputParametersViewModel.Model);
                this.OutputParametersViewModel = new OutputParametersViewModel(spanOutput);
            }
            else if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.ConeSupport)
            {
                // 3D Cone Body
                var coneOutput = new ConeOutput(this.InputParametersViewModel.Model);
                this.OutputParametersViewModel = new OutputParametersViewModel(coneOutput);
            }

            // Checks the freshly built output; the bolt-count limit and the empty-result case are
            // found here, not by input validation.
            var outputErrors = this.GetOutputErrors();
            if (outputErrors.Any())
            {
                // Each error becomes a bulleted line; for example two errors A and B give "• A"
                // and "• B" joined by a newline, which also disables ExportCommand.
                this.ErrorMessage = string.Join("\n", outputErrors.Select(q => "• " + q.Value));
                // Both outputs are nulled so that NotifyOutputChanged and
                // CalculateSensitivityAnalysis skip loading results that failed the checks.
                this.OutputParametersViewModel.SpanOutput = null;
                this.OutputParametersViewModel.ConeOutput = null;
            }
            else
            {
                this.ErrorMessage = string.Empty;
                // The support-level count adds one per enabled level; for example levels 1 and 3
                // enabled and the other three off give "2".
                SimpleIoc.Default.GetInstance<IRockMechanicsMetricsEngine>().TrackEvent(
                    "Calculation Performed",
                    new Dictionary<string, string>
                        {
                            { "Calculation Method", this.InputParametersViewModel.Model.CalculationMethod.ToString() },
                            {
                                "Number of Support Levels Enabled",
                                ((this.InputParametersViewModel.Model.SupportParametersLevel1.IsEnabled ? 1 : 0) +
                                (this.InputParametersViewModel.Model.SupportParametersLevel2.IsEnabled ? 1 : 0) +
                                (this.InputParametersViewModel.Model.SupportParametersLevel3.IsEnabled ? 1 : 0) +
                                (this.InputParametersViewModel.Model.SupportParametersLevel4.IsEnabled ? 1 : 0) +
                                (this.InputParametersViewModel.Model.SupportParametersLevel5.IsEnabled ? 1 : 0)).ToString()
                            }
                        });
                // Sensitivity analysis runs only after a calculation with no output errors,
                // because it reads the output that was just built.
                this.CalculateSensitivityAnalysis();
            }

            // Runs on every path that gets past input validation, including the output-error path,
            // so the views refresh either way.
            this.NotifyOutputChanged();
        }

        /// <summary>
        /// Gets the output errors.
        /// </summary>
        /// <returns>The list of errors.</returns>
        private List<KeyValuePair<string, string>> GetOutputErrors()
        {
            // Reads the OutputParametersViewModel that Calculate has just replaced; for a method
            // that is neither span nor cone, no check runs and the list stays empty.
            var errors = new List<KeyValuePair<string, string>>();
            if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneHalfSpanWedge || this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
            {
                 // When BoltData is null the lifted comparison is false, so a null list skips this
                 // message and is caught by the next check; for example 3,001 bolts adds this
                 // error only, and 0 bolts adds the next one only.
                 if (this.OutputParametersViewModel.SpanOutput.BoltData?.Count > 3000)
                {
                    errors.Add(new KeyValuePair<string, string>("Output", "Cannot perform calculation for more than 3,000 bolts. Adjust input parameters to reduce the number of bolts."));
                }

                // Covers both a null and an empty bolt list; at most one of these two span
                // messages can apply to a given output.
                if (this.OutputParametersViewModel.SpanOutput.BoltData == null || !this.OutputParametersViewModel.SpanOutput.BoltData.Any())
                {
                    errors.Add(new KeyValuePair<string, string>("Output", "Cannot perform calculation based on input parameters."));
                }
            }
            else if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.ConeSupport)
            {
                // A null DataFrames is reported with the same bolt-limit message that the span
                // branch uses, while an empty but non-null collection gets the generic message.
                if (this.OutputParametersViewModel.ConeOutput.DataFrames == null)
                {
                    errors.Add(new KeyValuePair<string, string>("Output", "Cannot perform calculation for more than 3,000 bolts. Adjust input parameters to reduce the number of bolts."));
                }
                else if (!this.OutputParametersViewModel.ConeOutput.DataFrames.Any())
                {
                    errors.Add(new KeyValuePair<string, string>("Output", "Cannot perform calculation based on input parameters."));
                }
            }

            // An empty list means the output passed; Calculate uses Any() on it to choose between
            // the error path and the sensitivity path.
            return errors;
        }

        /// <summary>
        /// Notifies that everything may have changed.
        /// </summary>
        private void NotifyEverythingChanged()
        {
            // An empty property name tells WPF bindings that every property of the object has
            // changed, so each view model named here is fully re-read.
            this.InputParametersViewModel.RaisePropertyChanged(string.Empty);
            this.InputParametersViewModel.SupportParametersLevel1ViewModel.RaisePropertyChanged(string.Empty);
            this.InputParametersViewModel.SupportParametersLevel2ViewModel.RaisePropertyChanged(string.Empty);
            this.InputParametersViewModel.SupportParametersLevel3ViewModel.RaisePropertyChanged(string.Empty);
            this.InputParametersViewModel.SupportParametersLevel4ViewModel.RaisePropertyChanged(string.Empty);
            this.InputParametersViewModel.SupportParametersLevel5ViewModel.RaisePropertyChanged(string.Empty);
            this.SensitivityAnalysisViewModel.RaisePropertyChanged(string.Empty);
            
            // Output-side view models and this class's own unit labels are refreshed through the
            // shared path.
            this.NotifyOutputChanged();
        }

        /// <summary>
        /// Notifies that our output changed.
        /// </summary>
        private void NotifyOutputChanged()
        {
            // Only the bolt table and chart for the active method are reloaded, and only when its
            // output survived the error checks; otherwise they keep their previous contents.
            if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneHalfSpanWedge || this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.OneThirdSpanBlock)
            {
                if (this.OutputParametersViewModel.SpanOutput != null)
                {
                    this.BoltDataViewModel.LoadDataPoints(this.OutputParametersViewModel.SpanOutput.BoltData);
                    this.SpanChartViewModel.LoadChartFromModel(this.InputParametersViewModel.Model, this.OutputParametersViewModel.SpanOutput);
                }
            }
            else
            {
                if (this.InputParametersViewModel.Model.CalculationMethod == CalculationMethod.ConeSupport && this.OutputParametersViewModel.ConeOutput != null)
                {
                    // The cone frames are copied into a list because LoadDataPoints is given a
                    // list, as it is for the span output's BoltData.
                    var boltData = this.OutputParametersViewModel.ConeOutput.DataFrames.ToList();
                    
                    this.BoltDataViewModel.LoadDataPoints(boltData);
                    this.ConeChartViewModel.LoadChartFromModel(this.InputParametersViewModel.Model, this.OutputParametersViewModel.ConeOutput);
                }
            }
            
            // The sensitivity chart is always reloaded and receives both outputs, either of which
            // may be null.
            this.SensitivityAnalysisViewModel.LoadChartFromModel(this.InputParametersViewModel.Model, this.OutputParametersViewModel.SpanOutput, this.OutputParametersViewModel.ConeOutput);

            // Raising with an empty name refreshes every binding on this view model, including
            // Title and the unit labels, and on both chart view models.
            this.RaisePropertyChanged(string.Empty);
            this.ConeChartViewModel.RaisePropertyChanged(string.Empty);
            this.SpanChartViewModel.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Every input edit lands here: it refreshes the sensitivity options the edit can affect,
        /// marks the calculation dirty and usually recalculates.
        /// </summary>
        private void InputParametersViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are compared as strings, so any PropertyChanged raised by the input
            // view model with a matching name triggers these reloads.
            if (e.PropertyName == nameof(InputParameters.CalculationMethod))
            {
                this.SensitivityAnalysisViewModel.LoadListOptions();
            }
            else if (e.PropertyName == nameof(SupportParameters.IsEnabled))
            {
                this.SensitivityAnalysisViewModel.LoadSupportOptions();
            }

            // Marked dirty before the recalculation, so the edit is kept as unsaved even if
            // Calculate then reports errors.
            this.IsDirty = true;

            // The four descriptive fields do not feed the calculation, so editing them only marks
            // the file dirty and skips the recalculation.
            if (e.PropertyName != nameof(InputParameters.ProjectName)
                && e.PropertyName != nameof(InputParameters.Location)
                && e.PropertyName != nameof(InputParameters.Designer)
                && e.PropertyName != nameof(InputParameters.Notes))
            {
                this.Calculate();
            }
        }

        /// <summary>
        /// Only the five range and selection settings below start a new sensitivity calculation;
        /// this handler never sets IsDirty.
        /// </summary>
        private void SensitivityAnalysisViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other properties of the sensitivity view model, including the ErrorMessage that
            // CalculateSensitivityAnalysis writes, do not start a recalculation here, so that
            // write cannot loop back into this handler's work.
            if (e.PropertyName == nameof(SensitivityAnalysisViewModel.Minimum) ||
                e.PropertyName == nameof(SensitivityAnalysisViewModel.Maximum) ||
                e.PropertyName == nameof(SensitivityAnalysisViewModel.Step) ||
                e.PropertyName == nameof(SensitivityAnalysisViewModel.SelectedItem) ||
                e.PropertyName == nameof(SensitivityAnalysisViewModel.SelectedSupportLevel))
            {
                this.CalculateSensitivityAnalysis();
                this.NotifyOutputChanged();
            }
        }

        public override string ToString()
        {
            return null;
        }
    }
}

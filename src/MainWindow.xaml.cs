/*
 * Reads the files of a source directory, groups them by capture date into editable description
 * rows, and then renames them in place or moves them to a target directory. ReadButton_Click fills
 * _files on a worker thread and builds _dates from it. StartButton_Click validates every
 * description, asks PhotoNaming for a plan and executes it, inserting each result into _results
 * sorted by source name. _files, _dates and _readDirectory form the shared state: editing the
 * source path or finishing a run clears them, so Start only acts on files read from the directory
 * still shown. Settings are loaded once and saved after choosing a folder, after a run and on
 * closing.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Ixsavik.Shared;
using Microsoft.Win32;

namespace PhotoReleaser;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    public const string CurrentVersion = "2026-10-20";

    private const int MaxDirectoryHistory = 10;
    private const int MaxDescriptionHistory = 20;
    private const int MaxDescriptionLength = 50;
    /// <summary>
    /// Progress is reported once per this many files, so reading 25 files reports 10 and 20 but not
    /// 25.
    /// </summary>
    private const int ReadProgressInterval = 10;
    /// <summary>
    /// Win32 index of the window style and the style bit of the Maximize button, used in
    /// OnSourceInitialized.
    /// </summary>
    private const int GwlStyle = -16;
    private const int WsMaximizeBox = 0x10000;

    /// <summary>
    /// Loaded during field initialisation, before the constructor body runs, so the saved window
    /// position can be applied there.
    /// </summary>
    private readonly PhotoReleaserSettings _settings = PhotoReleaserSettings.Load();
    /// <summary>
    /// Replaced as a whole rather than changed in place; an empty list means nothing can be
    /// started.
    /// </summary>
    private List<PhotoFile> _files = [];
    /// <summary>
    /// Set after a successful read so that only the first description box loaded afterwards takes
    /// focus.
    /// </summary>
    private bool _focusFirstDescription;
    /// <summary>
    /// Directory that _files came from; compared with the typed source path and with the target
    /// directory.
    /// </summary>
    private string _readDirectory = string.Empty;

    private readonly ObservableCollection<DateDescription> _dates = [];
    private readonly ObservableCollection<FileMoveResult> _results = [];

    [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
    private static extern int GetWindowLong(nint hWnd, int nIndex);

    [DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
    private static extern int SetWindowLong(nint hWnd, int nIndex, int dwNewLong);

    public MainWindow()
    {
        InitializeComponent();

        FilesListBox.ItemsSource = _results;
        DatesItemsControl.ItemsSource = _dates;
        // ComboBox has no TextChanged event of its own, so the routed event raised by its editable
        // text box is caught here.
        SourceDirectoryComboBox.AddHandler(TextBox.TextChangedEvent, new TextChangedEventHandler(SourceDirectory_TextChanged));

        // Restores the saved position only when one was stored.
        _settings.MainWindow?.ApplyTo(this);

        Loaded += MainWindow_Loaded;
        Closing += MainWindow_Closing;
    }

    /// <summary>
    /// Removes the Maximize button.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
        base.OnSourceInitialized(e);
        nint handle = new WindowInteropHelper(this).Handle;
        // Read, modify, write of the style clears only the Maximize bit and keeps every other bit;
        // the handle exists only once the source is initialised.
        SetWindowLong(handle, GwlStyle, GetWindowLong(handle, GwlStyle) & ~WsMaximizeBox);
    }

    private void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
        HistoryComboBoxHelper.Attach(SourceDirectoryComboBox, _settings.SourceDirectoryHistory, MaxDirectoryHistory);
        HistoryComboBoxHelper.Attach(TargetDirectoryComboBox, _settings.TargetDirectoryHistory, MaxDirectoryHistory);
        SourceDirectoryComboBox.Text = _settings.SourceDirectory;
        TargetDirectoryComboBox.Text = _settings.TargetDirectory;
        UseTargetDirectoryCheckBox.IsChecked = _settings.UseTargetDirectory;
        // Applies the enabled state directly instead of relying on a checkbox event, which may not
        // fire for the restored value.
        UpdateTargetDirectoryEnabled();

        // Not awaited, so startup goes on while the check runs; the callback stores the date of
        // the check.
        UpdateCheck.CheckAtStartupAsync(this, App.Title, CurrentVersion, _settings.LastUpdateCheck, SaveLastUpdateCheck);
    }

    private void MainWindow_Closing(object sender, CancelEventArgs e)
    {
        // When no position can be taken, the previously saved one is kept.
        _settings.MainWindow = WindowPosition.Of(this) ?? _settings.MainWindow;
        SaveSettings();
    }

    private void SaveLastUpdateCheck(DateTime date)
    {
        _settings.LastUpdateCheck = date;
        _settings.Save();
    }

    private void SaveSettings()
    {
        _settings.SourceDirectory = SourceDirectoryComboBox.Text;
        _settings.TargetDirectory = TargetDirectoryComboBox.Text;
        // IsChecked is nullable, so an indeterminate state counts as unchecked.
        _settings.UseTargetDirectory = UseTargetDirectoryCheckBox.IsChecked == true;
        _settings.Save();
    }

    private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private async void CheckForUpdatesMenuItem_Click(object sender, RoutedEventArgs e)
    {
        await UpdateCheck.CheckNowAsync(this, App.Title, CurrentVersion, SaveLastUpdateCheck);
    }

    private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Window dialog = new AboutWindow(App.Title, CurrentVersion, 2003);
        dialog.Owner = this;
        dialog.ShowDialog();
    }

    private void WebsiteMenuItem_Click(object sender, RoutedEventArgs e)
    {
        HyperlinkUtilities.OpenLink(AppWebsite.SoftwarePageUrl(App.Title));
    }

    private void SelectSourceDirectory_Click(object sender, RoutedEventArgs e)
    {
        SelectDirectory(SourceDirectoryComboBox, _settings.SourceDirectoryHistory, "Select input directory on camera");
    }

    private void SelectTargetDirectory_Click(object sender, RoutedEventArgs e)
    {
        SelectDirectory(TargetDirectoryComboBox, _settings.TargetDirectoryHistory, "Select output directory on harddisk");
    }

    private void SelectDirectory(ComboBox comboBox, ObservableCollection<string> history, string title)
    {
        OpenFolderDialog dialog = new()
        {
            Title = title
        };
        // A typed path that does not exist is not used as the starting folder.
        if (Directory.Exists(comboBox.Text))
        {
            dialog.InitialDirectory = comboBox.Text;
        }
        if (dialog.ShowDialog(this) == true)
        {
            HistoryComboBoxHelper.AppendToHistory(history, dialog.FolderName);
            comboBox.Text = dialog.FolderName;
        }
        // Runs even when the dialog is cancelled, so the current texts are stored either way.
        SaveSettings();
    }

    private void ClearSourceHistory_Click(object sender, RoutedEventArgs e)
    {
        HistoryComboBoxHelper.Clear(SourceDirectoryComboBox, _settings.SourceDirectoryHistory);
    }

    private void ClearTargetHistory_Click(object sender, RoutedEventArgs e)
    {
        HistoryComboBoxHelper.Clear(TargetDirectoryComboBox, _settings.TargetDirectoryHistory);
    }

    private void ClearDescriptionHistory_Click(object sender, RoutedEventArgs e)
    {
        // Each date row has its own description box, so the box is found through the context menu
        // it opened; any other sender is ignored.
        if (sender is MenuItem { Parent: ContextMenu { PlacementTarget: ComboBox comboBox } })
        {
            HistoryComboBoxHelper.Clear(comboBox, _settings.LabelHistory);
        }
    }

    private void UseTargetDirectoryCheckBox_Changed(object sender, RoutedEventArgs e)
    {
        UpdateTargetDirectoryEnabled();
    }

    private void UpdateTargetDirectoryEnabled()
    {
        bool enabled = UseTargetDirectoryCheckBox.IsChecked == true;
        TargetDirectoryLabel.IsEnabled = enabled;
        TargetDirectoryComboBox.IsEnabled = enabled;
        SelectTargetDirectoryButton.IsEnabled = enabled;
    }

    private void SourceDirectory_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Clears only when files are loaded and the path differs ignoring case, so "D:\DCIM" and
        // "d:\dcim" keep the list; this stops Start from renaming files of a directory other than
        // the one shown.
        if (_files.Count > 0 && !string.Equals(SourceDirectoryComboBox.Text, _readDirectory, StringComparison.OrdinalIgnoreCase))
        {
            ClearFiles("Click Read to read the files in this folder.");
        }
    }

    private void ClearFiles(string status)
    {
        _files = [];
        _dates.Clear();
        NoDatesText.Visibility = Visibility.Visible;
        StartButton.IsEnabled = false;
        StatusText.Text = status;
    }

    /// <summary>
    /// Wires each description box to the shared history once, and focuses the first one after reading.
    /// </summary>
    private void DescriptionComboBox_Loaded(object sender, RoutedEventArgs e)
    {
        ComboBox comboBox = (ComboBox)sender;
        // Loaded can fire more than once for the same box, so Tag marks it as set up and prevents
        // attaching the history twice.
        if (comboBox.Tag is null)
        {
            comboBox.Tag = true;
            HistoryComboBoxHelper.Attach(comboBox, _settings.LabelHistory, MaxDescriptionHistory);
            HistoryComboBoxHelper.SetMaxLength(comboBox, MaxDescriptionLength);
        }

        // Only the box bound to the first date row takes focus, and the flag is cleared so later
        // loads do not move focus.
        if (_focusFirstDescription && ReferenceEquals(comboBox.DataContext, _dates.FirstOrDefault()))
        {
            _focusFirstDescription = false;
            comboBox.Focus();
        }
    }

    /// <summary>
    /// Refuses typed text that holds a character Windows does not allow in a file name.
    /// </summary>
    private void DescriptionComboBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
    {
        // For example "Beach: day 1" can't be typed past "Beach", and pasted text is caught by
        // ValidateDescription at Start.
        e.Handled = e.Text.IndexOfAny(PhotoNaming.ForbiddenCharacters) >= 0;
    }

    private async void ReadButton_Click(object sender, RoutedEventArgs e)
    {
        string directory = SourceDirectoryComboBox.Text;
        if (!Directory.Exists(directory))
        {
            MessageBox.Show("Invalid input directory.\nBe sure camera is attached and standby in USB mode.", App.Title, MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        HistoryComboBoxHelper.UpdateHistory(SourceDirectoryComboBox, _settings.SourceDirectoryHistory, MaxDirectoryHistory);
        // Snapshot of non-blank descriptions taken before ClearFiles empties the rows, so reading
        // again keeps the text for dates that are still present.
        Dictionary<DateOnly, string> previous = _dates.Where(row => row.Description.Trim().Length > 0).ToDictionary(row => row.Date, row => row.Description);

        SetBusy(true);
        _results.Clear();
        ClearFiles("Reading...");
        try
        {
            // Created on the UI thread, so the callback updates the status text there even though
            // reading runs on a worker thread.
            IProgress<int> progress = new Progress<int>(count => StatusText.Text = $"Reading... ({count} files)");
            _files = await Task.Run(() => ReadFiles(directory, progress));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // For example the camera is unplugged, or a file is removed, while the folder is read.
            // The file list stays empty, so nothing half read can be renamed.
            StatusText.Text = string.Empty;
            MessageBox.Show("The input directory could not be read.\n" + ex.Message, App.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
        finally
        {
            // On failure _files is still empty from ClearFiles, so SetBusy leaves Start disabled.
            SetBusy(false);
        }
        // Recorded only after a successful read, including one that found no files.
        _readDirectory = directory;

        if (_files.Count == 0)
        {
            StatusText.Text = string.Empty;
            MessageBox.Show("No files found.", App.Title, MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        // One row per distinct date in ascending order; two files from one day and one from the
        // next give two rows with counts 2 and 1.
        foreach (IGrouping<DateOnly, PhotoFile> group in _files.GroupBy(file => file.Date).OrderBy(group => group.Key))
        {
            _dates.Add(new DateDescription(group.Key, group.Count()) { Description = previous.GetValueOrDefault(group.Key, string.Empty) });
        }
        NoDatesText.Visibility = Visibility.Collapsed;
        StartButton.IsEnabled = true;
        _focusFirstDescription = true;
        StatusText.Text = $"{_files.Count} files, {_dates.Count} dates. Fill in a description for every date and click Start.";
    }

    private static List<PhotoFile> ReadFiles(string directory, IProgress<int> progress)
    {
        List<PhotoFile> result = [];
        foreach (string path in Directory.EnumerateFiles(directory))
        {
            FileAttributes attributes = File.GetAttributes(path);
            // Hidden and system files are skipped and never renamed.
            if ((attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0)
            {
                continue;
            }
            // Any IOException or UnauthorizedAccessException thrown here reaches the catch in
            // ReadButton_Click.
            result.Add(new PhotoFile(path, PhotoDates.GetDateTaken(path)));
            if (result.Count % ReadProgressInterval == 0)
            {
                progress.Report(result.Count);
            }
        }
        return result;
    }

    private async void StartButton_Click(object sender, RoutedEventArgs e)
    {
        // Guards against a click arriving when no files are loaded.
        if (_files.Count == 0)
        {
            return;
        }

        // Stops at the first invalid row and prefixes the message with that row's date.
        foreach (DateDescription row in _dates)
        {
            string? error = PhotoNaming.ValidateDescription(row.Description);
            if (error is not null)
            {
                MessageBox.Show(row.DateText + ": " + error, App.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
        }

        // Stays null when the checkbox is off; that null is passed to Plan, and the final status
        // then says "renamed".
        string? targetDirectory = null;
        if (UseTargetDirectoryCheckBox.IsChecked == true)
        {
            targetDirectory = TargetDirectoryComboBox.Text;
            if (!Directory.Exists(targetDirectory))
            {
                MessageBox.Show("Invalid output directory.", App.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Compares full paths case-insensitively with trailing backslashes removed, so
            // "C:\Photos\" equals "c:\photos"; any answer but Yes cancels the run.
            if (string.Equals(Path.GetFullPath(_readDirectory).TrimEnd('\\'), Path.GetFullPath(targetDirectory).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)
                && MessageBox.Show("The input directory is the same as the output directory.\nAre you sure to continue?", App.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            HistoryComboBoxHelper.UpdateHistory(TargetDirectoryComboBox, _settings.TargetDirectoryHistory, MaxDirectoryHistory);
        }

        // Every description has passed validation by now and is added to the shared history
        // trimmed.
        foreach (DateDescription row in _dates)
        {
            HistoryComboBoxHelper.AddToHistory(_settings.LabelHistory, row.Description.Trim(), MaxDescriptionHistory);
        }

        // Descriptions are passed as typed, keyed by date, untrimmed.
        List<PlannedRename> plan = PhotoNaming.Plan(_files, _dates.ToDictionary(row => row.Date, row => row.Description), targetDirectory);
        SetBusy(true);
        _results.Clear();
        ProgressBar.Minimum = 0;
        // The bar advances one step per result, so it is full when every planned rename has
        // reported.
        ProgressBar.Maximum = plan.Count;
        ProgressBar.Value = 0;

        // Runs once per finished file; yielding at Background priority lets the window redraw
        // between files.
        List<RenameResult> results = await PhotoNaming.ExecuteAsync(plan, async result =>
        {
            StatusText.Text = result.SourcePath;
            ProgressBar.Value += 1;
            InsertSorted(new FileMoveResult(Path.GetFileName(result.SourcePath), Path.GetFileName(result.TargetPath), result.Success));
            // Scrolls to the end of the list; because results are sorted, the newest item is not
            // always the last one.
            FilesListBox.ScrollIntoView(_results[^1]);
            await System.Windows.Threading.Dispatcher.Yield(System.Windows.Threading.DispatcherPriority.Background);
        });

        SetBusy(false);
        ProgressBar.Value = 0;
        int failed = results.Count(result => !result.Success);
        string verb = targetDirectory is null ? "renamed" : "moved";
        // Clears the rows afterwards, so another run needs a new Read; 10 results with 2 failures
        // give "8 files moved, 2 failed".
        ClearFiles(failed == 0 ? $"{results.Count} files {verb}." : $"{results.Count - failed} files {verb}, {failed} failed (a file with that name already exists, or the file is in use).");
        SaveSettings();
    }

    private void SetBusy(bool busy)
    {
        ReadButton.IsEnabled = !busy;
        // Start is enabled only when idle and files are loaded.
        StartButton.IsEnabled = !busy && _files.Count > 0;
        DatesItemsControl.IsEnabled = !busy;
        // Null restores the window's default cursor.
        Cursor = busy ? System.Windows.Input.Cursors.Wait : null;
    }

    private void InsertSorted(FileMoveResult item)
    {
        int index = 0;
        // Linear scan that stops after equal names, so results with the same source name keep
        // their arrival order.
        while (index < _results.Count && string.Compare(_results[index].SourceName, item.SourceName, StringComparison.CurrentCultureIgnoreCase) <= 0)
        {
            index++;
        }
        _results.Insert(index, item);
    }
}

using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;
using Ixsavik.Shared;

namespace PhotoReleaser;

/// <summary>
/// What the program remembers between runs, kept as JSON in the user's application data folder.
/// </summary>
public sealed class PhotoReleaserSettings
{
    public WindowPosition? MainWindow { get; set; }

    public string SourceDirectory { get; set; } = string.Empty;

    public string TargetDirectory { get; set; } = string.Empty;

    public bool UseTargetDirectory { get; set; }

    public ObservableCollection<string> SourceDirectoryHistory { get; set; } = [];

    public ObservableCollection<string> TargetDirectoryHistory { get; set; } = [];

    public ObservableCollection<string> LabelHistory { get; set; } = [];

    public DateTime LastUpdateCheck { get; set; }

    /// <summary>
    /// For example C:\Users\Ann\AppData\Roaming\Photo Releaser\settings.json on Windows.
    /// </summary>
    private static string FilePath
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), App.Title, "settings.json"); }
    }

    /// <summary>
    /// A missing or unreadable file gives the defaults, as on the first run.
    /// </summary>
    public static PhotoReleaserSettings Load()
    {
        try
        {
            return JsonSerializer.Deserialize<PhotoReleaserSettings>(File.ReadAllText(FilePath)) ?? new();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
        {
            return new();
        }
    }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(this));
    }
}

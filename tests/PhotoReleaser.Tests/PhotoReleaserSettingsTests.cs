using Ixsavik.Shared;
using Xunit;

namespace PhotoReleaser.Tests;

/// <summary>
/// Settings are remembered between runs.
/// </summary>
public sealed class PhotoReleaserSettingsTests
{
    [Fact]
    public void SaveAndLoad_RestoreEverySetting()
    {
        // On Linux .NET takes the application data folder from XDG_CONFIG_HOME, so the user's real
        // settings are never touched.
        string directory = Directory.CreateTempSubdirectory().FullName;
        string? previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", directory);
        try
        {
            PhotoReleaserSettings settings = new()
            {
                MainWindow = new WindowPosition(10, 20, 720, 600),
                SourceDirectory = @"E:\DCIM",
                TargetDirectory = @"D:\Photos",
                UseTargetDirectory = true,
                SourceDirectoryHistory = [@"E:\DCIM"],
                TargetDirectoryHistory = [@"D:\Photos"],
                LabelHistory = ["Beach"],
                LastUpdateCheck = new DateTime(2026, 12, 1, 9, 30, 0),
            };

            settings.Save();
            PhotoReleaserSettings loaded = PhotoReleaserSettings.Load();

            Assert.Equal(settings.MainWindow, loaded.MainWindow);
            Assert.Equal(settings.SourceDirectory, loaded.SourceDirectory);
            Assert.Equal(settings.TargetDirectory, loaded.TargetDirectory);
            Assert.True(loaded.UseTargetDirectory);
            Assert.Equal(settings.SourceDirectoryHistory, loaded.SourceDirectoryHistory);
            Assert.Equal(settings.TargetDirectoryHistory, loaded.TargetDirectoryHistory);
            Assert.Equal(settings.LabelHistory, loaded.LabelHistory);
            Assert.Equal(settings.LastUpdateCheck, loaded.LastUpdateCheck);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
            Directory.Delete(directory, true);
        }
    }
}

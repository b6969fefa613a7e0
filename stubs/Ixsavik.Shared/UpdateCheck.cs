// A stand-in for the maker's shared library: only the members that Photo Releaser calls.
using System.Net.Http;
using System.Windows;

namespace Ixsavik.Shared;

/// <summary>
/// Compares the running version with the latest one, the text of version.txt on the program's page.
/// </summary>
public static class UpdateCheck
{
    private static readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(20) };

    public static async Task CheckNowAsync(Window owner, string title, string currentVersion, Action<DateTime> saveLastCheck)
    {
        await CheckAsync(owner, title, currentVersion, saveLastCheck, true);
    }

    /// <summary>
    /// Checks at most once in 7 days, and speaks only when a newer version is found.
    /// </summary>
    public static async Task CheckAtStartupAsync(Window owner, string title, string currentVersion, DateTime lastCheck, Action<DateTime> saveLastCheck)
    {
        if (DateTime.Now - lastCheck < TimeSpan.FromDays(7))
        {
            return;
        }
        await CheckAsync(owner, title, currentVersion, saveLastCheck, false);
    }

    private static async Task CheckAsync(Window owner, string title, string currentVersion, Action<DateTime> saveLastCheck, bool showAll)
    {
        string pageUrl = AppWebsite.SoftwarePageUrl(title);
        string latestVersion;
        try
        {
            latestVersion = (await Client.GetStringAsync(pageUrl + "version.txt")).Trim();
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            if (showAll)
            {
                MessageBox.Show(owner, "The check for updates failed.\n" + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return;
        }
        saveLastCheck(DateTime.Now);

        // Versions are dates written yyyy-MM-dd, so "2026-11-02" is newer than "2026-10-20" by
        // ordinal comparison.
        if (string.CompareOrdinal(latestVersion, currentVersion) > 0)
        {
            if (MessageBox.Show(owner, $"A newer version ({latestVersion}) is available.\nOpen the website?", title, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                HyperlinkUtilities.OpenLink(pageUrl);
            }
        }
        else if (showAll)
        {
            MessageBox.Show(owner, "This is the latest version.", title, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}

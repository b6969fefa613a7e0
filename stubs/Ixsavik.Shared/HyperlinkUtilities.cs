// A stand-in for the maker's shared library: only the members that Photo Releaser calls.
using System.Diagnostics;

namespace Ixsavik.Shared;

/// <summary>
/// Opens web addresses.
/// </summary>
public static class HyperlinkUtilities
{
    /// <summary>
    /// Opens the address in the default browser, which the shell picks for it.
    /// </summary>
    public static void OpenLink(string url)
    {
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }
}

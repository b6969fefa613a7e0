// A stand-in for the maker's shared library: only the members that Photo Releaser calls.
namespace Ixsavik.Shared;

/// <summary>
/// The addresses of the programs' pages.
/// </summary>
public static class AppWebsite
{
    /// <summary>
    /// The environment variable that holds the base address of the website.
    /// </summary>
    private const string BaseUrlVariable = "APP_WEBSITE_URL";

    /// <summary>
    /// For example "Photo Releaser" gives http://localhost:8000/photo-releaser/ when the variable is unset.
    /// </summary>
    public static string SoftwarePageUrl(string title)
    {
        string baseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable) ?? "http://localhost:8000/";
        return baseUrl.TrimEnd('/') + "/" + title.ToLowerInvariant().Replace(' ', '-') + "/";
    }
}

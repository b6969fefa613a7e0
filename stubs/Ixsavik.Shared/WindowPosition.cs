// A stand-in for the maker's shared library: only the members that Photo Releaser calls.
using System.Windows;

namespace Ixsavik.Shared;

/// <summary>
/// A window's normal place on the screen, saved with the settings.
/// </summary>
public sealed record WindowPosition(double Left, double Top, double Width, double Height)
{
    /// <summary>
    /// RestoreBounds give the normal place also while the window is minimized. They are empty
    /// before the window has been shown, and then there is nothing to save.
    /// </summary>
    public static WindowPosition? Of(Window window)
    {
        Rect bounds = window.RestoreBounds;
        return bounds.IsEmpty ? null : new(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// A place that lies off the screen, for example on a monitor that is no longer attached, is
    /// not applied.
    /// </summary>
    public void ApplyTo(Window window)
    {
        Rect screen = new(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
        if (screen.Contains(new Rect(Left, Top, Width, Height)))
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = Left;
            window.Top = Top;
            window.Width = Width;
            window.Height = Height;
        }
    }
}

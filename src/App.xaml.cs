/*
 * Starts the application by creating the main window, registering it as the application's main
 * window, and showing it.
 */
using System.Windows;

namespace PhotoReleaser;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    public const string Title = "Photo Releaser";

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        MainWindow mainWindow = new();
        MainWindow = mainWindow;
        mainWindow.Show();
    }
}

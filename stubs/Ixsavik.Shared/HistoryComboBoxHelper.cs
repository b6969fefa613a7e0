// A stand-in for the maker's shared library: only the members that Photo Releaser calls.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Ixsavik.Shared;

/// <summary>
/// Keeps a list of earlier entries, newest first, as the drop-down items of an editable combo box.
/// </summary>
public static class HistoryComboBoxHelper
{
    public static void Attach(ComboBox comboBox, ObservableCollection<string> history, int maxCount)
    {
        RemoveBeyond(history, maxCount);
        comboBox.ItemsSource = history;
    }

    /// <summary>
    /// Puts the item first. An equal entry, case ignored, is removed, so "D:\Photos" and
    /// "d:\photos" are kept once.
    /// </summary>
    public static void AddToHistory(ObservableCollection<string> history, string item, int maxCount)
    {
        if (string.IsNullOrWhiteSpace(item))
        {
            return;
        }
        string? existing = history.FirstOrDefault(entry => string.Equals(entry, item, StringComparison.OrdinalIgnoreCase));
        if (existing is not null)
        {
            history.Remove(existing);
        }
        history.Insert(0, item);
        RemoveBeyond(history, maxCount);
    }

    public static void UpdateHistory(ComboBox comboBox, ObservableCollection<string> history, int maxCount)
    {
        string text = comboBox.Text.Trim();
        AddToHistory(history, text, maxCount);
        // Removing the entry that the editable box shows can blank its text, so it is set again.
        comboBox.Text = text;
    }

    public static void AppendToHistory(ObservableCollection<string> history, string item)
    {
        if (!history.Contains(item, StringComparer.OrdinalIgnoreCase))
        {
            history.Add(item);
        }
    }

    public static void Clear(ComboBox comboBox, ObservableCollection<string> history)
    {
        string text = comboBox.Text;
        history.Clear();
        comboBox.Text = text;
    }

    /// <summary>
    /// Sets MaxLength on the editable text box of the template, which exists once the box has loaded.
    /// </summary>
    public static void SetMaxLength(ComboBox comboBox, int maxLength)
    {
        if (comboBox.Template.FindName("PART_EditableTextBox", comboBox) is TextBox textBox)
        {
            textBox.MaxLength = maxLength;
        }
    }

    private static void RemoveBeyond(ObservableCollection<string> history, int maxCount)
    {
        while (history.Count > maxCount)
        {
            history.RemoveAt(history.Count - 1);
        }
    }
}

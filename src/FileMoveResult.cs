/*
 * Records the outcome of one file rename or move and derives display values from it: both names
 * joined by an arrow, a check or cross glyph, and green or red.
 */
using System.Windows.Media;

namespace PhotoReleaser;

public sealed record FileMoveResult(string SourceName, string TargetName, bool Success)
{
    public string Text
    {
        get
        {
            return SourceName + "  →  " + TargetName;
        }
    }

    public string StatusGlyph
    {
        get
        {
            return Success ? "✓" : "✗";
        }
    }

    public Brush StatusColor
    {
        get
        {
            return Success ? Brushes.Green : Brushes.Red;
        }
    }
}

namespace PhotoReleaser;

/// <summary>
/// One file of the input folder, with the date and time its photo was taken.
/// </summary>
public sealed record PhotoFile(string Path, DateTime DateTaken)
{
    public DateOnly Date
    {
        get { return DateOnly.FromDateTime(DateTaken); }
    }
}

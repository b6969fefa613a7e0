/*
 * Holds one row per capture date: the date, how many read files share it, and a description the
 * user edits, which starts empty; DateText gives the date as year-month-day.
 */
namespace PhotoReleaser;

public sealed class DateDescription
{
    public DateDescription(DateOnly date, int fileCount)
    {
        Date = date;
        FileCount = fileCount;
        Description = string.Empty;
    }

    public DateOnly Date
    {
        get;
    }

    public string DateText
    {
        get
        {
            return Date.ToString("yyyy-MM-dd");
        }
    }

    public int FileCount
    {
        get;
    }

    public string Description
    {
        get; set;
    }
}

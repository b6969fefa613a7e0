using Xunit;

namespace PhotoReleaser.Tests;

/// <summary>
/// Read: the date each file is grouped by.
/// </summary>
public sealed class PhotoDatesTests
{
    [Fact]
    public void GetDateTaken_GivesTheExifDateOfAPhoto()
    {
        // Data/photo.jpg is a 1x1 JPEG whose DateTimeOriginal is 2024:03:03 10:15:30.
        string path = Path.Combine(AppContext.BaseDirectory, "Data", "photo.jpg");

        Assert.Equal(new DateTime(2024, 3, 3, 10, 15, 30), PhotoDates.GetDateTaken(path));
    }

    [Fact]
    public void GetDateTaken_GivesTheLastWriteTimeOfAFileWithoutExif()
    {
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, "not a photo");
            DateTime written = new(2023, 7, 1, 8, 0, 0);
            File.SetLastWriteTime(path, written);

            Assert.Equal(written, PhotoDates.GetDateTaken(path));
        }
        finally
        {
            File.Delete(path);
        }
    }
}

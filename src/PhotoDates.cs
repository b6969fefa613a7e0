using System.IO;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace PhotoReleaser;

/// <summary>
/// Finds when a photo was taken.
/// </summary>
public static class PhotoDates
{
    /// <summary>
    /// The EXIF date taken (DateTimeOriginal). A file without it, or one that can't be read as an
    /// image, such as a text file, gives its last write time instead.
    /// </summary>
    public static DateTime GetDateTaken(string path)
    {
        try
        {
            ExifSubIfdDirectory? exif = ImageMetadataReader.ReadMetadata(path).OfType<ExifSubIfdDirectory>().FirstOrDefault();
            if (exif is not null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out DateTime dateTaken))
            {
                return dateTaken;
            }
        }
        catch (Exception ex) when (ex is ImageProcessingException or IOException)
        {
            // Not an image that MetadataExtractor knows, or a damaged one: the file time is used.
        }
        return File.GetLastWriteTime(path);
    }
}

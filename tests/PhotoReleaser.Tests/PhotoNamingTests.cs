using Xunit;

namespace PhotoReleaser.Tests;

/// <summary>
/// Start: the descriptions are checked, the files are planned and then renamed or moved.
/// </summary>
public sealed class PhotoNamingTests : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
        Directory.Delete(_directory, true);
    }

    private PhotoFile CreateFile(string name, DateTime dateTaken)
    {
        string path = Path.Combine(_directory, name);
        File.WriteAllText(path, name);
        return new PhotoFile(path, dateTaken);
    }

    [Fact]
    public async Task Start_RenamesInPlaceByDateThenTimeTaken()
    {
        // DSC_0003 was taken first on 3 March, so it gets 001 although its name sorts last; B and
        // A were taken at the same time, so their names decide.
        List<PhotoFile> files =
        [
            CreateFile("DSC_0001.JPG", new DateTime(2024, 3, 3, 12, 0, 0)),
            CreateFile("DSC_0003.JPG", new DateTime(2024, 3, 3, 9, 0, 0)),
            CreateFile("B.mov", new DateTime(2024, 3, 2, 18, 0, 0)),
            CreateFile("A.jpg", new DateTime(2024, 3, 2, 18, 0, 0)),
        ];
        Dictionary<DateOnly, string> descriptions = new()
        {
            [new DateOnly(2024, 3, 2)] = " Party ",
            [new DateOnly(2024, 3, 3)] = "Beach",
        };
        List<string> calledBack = [];

        List<RenameResult> results = await PhotoNaming.ExecuteAsync(PhotoNaming.Plan(files, descriptions, null), result =>
        {
            calledBack.Add(Path.GetFileName(result.TargetPath));
            return Task.CompletedTask;
        });

        string[] expected = ["2024-03-02 Party 001.jpg", "2024-03-02 Party 002.mov", "2024-03-03 Beach 001.JPG", "2024-03-03 Beach 002.JPG"];
        Assert.Equal(expected, calledBack);
        Assert.All(results, result => Assert.True(result.Success));
        Assert.Equal(expected, Directory.GetFiles(_directory).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        Assert.Equal("DSC_0003.JPG", File.ReadAllText(Path.Combine(_directory, "2024-03-03 Beach 001.JPG")));
    }

    [Fact]
    public async Task Start_MovesToTheTargetDirectory()
    {
        string target = Directory.CreateDirectory(Path.Combine(_directory, "out")).FullName;
        List<PhotoFile> files = [CreateFile("IMG_1.JPG", new DateTime(2024, 3, 3, 9, 0, 0))];

        List<RenameResult> results = await PhotoNaming.ExecuteAsync(PhotoNaming.Plan(files, new Dictionary<DateOnly, string> { [new DateOnly(2024, 3, 3)] = "Beach" }, target), result => Task.CompletedTask);

        Assert.True(results.Single().Success);
        Assert.False(File.Exists(files[0].Path));
        Assert.True(File.Exists(Path.Combine(target, "2024-03-03 Beach 001.JPG")));
    }

    [Fact]
    public async Task Start_DoesNotOverwriteAnExistingFile()
    {
        PhotoFile existing = CreateFile("2024-03-03 Beach 001.JPG", new DateTime(2020, 1, 1));
        List<PhotoFile> files = [CreateFile("IMG_1.JPG", new DateTime(2024, 3, 3, 9, 0, 0))];

        List<RenameResult> results = await PhotoNaming.ExecuteAsync(PhotoNaming.Plan(files, new Dictionary<DateOnly, string> { [new DateOnly(2024, 3, 3)] = "Beach" }, null), result => Task.CompletedTask);

        Assert.False(results.Single().Success);
        Assert.Equal("IMG_1.JPG", File.ReadAllText(files[0].Path));
        Assert.Equal("2024-03-03 Beach 001.JPG", File.ReadAllText(existing.Path));
    }

    [Theory]
    [InlineData("  ", false)]
    [InlineData("Beach: day 1", false)]
    [InlineData("Beach day 1", true)]
    public void ValidateDescription_RefusesBlankAndForbiddenCharacters(string description, bool valid)
    {
        Assert.Equal(valid, PhotoNaming.ValidateDescription(description) is null);
    }
}

namespace PhotoReleaser;

/// <summary>
/// One file's move from its full source path to its full new path.
/// </summary>
public sealed record PlannedRename(string SourcePath, string TargetPath);

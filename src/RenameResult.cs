namespace PhotoReleaser;

/// <summary>
/// One file's planned move and whether it was done. A failed file stays at its source path.
/// </summary>
public sealed record RenameResult(string SourcePath, string TargetPath, bool Success);

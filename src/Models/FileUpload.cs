namespace ObleNia.Models;

/// <summary>
/// A file sent as one part of a multipart request, with its name and content type.
/// </summary>
public sealed class FileUpload : IDisposable
{
    private readonly Stream _stream;
    private readonly bool _leaveOpen;
    private bool _disposed;

    /// <summary>
    /// Wraps a seekable stream; with leaveOpen the stream stays open when the upload is disposed.
    /// A null content type is taken from the file name's extension.
    /// </summary>
    public FileUpload(Stream stream, string fileName, string? contentType, bool leaveOpen)
    {
        ArgumentNullException.ThrowIfNull(stream);
        ArgumentException.ThrowIfNullOrWhiteSpace(fileName);
        _stream = stream;
        _leaveOpen = leaveOpen;
        FileName = fileName;
        ContentType = string.IsNullOrWhiteSpace(contentType) ? ContentTypeFor(fileName) : contentType;
    }

    public string FileName { get; }

    public string ContentType { get; }

    public long ContentLength => _stream.Length;

    /// <summary>Opens a file from disk; throws FileNotFoundException or UnauthorizedAccessException.</summary>
    public static FileUpload FromFile(string filePath) =>
        new(File.OpenRead(filePath), Path.GetFileName(filePath), null, false);

    public static FileUpload FromBytes(byte[] data, string fileName) =>
        new(new MemoryStream(data, writable: false), fileName, null, false);

    /// <summary>The content, from its start; null once disposed.</summary>
    public Stream? GetStream()
    {
        if (_disposed)
        {
            return null;
        }

        _stream.Position = 0;
        return _stream;
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        if (!_leaveOpen)
        {
            _stream.Dispose();
        }
    }

    private static string ContentTypeFor(string fileName) =>
        Path.GetExtension(fileName).ToLowerInvariant() switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".gif" => "image/gif",
            ".webp" => "image/webp",
            _ => "application/octet-stream"
        };
}

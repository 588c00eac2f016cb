/*
 * Sends files through Compression's password-protected zip archives and back. xUnit builds a new
 * instance for every test, so each test writes into its own Guid-named temporary folder. The tests
 * check that an encrypted stream comes back under its original file name, and that files added to
 * an existing archive are extracted with the earlier ones. They also check that a wrong password
 * or a missing archive gives false rather than an exception.
 */
using System;
using System.Collections;
using System.IO;
using ScanningFramework;
using Xunit;

public class CompressionTests
{
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    /// <summary>
    /// Returns the full path because Compression takes file paths.
    /// </summary>
    private string Write(string name, string content)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, content);
        return path;
    }

    [Fact]
    public void EncryptedStreamComesBackIntoTheGivenFolder()
    {
        Compression compression = new Compression();
        string zip = compression.prepareToSendEncryptedStream(Write("report.txt", "findings"),
            Path.Combine(dir, "report.zip"), "s3cret", dir);
        // The trailing separator matters: the expected path below is built by plain concatenation,
        // dest + "report.txt".
        string dest = Directory.CreateDirectory(Path.Combine(dir, "in")).FullName + Path.DirectorySeparatorChar;

        // The result is the extracted file's path, named after the file that went in, not after
        // the zip.
        string received = compression.receiveEncryptedStream(zip, "s3cret", dest);

        Assert.Equal(dest + "report.txt", received);
        Assert.Equal("findings", File.ReadAllText(received));
    }

    [Fact]
    public void FilesAddedToAnArchiveAreAllExtracted()
    {
        Compression compression = new Compression();
        string first = compression.archiveFiles(new ArrayList { Write("a.txt", "A"), Write("b.txt", "B") },
            Path.Combine(dir, "first.zip"), "pw", dir);
        // The second archive is built from the first plus c.txt. Extracting only the second must
        // yield all three files.
        string second = compression.addFilesToArchive(new ArrayList { Write("c.txt", "C") },
            first, Path.Combine(dir, "second.zip"), "pw", dir);
        string dest = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;

        Assert.True(compression.extractFilesFromArchive(second, "pw", dest));

        Assert.Equal("A", File.ReadAllText(Path.Combine(dest, "a.txt")));
        Assert.Equal("B", File.ReadAllText(Path.Combine(dest, "b.txt")));
        Assert.Equal("C", File.ReadAllText(Path.Combine(dest, "c.txt")));
    }

    [Fact]
    public void ExtractFailsForAWrongPasswordOrAMissingArchive()
    {
        Compression compression = new Compression();
        string zip = compression.archiveFiles(new ArrayList { Write("a.txt", "A") }, Path.Combine(dir, "a.zip"), "pw", dir);
        string dest = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;

        // A wrong password and a nonexistent archive both give false.
        Assert.False(compression.extractFilesFromArchive(zip, "wrong", dest));
        Assert.False(compression.extractFilesFromArchive(Path.Combine(dir, "none.zip"), "pw", dest));
    }
}

/*
 * Packs two files from a temporary folder tree into a zip with ZipManager.Create, unpacks it with
 * ZipManager.Extract, and checks that both files come back byte for byte.
 */
using System.Collections;
using System.IO;
using Xunit;

public class ZipTests
{
    [Fact]
    public void CreatedArchiveExtractsToTheSameFilesAndFolders()
    {
        string root = Path.Combine(Path.GetTempPath(), "ziptest-" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(root, "src", "sub"));
        File.WriteAllText(Path.Combine(root, "src", "a.txt"), "alpha");
        File.WriteAllBytes(Path.Combine(root, "src", "sub", "b.bin"), new byte[] { 0, 1, 2, 250 });
        string zip = Path.Combine(root, "out", "pack.zip");

        // Entries are named relative to the source folder, and the nested one keeps its "sub"
        // folder on extraction.
        ZipManager.Create(zip, Path.Combine(root, "src"), "a.txt", "sub/b.bin");
        IEnumerator extract = ZipManager.Extract(zip, Path.Combine(root, "dest"));
        // Extract returns an enumerator, so it runs only while MoveNext is called; draining it
        // here finishes it before the checks.
        while (extract.MoveNext()) { }

        Assert.Equal("alpha", File.ReadAllText(Path.Combine(root, "dest", "a.txt")));
        Assert.Equal(new byte[] { 0, 1, 2, 250 }, File.ReadAllBytes(Path.Combine(root, "dest", "sub", "b.bin")));
        Directory.Delete(root, true);
    }
}

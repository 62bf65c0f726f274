/*
 * Tests resource-pack downloads. Each test writes a zip into the test data folder and passes its
 * path as update_source, with the file's MD5 as the sign. The game is expected to unpack each sign
 * into cache/<sign>. The tests check which folders exist after a start, what getReasourData
 * returns, and that bad input is cleaned up while the game keeps running.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Xunit;

public class ResourceUpdateTests : GameTest {
    /// <summary>
    /// The one bundle path that getReasourData loads in these tests.
    /// </summary>
    const string Bundle = "AssetBundles/Android/ui/plantdata.unity3d";

    /// <summary>A resource pack served by the server stand-in: a zip of the given entries (name, text), and its MD5.</summary>
    (string setting, string sign) Pack(string name, params string[] entries) {
        Directory.CreateDirectory(Data);
        string path = Path.Combine(Data, name);
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            for (int i = 0; i < entries.Length; i += 2)
                using (var w = new StreamWriter(zip.CreateEntry(entries[i]).Open())) w.Write(entries[i + 1]);
        return ("update_source=" + path, Md5(path));
    }

    static string Md5(string path) => Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(path)));

    /// <summary>
    /// With the default empty file name the result is the sign's folder itself.
    /// </summary>
    string Cache(string sign, string file = "") => Path.Combine(Data, "cache", sign, file);

    [Fact]
    public void FirstStartDownloadsAndUnpacksThePackThatGetReasourDataLoads() {
        var pack = Pack("pack.zip", Bundle, "v1");
        StartGame(pack.setting);
        Run("wait 2");

        Assert.Equal("v1", File.ReadAllText(Cache(pack.sign, Bundle)));
        // The returned text names the loaded bundle; the failure tests below get null instead.
        Assert.Contains("getReasourData: plantdata.unity3d", Run("send UpdateResoureCenter getReasourData"));
    }

    [Fact]
    public void SecondStartWithTheSameSignDownloadsNothing() {
        var pack = Pack("pack.zip", Bundle, "v1");
        StartGame(pack.setting);
        Run("wait 2");
        // The unpacked file's write time is kept, so an unchanged time after the second start
        // shows nothing was unpacked again.
        DateTime unpacked = File.GetLastWriteTimeUtc(Cache(pack.sign, Bundle));
        StartGame(pack.setting);
        Run("wait 2");

        Assert.Equal(unpacked, File.GetLastWriteTimeUtc(Cache(pack.sign, Bundle)));
    }

    [Fact]
    public void ChangedSignResumesAPartialNewPackAndRemovesTheOldFolder() {
        var old = Pack("old.zip", Bundle, "v1");
        StartGame(old.setting);
        Run("wait 2");
        var pack = Pack("new.zip", Bundle, "v2", "AssetBundles/Android/ui/more.txt", new string('x', 2000));
        // The first half came down before the game closed: the rest comes with a range request.
        byte[] bytes = File.ReadAllBytes(Path.Combine(Data, "new.zip"));
        Directory.CreateDirectory(Cache(pack.sign));
        File.WriteAllBytes(Cache(pack.sign, "AssetBundles.zip"), bytes[..(bytes.Length / 2)]);
        StartGame(pack.setting);
        Run("wait 2");

        // The finished file's MD5 equals the sign only if the rest was appended after the first
        // half, not downloaded from scratch.
        Assert.Equal(pack.sign, Md5(Cache(pack.sign, "AssetBundles.zip")));
        Assert.Equal("v2", File.ReadAllText(Cache(pack.sign, Bundle)));
        // Moving to the new sign removes the previous sign's folder.
        Assert.False(Directory.Exists(Cache(old.sign)));
    }

    [Fact]
    public void WrongMd5OrCorruptZipDeletesTheNewFolderAndLeavesTheGameRunning() {
        var pack = Pack("pack.zip", Bundle, "v1");
        string wrong = "0123456789abcdef0123456789abcdef";
        // A sign that does not match the file's MD5 must make the game delete that sign's folder.
        StartPlaying(pack.setting, "update_source_sign=" + wrong);
        Run("wait 2");

        Assert.False(Directory.Exists(Cache(wrong)));
        Assert.Contains("getReasourData: null", Run("send UpdateResoureCenter getReasourData"));
        Assert.Empty(Popups());
        // A failed update keeps its download view (a good one removes it), and it starts no second download.
        Assert.Contains("IsInvoking: False", Run("send DownView IsInvoking"));

        string corrupt = Path.Combine(Data, "corrupt.zip");
        // The text starts like a zip but is not one, so unpacking fails; the game must remove that
        // folder and still reach the main screen.
        File.WriteAllText(corrupt, "PK not a zip");
        StartGame("update_source=" + corrupt);
        Run("wait 2");

        Assert.False(Directory.Exists(Cache(Md5(corrupt))));
        Assert.Contains("TopBar/levelLabel", Run("screen"));
    }

    [Fact]
    public void UnzipSkipsEntriesPointingOutsideTheFolder() {
        // The entries whose names climb out with ".." must not be written outside the sign's
        // folder.
        var pack = Pack("pack.zip", Bundle, "v1", "../outside.txt", "x", "../../escaped.txt", "x");
        StartGame(pack.setting);
        Run("wait 2");

        Assert.True(File.Exists(Cache(pack.sign, Bundle)));
        Assert.False(File.Exists(Path.Combine(Data, "cache", "outside.txt")));
        Assert.False(File.Exists(Path.Combine(Data, "escaped.txt")));
    }

    [Fact]
    public void PackWithoutTheBundleIsDeletedWhenLoadedAndGivesNull() {
        var pack = Pack("pack.zip", "AssetBundles/Android/ui/other.unity3d", "v1");
        StartGame(pack.setting);
        Run("wait 2");

        // The folder survives the download, and is deleted only when getReasourData finds no
        // bundle in it.
        Assert.True(Directory.Exists(Cache(pack.sign)));
        Assert.Contains("getReasourData: null", Run("send UpdateResoureCenter getReasourData"));
        Assert.False(Directory.Exists(Cache(pack.sign)));
    }
}

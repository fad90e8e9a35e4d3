/*
 * Tests DataCenter's reading of tab-separated config tables, and also CommonFunction's version and
 * time helpers and Util.Md5. Each table test resets PlayerLoop and builds a fresh DataCenter. It
 * feeds text to ReadConfig under a table name, then reads rows back by integer key with
 * GetConfigData or as a whole with GetConfigList. The version, time and hash tests call static
 * helpers directly and need no setup.
 */
using System.Collections.Generic;
using Game.Config;
using UnityEngine;
using Xunit;

public class ConfigTests
{
    // Translation table text as BaseResourceLoad hands it to DataCenter: field names, a second header line, rows.
    private const string TranslationHeader = "id\tdes\ttext\tsize\n" + "id\tdes\ttext\tsize\n";

    [Fact]
    public void TranslationTableReadFromTextGivesRowsById()
    {
        PlayerLoop.Reset();
        DataCenter dataCenter = new DataCenter();

        // The table name selects the row type. The rows after the two header lines become objects
        // keyed by their id column, and size is parsed into an int.
        dataCenter.ReadConfig("TranslationConfig", TranslationHeader + "66003\ttip\tPayment failed\t24\n" + "76007\tnet\tDisconnected\t20\n");

        TranslationConfig row = dataCenter.GetConfigData<TranslationConfig>(66003);
        Assert.Equal("tip", row.des);
        Assert.Equal("Payment failed", row.text);
        Assert.Equal(24, row.size);
        Assert.Equal("Disconnected", dataCenter.GetConfigData<TranslationConfig>(76007).text);
        Assert.Null(dataCenter.GetConfigData<TranslationConfig>(1));
        Assert.Equal(2, dataCenter.GetConfigList<TranslationConfig>().Count);
        // A table that was never read gives no row.
        Assert.Null(dataCenter.GetConfigData<ShopConfig>(66003));
    }

    [Fact]
    public void TableTextRulesForLineEndsColumnsBadValuesAndDuplicates()
    {
        PlayerLoop.Reset();
        // The table name below is lower case, yet the rows are read back through
        // TranslationConfig, so ReadConfig matches table names whatever their case.
        DataCenter dataCenter = new DataCenter();

        // CRLF line ends; an unknown column is skipped; a bad int keeps 0 and the row stays; the first
        // row of a key wins; a line without a tab ends the table.
        dataCenter.ReadConfig("translationconfig",
            "text\tid\textra\tsize\r\n" + "text\tid\textra\tsize\r\n"
            + "one\t1\tx\tbig\r\n" + "two\t2\tx\t12\r\n" + "second two\t2\tx\t13\r\n" + "end\r\n" + "three\t3\tx\t14\r\n");

        // Columns are matched by header name, not by position: text comes first and id second
        // here, yet keys 1 and 2 still resolve.
        TranslationConfig one = dataCenter.GetConfigData<TranslationConfig>(1);
        Assert.Equal("one", one.text);
        // "big" does not parse as an int, so size stays at its default of 0, but the row is still
        // kept.
        Assert.Equal(0, one.size);
        TranslationConfig two = dataCenter.GetConfigData<TranslationConfig>(2);
        Assert.Equal("two", two.text);
        // Size is 12, not 13, because the second row with key 2 is dropped.
        Assert.Equal(12, two.size);
        // Row 3 comes after the "end" line, so it is never read.
        Assert.Null(dataCenter.GetConfigData<TranslationConfig>(3));
    }

    [Fact]
    public void ReadingATableAgainReplacesItWhole()
    {
        PlayerLoop.Reset();
        DataCenter dataCenter = new DataCenter();
        dataCenter.ReadConfig("TranslationConfig", TranslationHeader + "1\ta\told one\t1\n" + "2\tb\ttwo\t2\n");
        Assert.Equal(2, dataCenter.GetConfigList<TranslationConfig>().Count);

        // This second read of the same table has only key 1.
        dataCenter.ReadConfig("TranslationConfig", TranslationHeader + "1\ta\tnew one\t1\n");

        Assert.Equal("new one", dataCenter.GetConfigData<TranslationConfig>(1).text);
        // Key 2 is gone, so a second read replaces the table rather than merging into it.
        Assert.Null(dataCenter.GetConfigData<TranslationConfig>(2));
        // The row list is rebuilt from the new table too.
        Assert.Equal("new one", ((TranslationConfig)Assert.Single(dataCenter.GetConfigList<TranslationConfig>())).text);

        // Empty text still names the table, which is then empty rather than missing.
        dataCenter.ReadConfig("ShopConfig", string.Empty);
        // The table exists but has no rows, so the lookup gives null and the list is empty rather
        // than missing.
        Assert.Null(dataCenter.GetConfigData<ShopConfig>(1));
        Assert.Empty(dataCenter.GetConfigList<ShopConfig>());
    }

    /// <summary>
    /// The cases expect each dot-separated part to compare as a number: 9 is older than 10. When
    /// the shared parts are equal, a server version with more parts counts as newer. Non-numeric
    /// parts such as "a" and "b" do not decide the result, so the next part does: 0 against 1 asks
    /// for an update, 1 against 0 does not.
    /// </summary>
    [Theory]
    [InlineData("1.0.0", "1.0.1", true)]
    [InlineData("1.2.0", "1.1.9", false)]
    [InlineData("1.0.0", "1.0.0", false)]
    [InlineData("1.9", "1.10", true)]
    [InlineData("1.10", "1.9", false)]
    [InlineData("2.0", "10.0", true)]
    [InlineData("1.0", "1.0.0", true)]
    [InlineData("1.0.1", "1.0", false)]
    [InlineData("1.a.0", "1.b.1", true)]
    [InlineData("1.a.1", "1.b.0", false)]
    public void CheckVersionAsksForAnUpdateOnlyWhenTheServerVersionIsNewer(string local, string server, bool update)
    {
        Assert.Equal(update, CommonFunction.CheckVersion(local, server));
    }

    [Fact]
    public void GetTimeByFormatPadsEachPartAndPicksTheFormatFromTheFlags()
    {
        // 3661 s is 1 h, 1 min and 1 s, and each part is padded to two digits.
        Assert.Equal("01:01:01", CommonFunction.GetTimeByFormat(3661));
        Assert.Equal("00:00:00", CommonFunction.GetTimeByFormat(0));
        // 90061 s is 25 h, 1 min and 1 s, so hours do not wrap at 24.
        Assert.Equal("25:01:01", CommonFunction.GetTimeByFormat(90061));
        // 360059 s is 100 h, 0 min and 59 s, and an hour count wider than two digits is printed in
        // full.
        Assert.Equal("100:00:59", CommonFunction.GetTimeByFormat(360059));
        // With the flags (false, true, true), 125 s prints as minutes:seconds, which is 2 min and
        // 5 s.
        Assert.Equal("02:05", CommonFunction.GetTimeByFormat(125, false, true, true));
        // 3725 s is 1 h, 2 min and 5 s, and with only the seconds flag it shows the seconds within
        // the minute, "05", not the total.
        Assert.Equal("05", CommonFunction.GetTimeByFormat(3725, false, false, true));
        // Other flag sets fall back to hh:mm:ss.
        Assert.Equal("01:02:05", CommonFunction.GetTimeByFormat(3725, true, false, true));
        Assert.Equal("01:02:05", CommonFunction.GetTimeByFormat(3725, true, true, false));
        Assert.Equal("01:02:05", CommonFunction.GetTimeByFormat(3725, false, false, false));
    }

    [Fact]
    public void Md5IsUppercaseHexOfTheUtf8Bytes()
    {
        // Digests are 32 uppercase hex characters. The last case checks that non-ASCII text is
        // hashed from its UTF-8 bytes.
        Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", Util.Md5(string.Empty));
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Util.Md5("abc"));
        Assert.Equal("A7BAC2239FCDCB3A067903D8077C4A07", Util.Md5("中文"));
    }
}

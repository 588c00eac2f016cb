/*
 * Fixes the pipe-separated text that StandardEvent and StandardEventSet produce. The expected
 * strings show that a "|" inside a value becomes ":" and every CR or LF becomes a space. They also
 * show that there are always six optional fields, numbered 1 to 6, and that a set emits its
 * definitions, then maintenance lines, then records. A fixed date keeps the records repeatable.
 */
using System;
using ScanningFramework;
using Xunit;

public class StandardEventTests
{
    private static readonly DateTime When = new DateTime(2026, 1, 2, 3, 4, 5);

    [Fact]
    public void GetRecordCleansTheNameValueAndOptionalFields()
    {
        StandardEvent se = new StandardEvent(StandardEvent.ResourceType.File, "/tmp/a", "ssn",
            When, When, When, new[] { "a|b", "line1\r\nline2" });
        // DateTime.ToString follows the current culture, so the expected text is built the same
        // way instead of being written out.
        string d = When.ToString();

        // "line1\r\nline2" gets two spaces, one each for CR and LF. The four unused optional slots
        // stay empty, and each of the six fields ends in "|".
        Assert.Equal("[EVENT]|File|/tmp/a|ssn|" + d + "|" + d + "|" + d + "|a:b|line1  line2|||||", se.getRecord());

        se = new StandardEvent(StandardEvent.ResourceType.File, "/tmp/a|b\nc", "x|y\r\n", When, When, When);
        Assert.Equal("[EVENT]|File|/tmp/a:b c|x:y  |" + d + "|" + d + "|" + d + "|||||||", se.getRecord());
    }

    [Fact]
    public void SetOptFieldValueIsOneBased()
    {
        StandardEvent se = new StandardEvent(StandardEvent.ResourceType.User, "root", "v", When, When, When);

        Assert.True(se.setOptFieldValue(1, "first"));
        Assert.True(se.setOptFieldValue(6, "last"));
        // Indexes outside 1 to 6 are refused with false and change nothing.
        Assert.False(se.setOptFieldValue(0, "x"));
        Assert.False(se.setOptFieldValue(7, "x"));
        Assert.EndsWith("|first|||||last|", se.getRecord());
    }

    [Fact]
    public void HexEncodeGivesTwoLowercaseDigitsPerByte()
    {
        Assert.Equal("[[HEX-ENCODE]]: 0aff", StandardEvent.hexEncode(new byte[] { 0x0A, 0xFF }));
    }

    [Fact]
    public void GetResultsPutsTheDefinitionsBeforeTheRecords()
    {
        StandardEventSet set = new StandardEventSet("demo", ModuleSetting.ModuleType.ConfidentialData, "SSN found",
            StandardEventSet.Priority.High, new[] { "Path", "Count|Total" });
        // A set with no events returns nothing, not even its definition lines.
        Assert.Empty(set.getResults());

        StandardEvent se = new StandardEvent(StandardEvent.ResourceType.File, "/tmp/a", "demo", When, When, When);
        set.add(se);
        // The maintenance line lands after the definitions and before the record, even though it
        // was requested after add. The label "Count|Total" is rewritten with ":", and the labels
        // are padded to six.
        set.expirePreviousEvents(StandardEvent.ResourceType.File);

        Assert.Equal(new[] {
            "[MODULE-DEF]|demo|ConfidentialData|",
            "[EVENT-DEF]|SSN found|High|",
            "[OPT-LABEL-DEF]|Path|Count:Total|||||",
            "[EVENT-MAINTENANCE]|EXPIRE|File",
            se.getRecord() }, set.getResults());
    }
}

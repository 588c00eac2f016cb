using System;
using System.IO;
using Microsoft.Data.Sqlite;
using ScanningFramework;
using Xunit;

public class SQlFunctionsTests
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own database file; the files
    /// are not deleted.
    /// </summary>
    private readonly string dbFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
    private readonly SQlFunctions sql = new SQlFunctions();

    public SQlFunctionsTests()
    {
        // The schema is applied through Exec, before ConnectionString is set.
        Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
        sql.ConnectionString = "Data Source=" + dbFile;
    }

    /// <summary>
    /// Returns the first column of the first row, or null when there is none. SQLite integers come
    /// back as long, which is why assertions compare against 3L and similar.
    /// </summary>
    private object Exec(string statements)
    {
        using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbFile))
        {
            conn.Open();
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = statements;
            return cmd.ExecuteScalar();
        }
    }

    [Fact]
    public void ConnectionStringIsReadFromTheFolderAbove()
    {
        // A SQlFunctions without a ConnectionString finds connection-string.txt in the folder
        // above the current one. The test therefore writes the file in top and runs from
        // top/agent.
        string top = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        File.WriteAllText(Path.Combine(top, "connection-string.txt"), sql.ConnectionString);
        Exec("INSERT INTO Agents VALUES (5, 'host-five');");
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(top, "agent")).FullName);
            Assert.Equal("host-five", new SQlFunctions().getAgentName(5));
        }
        finally
        {
            // The current directory belongs to the whole process, so it is restored even when the
            // assertion fails.
            Directory.SetCurrentDirectory(cwd);
        }
    }

    /// <summary>
    /// Six values: every label row holds an event type number followed by six labels, and the
    /// getters return six strings.
    /// </summary>
    private const string Labels = "'l1', 'l2', 'l3', 'l4', 'l5', 'l6'";

    [Fact]
    public void ConfidentialDataEventTypesAreNumberedFrom32768()
    {
        // An existing name keeps its number, 7. New names take numbers from 32768 upward, one more
        // each time, and "high" is stored as level 3.
        Exec("INSERT INTO CD_EventTypes VALUES (7, 'SSN', 3);");

        Assert.Equal("32768", sql.setCDEventTypeNumber("Credit card", "high"));
        Assert.Equal("32769", sql.setCDEventTypeNumber("Bank number", "medium"));
        Assert.Equal("7", sql.setCDEventTypeNumber("SSN", "low"));
        Assert.Equal(3L, Exec("SELECT LevelNumber FROM CD_EventTypes WHERE EventTypeNumber = 32768"));
        Assert.Equal("32769", sql.getCDeventTypeNumber("Bank number"));
        // An unknown name throws rather than returning an empty string.
        Assert.ThrowsAny<Exception>(() => sql.getCDeventTypeNumber("unknown"));
    }

    [Fact]
    public void ConfidentialDataHitsAndExpiry()
    {
        // Hit counts keep one row per agent and type. The second call replaces 5 with 9 instead of
        // adding to it.
        sql.updateCDNumHits("1", "7", 5);
        sql.updateCDNumHits("1", "7", 9);
        sql.updateCDNumHits("2", "7", 4);
        Assert.Equal(9L, Exec("SELECT numHits FROM CD_EventNumHits WHERE AgentID = 1"));
        Assert.Equal(2L, Exec("SELECT COUNT(*) FROM CD_EventNumHits"));

        // The three-argument expiry matches agent, type and third column, so it hits only h1. The
        // two-argument form matches agent and hash, so it expires agent 1's h2 but not agent 2's.
        // That leaves h3 and agent 2's row unexpired (2), and one hit-count row removed.
        Exec("INSERT INTO CD_Events VALUES (1, 7, 1, 'h1', 'N'), (1, 7, 2, 'h2', 'N'), (1, 8, 1, 'h3', 'N'), (2, 7, 1, 'h2', 'N');");
        Assert.Equal(1, sql.expireCDevents("1", "7", "1"));
        Assert.Equal(1, sql.expireCDevents("1", "h2"));

        Assert.Equal("h1,h2", Exec("SELECT group_concat(ResourceHash) FROM (SELECT ResourceHash FROM CD_Events WHERE EventExpired = 'Y' AND AgentID = 1 ORDER BY ResourceHash)"));
        Assert.Equal(2L, Exec("SELECT COUNT(*) FROM CD_Events WHERE EventExpired = 'N'"));
        Assert.Equal(1L, Exec("SELECT COUNT(*) FROM CD_EventNumHits"));
    }

    [Fact]
    public void ConfidentialDataLabels()
    {
        Exec("INSERT INTO CD_StandardEventLabel VALUES (7, " + Labels + ");");

        Assert.Equal(new[] { "l1", "l2", "l3", "l4", "l5", "l6" }, sql.getCDEventLabels("7"));
        // A type with no label row gives null, not an empty array.
        Assert.Null(sql.getCDEventLabels("8"));
    }

    [Fact]
    public void ConfigurationAuditEvents()
    {
        Exec("INSERT INTO CA_EventTypes VALUES (3, 'Password policy');"
           + "INSERT INTO CA_StandardEventLabel VALUES (3, " + Labels + ");"
           + "INSERT INTO CA_Events VALUES (1, 3, 1, 'N'), (1, 3, 2, 'N');");

        Assert.Equal("3", sql.setCAEventTypeNumber("Password policy"));
        Assert.Equal("32768", sql.setCAEventTypeNumber("Audit policy"));
        // The third argument matches ResourceTypeNumber, as the next line confirms: only the row
        // with 2 is expired.
        Assert.Equal(1, sql.expireCAevents("1", "3", "2"));
        Assert.Equal(2L, Exec("SELECT ResourceTypeNumber FROM CA_Events WHERE EventExpired = 'Y'"));
        Assert.Equal("l6", sql.getCAEventLabels("3")[5]);
        Assert.Null(sql.getCAEventLabels("4"));
    }

    [Fact]
    public void SecurityConditionEvents()
    {
        Exec("INSERT INTO SC_EventTypes VALUES (4, 'Rootkit', 5);"
           + "INSERT INTO SC_StandardEventLabel VALUES (4, " + Labels + ");"
           + "INSERT INTO SC_Events VALUES (1, 4, 1, 'N'), (2, 4, 1, 'N');");

        Assert.Equal("4", sql.setSCEventTypeNumber("Rootkit", "low"));
        // A new type given "info" is stored with level 4.
        Assert.Equal("32768", sql.setSCEventTypeNumber("Open port", "info"));
        Assert.Equal(4L, Exec("SELECT TypeLevelNumber FROM SC_EventTypes WHERE TypeName = 'Open port'"));
        // The first argument is the agent, so agent 1's row of the same type stays unexpired.
        Assert.Equal(1, sql.expireSCevents("2", "4", "1"));
        Assert.Equal(2L, Exec("SELECT AgentID FROM SC_Events WHERE EventExpired = 'Y'"));
        Assert.Equal("l1", sql.getSCEventLabels("4")[0]);
        Assert.Null(sql.getSCEventLabels("5"));
    }

    [Fact]
    public void ScanStatusIsKeptOneRowPerAgent()
    {
        // Both calls report one row and the table keeps one row for agent 5, so the second call
        // replaces the first.
        Assert.Equal(1, sql.setScanStatus("5", true, "all done"));
        Assert.True(sql.getScanStatus("5"));

        Assert.Equal(1, sql.setScanStatus("5", false, "disk's full"));
        Assert.False(sql.getScanStatus("5"));
        Assert.Equal(1L, Exec("SELECT COUNT(*) FROM AgentScanStatus"));
        // The apostrophe in the reason is stored as a space.
        Assert.Equal("disk s full", Exec("SELECT Reason FROM AgentScanStatus"));
        // An agent with no row reads as false.
        Assert.False(sql.getScanStatus("6"));
    }

    /// <summary>
    /// Counts this process's open file descriptors that link to the database file. This relies on
    /// /proc/self/fd, so it works only on Linux.
    /// </summary>
    private int OpenHandles()
    {
        int n = 0;
        foreach (string fd in Directory.GetFiles("/proc/self/fd"))
            if (new FileInfo(fd).LinkTarget == dbFile)
                n++;
        return n;
    }

    [Fact]
    public void FailedLookupsCloseTheirConnections()
    {
        // The lookup runs once before counting, so any handle kept open across calls is part of
        // the baseline. The failed lookups below must not add to it.
        Assert.Equal("", sql.getAgentName(1));
        int before = OpenHandles();

        Assert.Equal("32768", sql.setCDEventTypeNumber("New type", "low"));
        Assert.ThrowsAny<Exception>(() => sql.getCAeventTypeNumber("unknown"));
        Assert.ThrowsAny<Exception>(() => sql.getSCEventTypeNumber("unknown"));
        Assert.ThrowsAny<Exception>(() => sql.getResourceTypeNumber("unknown"));
        Assert.Null(sql.getCDEventLabels("1"));
        Assert.Null(sql.getCAEventLabels("1"));
        Assert.Null(sql.getSCEventLabels("1"));
        // An address in no range gives "0", not an exception.
        Assert.Equal("0", sql.getLocationIDNumber(1));

        Assert.Equal(before, OpenHandles());
    }

    [Fact]
    public void AgentsResourcesAndLocations()
    {
        Exec("INSERT INTO Agents VALUES (5, 'host-five');"
           + "INSERT INTO ResourceTypes VALUES (2, 'Email');"
           + "INSERT INTO IpToLocation VALUES (3232235520, 3232235775, 42);");

        Assert.Equal("host-five", sql.getAgentName(5));
        Assert.Equal("", sql.getAgentName(6));
        Assert.Equal("2", sql.getResourceTypeNumber("Email"));
        // The range runs from 3232235520 to 3232235775. 3232235777 - 256 = 3232235521 lies inside
        // it and gives 42, while 3232235777 lies past the end and gives "0".
        Assert.Equal("42", sql.getLocationIDNumber(3232235777 - 256));
        Assert.Equal("0", sql.getLocationIDNumber(3232235777));
    }
}

/*
 * Checks that Logger creates its folder when first used and appends one line per message to
 * Info-<module>.log, ending with the module, type and text. clearLog empties that file but keeps
 * it.
 */
using System;
using System.IO;
using ScanningFramework;
using Xunit;

public class LoggerTests
{
    [Fact]
    public void MessagesGoToTheModuleFileInsideTheFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Logger logger = new Logger(dir);

        logger.logMessage("demo", "started", Logger.MessageType.Informational);
        logger.logMessage("demo", "disk full", Logger.MessageType.CriticalError);

        string[] lines = File.ReadAllLines(Path.Combine(dir, "Info-demo.log"));
        Assert.Equal(2, lines.Length);
        Assert.EndsWith("-- Module: demo: (type: Informational): started", lines[0]);
        Assert.EndsWith("-- Module: demo: (type: CriticalError): disk full", lines[1]);

        logger.clearLog("demo");
        Assert.Equal(0, new FileInfo(Path.Combine(dir, "Info-demo.log")).Length);
    }
}

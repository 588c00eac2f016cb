// One short example: a scan module, and the part of its host that reads the module's settings,
// runs it, writes its results and packs them into an encrypted archive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ScanningFramework;

/// <summary>
/// The keys that initialize looks up, "demo.folder" and "demo.keyword", join this module name and
/// each ConfigSetting name with a dot, which is how ConfigurationTests shows Configuration building
/// its Hashtable.
/// </summary>
[ModuleSetting("demo", ModuleSetting.ModuleType.ConfidentialData)]
class DemoModule : IScanModule
{
    /// <summary>
    /// The fields are static, so the values are shared by every DemoModule. initialize replaces a
    /// field only when the config file supplied that key, so an absent line leaves the initializer
    /// value "/tmp".
    /// </summary>
    [ConfigSetting("folder", ConfigSetting.DataType.filePath, true, "/tmp")]
    private static string folder = "/tmp";

    [ConfigSetting("keyword", ConfigSetting.DataType.keyword, true, "secret")]
    private static string keyword = "secret";

    private logMessageDelagate log;

    /// <summary>
    /// Always returns true. htConfig must not be null, since ContainsKey is called on it directly.
    /// </summary>
    public bool initialize(Hashtable htConfig, logMessageDelagate pfnLogDelagate)
    {
        // run calls log, so initialize has to come first; calling run without it invokes a null
        // delegate and throws.
        log = pfnLogDelagate;
        if (htConfig.ContainsKey("demo.folder"))
            folder = (string)htConfig["demo.folder"];
        if (htConfig.ContainsKey("demo.keyword"))
            keyword = (string)htConfig["demo.keyword"];
        return true;
    }

    public List<string> run()
    {
        log("demo", "scanning " + folder + " for " + keyword, Logger.MessageType.Informational);

        // The set declares one optional label, "Keyword", and the single event fills that slot
        // with the keyword. getResults returns the definition lines ahead of the event record.
        StandardEventSet events = new StandardEventSet("demo", ModuleSetting.ModuleType.ConfidentialData,
            "Keyword found", StandardEventSet.Priority.Medium, new[] { "Keyword" });
        events.add(new StandardEvent(StandardEvent.ResourceType.File, folder, "demo", new[] { keyword }));
        return events.getResults();
    }

    public List<string> terminate()
    {
        return new List<string>();
    }
}

class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: dotnet run --project example -- <config file> <password>");
            return 1;
        }

        // CreateDirectory also returns a folder that already exists, so repeated runs reuse it,
        // and WriteAllLines below overwrites results.txt.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scan-example")).FullName;
        Hashtable settings = new Configuration().getConfigSettings(typeof(DemoModule), args[0]);

        IScanModule module = new DemoModule();
        // Log lines go to a file named after the module inside dir/logs, as LoggerTests shows.
        module.initialize(settings, new Logger(Path.Combine(dir, "logs")).logMessage);
        List<string> lines = module.run();
        module.terminate();

        string results = Path.Combine(dir, "results.txt");
        File.WriteAllLines(results, lines);
        string archive = new Compression().prepareToSendEncryptedStream(results,
            Path.Combine(dir, "results.zip"), args[1], dir);

        lines.ForEach(Console.WriteLine);
        Console.WriteLine("archive: " + archive);
        return 0;
    }
}

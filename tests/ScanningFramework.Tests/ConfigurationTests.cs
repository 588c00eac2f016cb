/*
 * Declares a test module with settings of several data types and checks what Configuration reads
 * for it. Keys take the form module.setting, and values are converted to each setting's type.
 * Values that fail to convert, and settings with no line in the file, are left out entirely.
 * Dependency names come straight from the module's attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ScanningFramework;
using Xunit;

#pragma warning disable 169
[ModuleSetting("demo", ModuleSetting.ModuleType.SecurityAudit)]
[ModuleDependency("rules.cfg"), ModuleDLLDependency("native.dll"), ModuleFolderDependency("signatures")]
class DemoModule
{
    [ConfigSetting("enabled", ConfigSetting.DataType.boolean, true, "false")]
    private static bool enabled;
    [ConfigSetting("depth", ConfigSetting.DataType.integer, true, "1")]
    private static int depth;
    /// <summary>
    /// "many" is not an integer. Unlike ConfigSetting's own default conversion to 0, the test
    /// expects the key to be dropped.
    /// </summary>
    [ConfigSetting("retries", ConfigSetting.DataType.integer, true, "1")]
    private static int retries;
    [ConfigSetting("title", ConfigSetting.DataType.charString, true, "")]
    private static string title;
    [ConfigSetting("mode", ConfigSetting.DataType.keyword, true, "fast")]
    private static string mode;
    /// <summary>
    /// For a list type, repeated lines with the same key collect into one list in file order.
    /// </summary>
    [ConfigSetting("extra", ConfigSetting.DataType.externalConfigFileList, true, "")]
    private static List<string> extra;
    /// <summary>
    /// With no line in the file, the declared default is not filled in either.
    /// </summary>
    [ConfigSetting("missing", ConfigSetting.DataType.charString, true, "")]
    private static string missing;
}
#pragma warning restore 169

public class ConfigurationTests
{
    [Fact]
    public void GetConfigSettingsReadsEveryDeclaredSetting()
    {
        // GetTempFileName creates an empty file, which WriteAllLines then overwrites.
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, new[] {
            "demo.enabled=TRUE", "demo.depth=3", "demo.retries=many", "demo.title=Nightly",
            "demo.mode=deep", "demo.extra=a.cfg", "demo.extra=b.cfg" });

        Hashtable settings = new Configuration().getConfigSettings(typeof(DemoModule), file);

        Assert.Equal(true, settings["demo.enabled"]);
        Assert.Equal(3, settings["demo.depth"]);
        Assert.Equal("Nightly", settings["demo.title"]);
        Assert.Equal("deep", settings["demo.mode"]);
        Assert.Equal(new List<string> { "a.cfg", "b.cfg" }, settings["demo.extra"]);
        Assert.False(settings.ContainsKey("demo.retries"));
        Assert.False(settings.ContainsKey("demo.missing"));
        // Seven settings are declared. Dropping retries (bad value) and missing (no line) leaves
        // 5.
        Assert.Equal(5, settings.Count);
    }

    [Fact]
    public void DependenciesComeFromTheModuleAttributes()
    {
        Configuration configuration = new Configuration();

        // The second argument is null; the attributes alone supply these names.
        Assert.Equal(new[] { "rules.cfg" }, configuration.getExternalConfigRequirements(typeof(DemoModule), null));
        Assert.Equal(new[] { "native.dll" }, configuration.getExternalDLLRequirements(typeof(DemoModule), null));
        Assert.Equal(new[] { "signatures" }, configuration.getExternalFolderRequirements(typeof(DemoModule), null));
    }
}

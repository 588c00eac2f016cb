/*
 * Pins down three attribute classes. ConfigSetting turns its default string into a value of its
 * declared type, and ConfigValidator tests a value against either a regex or a semicolon-separated
 * keyword list. ModuleSetting gives display text for only some module types.
 */
using System.Collections.Generic;
using ScanningFramework;
using Xunit;

public class AttributeTests
{
    [Fact]
    public void ConfigSettingConvertsTheDefaultByItsType()
    {
        // "TRUE" still becomes true, so the boolean parse does not depend on case.
        Assert.Equal(true, new ConfigSetting("b", ConfigSetting.DataType.boolean, true, "TRUE").DefaultValue);
        // A default that is not a number gives 0 instead of throwing.
        Assert.Equal(0, new ConfigSetting("i", ConfigSetting.DataType.integer, true, "abc").DefaultValue);
        Assert.Equal(new List<string> { "a", "b" },
            new ConfigSetting("l", "List", ConfigSetting.DataType.keywordList, false, true, "a;b").DefaultValue);
    }

    [Fact]
    public void ConfigValidatorChecksRegexAndKeywords()
    {
        Assert.True(new ConfigValidator(ConfigValidator.ValidatorType.Regex, "^[0-9]+$", "digits").isValid("123"));
        Assert.False(new ConfigValidator(ConfigValidator.ValidatorType.Regex, "^[0-9]+$", "digits").isValid("12a"));
        // "([" is not a valid pattern, and the validator answers false instead of throwing.
        Assert.False(new ConfigValidator(ConfigValidator.ValidatorType.Regex, "([", "bad").isValid("(["));
        Assert.True(new ConfigValidator(ConfigValidator.ValidatorType.Keywords, "low;high", "kw").isValid("high"));
        // Keywords must match a whole entry, so "hi" fails even though it is a prefix of "high".
        Assert.False(new ConfigValidator(ConfigValidator.ValidatorType.Keywords, "low;high", "kw").isValid("hi"));
    }

    [Fact]
    public void ModuleSettingNamesOnlyTheMainTypes()
    {
        Assert.Equal("Configuration Analysis Module",
            ModuleSetting.getTypeDisplayName(ModuleSetting.ModuleType.SecurityConfig));
        Assert.StartsWith("These directives enable checks that gather information related to confidential data",
            ModuleSetting.getTypeDescription(ModuleSetting.ModuleType.ConfidentialData));
        // Types without text give empty strings, not null.
        Assert.Equal("", ModuleSetting.getTypeDisplayName(ModuleSetting.ModuleType.SecurityAuditUpdate));
        Assert.Equal("", ModuleSetting.getTypeDescription(ModuleSetting.ModuleType.SecurityAuditUpdate));
    }
}

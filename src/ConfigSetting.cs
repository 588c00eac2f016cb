using System;
using System.Collections.Generic;

namespace ScanningFramework
{
    /*
     * ConfigSetting class is an attribute that expresses a given module configuration
     * parameter along with the type of parameter it should be treated as.  The generic
     * configuration mechanism will then use this mapping to know how to read the 
     * parameter, and also to use during GUI display for less generic GUI editing.
     * 
     * ConfigSetting attribute should attached to members of a given Module that represent
     * configuration settings that are to be read from TelvefenConfig.ini.  These data
     * members should be defined as static class member fields to allow access via Reflection.
     * 
     * For Example:
     * [ConfigSetting("someData", ConfigSetting.DataType.boolean, true, "false")]
     * private static bool SomeDataChecking = false; 
     * 
     * This defines that the configuration item, someData, should be interpreted as a 
     * boolean data type with a default state of not checked.  The below static variable
     * then is defined to map to a member of the module that is used to implement checks
     * based upon the data value set in the TelvefenConfig.ini file.
     */
    [AttributeUsage(AttributeTargets.Field)]
    public class ConfigSetting : Attribute
    {

        /*
         * The enumerated data types are used for implement configuration parameter specific
         * processing and also for translation into GUI behavior.
         */
        public enum DataType : int { boolean = 1, integer = 2, charString = 3, 
            /// <summary>
            /// The numeric values are not in declaration order: keyword is 12 and sits before
            /// regexList (5). Code that relies on the numbers must use these values, not the
            /// positions.
            /// </summary>
            filePath = 4, keyword = 12, regexList = 5, directoryList = 6, fileExtList = 7, charList = 8, 
            externalConfigFileList = 9, registryList = 10, keywordList = 11 
        };


        // holds the configuration setting name located in TelvefenConfig.ini //
        private string configName;

        // used by the GUI to display friendly names in place of the actual configuration names //
        private string displayName;

        // what data type class should this attribute be interpreted as? //
        private DataType dtType;

        // should this configuration setting be displayed in the GUI? //
        private bool isExposedinGUI;

        // should the GUI setting be enabled by default? //
        private bool isDefaultEnabled;

        // based upon the data type and what's defined, we'll assume a generic default value //
        private Object defaultValue;

        // this constructor assumes that the attribute should be exposed and renamed based
        // upon the configName value
        public ConfigSetting(String configName, DataType dtType, bool isDefaultEnabled, String defaultValue)
        {
            // Every path below dereferences defaultValue, so it must not be null. The boolean case
            // calls ToLower and the list case calls Split.
            this.configName = configName;
            this.displayName = configName;
            this.dtType = dtType;
            this.isDefaultEnabled = isDefaultEnabled;
            this.isExposedinGUI = true;

            // The string default is converted once here, so DefaultValue holds a bool, an int, a
            // string or a List<String> depending on dtType.
            switch (this.dtType)
            {
                case DataType.boolean:
                    // The match ignores case: "True" and "TRUE" both give true. Any other text,
                    // including "", gives false.
                    if (defaultValue.ToLower().Equals("true"))
                        this.defaultValue = true;
                    else
                        this.defaultValue = false;
                    break;
                case DataType.integer:
                    // Pre-setting 0 means an unparsable default such as "abc" leaves 0 in place,
                    // because the conversion failure is swallowed.
                    this.defaultValue = 0;
                    try
                    {
                        this.defaultValue = Convert.ToInt32(defaultValue);
                    }
                    catch { }
                    break;
                case DataType.charString:
                case DataType.filePath:
                case DataType.keyword:
                    this.defaultValue = defaultValue;
                    break;
                case DataType.regexList:
                case DataType.directoryList:
                case DataType.fileExtList:
                case DataType.charList:
                case DataType.externalConfigFileList:
                case DataType.registryList:
                case DataType.keywordList:
                    // The default is split on ';' and every token is kept. "a;b" gives ["a","b"]
                    // and "" gives [""], a list holding one empty string.
                    this.defaultValue = new List<String>();
                    String[] toks = defaultValue.Split(';');
                    foreach (String tok in toks)
                        ((List<String>)this.defaultValue).Add(tok);
                    break;

            }   // end switch


        } // end constructor
   

        // this constructor provides additional control over specific exposes, and renaming of the attribute
        public ConfigSetting(String configName, String displayName, DataType dtType, bool isExposedinGUI,
            bool isDefaultEnabled, String defaultValue)
        {
            this.configName = configName;
            this.displayName = displayName;
            this.dtType = dtType;
            this.isDefaultEnabled = isDefaultEnabled;
            this.isExposedinGUI = isExposedinGUI;

            // This conversion is identical to the one in the first constructor. Both must change
            // together, or the two constructors will produce different defaults.
            switch (this.dtType)
            {
                case DataType.boolean:
                    if (defaultValue.ToLower().Equals("true"))
                        this.defaultValue = true;
                    else
                        this.defaultValue = false;
                    break;
                case DataType.integer:
                    this.defaultValue = 0;
                    try
                    {
                        this.defaultValue = Convert.ToInt32(defaultValue);
                    }
                    catch { }
                    break;
                case DataType.charString:
                case DataType.filePath:
                case DataType.keyword:
                    this.defaultValue = defaultValue;
                    break;
                case DataType.regexList:
                case DataType.directoryList:
                case DataType.fileExtList:
                case DataType.charList:
                case DataType.externalConfigFileList:
                case DataType.registryList:
                case DataType.keywordList:
                    this.defaultValue = new List<String>();
                    String[] toks = defaultValue.Split(';');
                    foreach (String tok in toks)
                        ((List<String>)this.defaultValue).Add(tok);
                    break;

            }   // end switch


        } // end constructor

        public DataType DtType
        {
            get { return dtType; }
        }

        public String ConfigName
        {
            get { return configName; }
        }

        public String DisplayName
        {
            get { return displayName; }
        }

        public bool IsDefaultEnabled
        {
            get { return isDefaultEnabled; }
        }

        public bool IsExposedinGUI
        {
            get { return isExposedinGUI; }
        }

        public Object DefaultValue
        {
            get { return defaultValue; }
        }
    
    
    }
}

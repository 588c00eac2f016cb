using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;


namespace ScanningFramework
{
    /*
     * This Configuration object is designed to provide the base configuration
     * settings for the framework using reflection to gather the specific instructions
     * from inside a module about what config settings it should look for, and also tyeps (data
     * types) to convert the values to.
     * 
     * The module specific portion of the configuration is left to the module to load up.
     * 
     */
    public class Configuration
    {

        /*
         * returns a hash containing a mapping of configuration names (fully-qualified -- e.g., moduleName.configName)
         * mapped to the typed configuration value as stored in the config file.  This call uses module reflection
         * to determine what data items to look for in the configuration file, including the associated data types.
         */
        public Hashtable getConfigSettings(Type t, String fileName)
        {
            // Returns only the settings actually found in the file. A missing or unreadable
            // setting is left out rather than given its attribute's default.
            Hashtable settings = new Hashtable();

            // The type must carry a ModuleSetting attribute. Without it ms is null and building
            // cfgName throws.
            ModuleSetting ms = (ModuleSetting)Attribute.GetCustomAttribute(t, typeof(ModuleSetting));

            // look for the specific configuration data fields annotated with ConfigSetting attribute //
            FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            object[] attrs;
            foreach (FieldInfo field in fields)
            {
                attrs = field.GetCustomAttributes(true);
                foreach (Attribute attr in attrs)
                {
                    // look for an attribute of type 'ConfigSetting'
                    if (attr is ConfigSetting)
                    {
                        // convert that attribute to a config setting type
                        ConfigSetting cfgSet = (ConfigSetting)attr;

                        // construct a fully-qualified name that we will use to map this
                        // config setting to the data from within the hastable
                        String cfgName = ms.ModuleName + "." + cfgSet.ConfigName;

                        // based upon the data type to return, let's extract the data
                        // type stored in the config file
                        switch (cfgSet.DtType)
                        {
                            // getConfigSettingBool throws when the key is absent, and this catch
                            // turns that into "not added".
                            case ConfigSetting.DataType.boolean:
                                try
                                {
                                    // grab the config data from the file based upon
                                    // the parameter name
                                    bool tmpBool = getConfigSettingBool(cfgName, fileName);

                                    // The ContainsKey checks keep the first field that maps to a
                                    // given name, so a duplicate configName does not throw.
                                    if (!settings.ContainsKey(cfgName))
                                        settings.Add(cfgName, tmpBool);
                                }
                                catch { }
                                break;

                            case ConfigSetting.DataType.integer:

                                // grab the config data from the file based upon
                                // the parameter name
                                int? tmpInt = getConfigSettingInt(cfgName, fileName);

                                // null is used to signal a problem converting to a integer //
                                if (tmpInt == null)
                                    break;

                                if (!settings.ContainsKey(cfgName))
                                    settings.Add(cfgName, tmpInt.Value);
                                break;

                            case ConfigSetting.DataType.charString:
                            case ConfigSetting.DataType.filePath:
                            case ConfigSetting.DataType.keyword:
                                String tmpString = getConfigSettingString(cfgName, fileName);

                                // indicates a problem //
                                if (tmpString == null)
                                    break;
                                if (!settings.ContainsKey(cfgName))
                                    settings.Add(cfgName, tmpString);
                                break;

                            case ConfigSetting.DataType.regexList:
                            case ConfigSetting.DataType.directoryList:
                            case ConfigSetting.DataType.fileExtList:
                            case ConfigSetting.DataType.charList:
                            case ConfigSetting.DataType.externalConfigFileList:
                            case ConfigSetting.DataType.registryList:
                            case ConfigSetting.DataType.keywordList:
                                List<String> tmpStrArr = getConfigSettingList(cfgName, fileName);

                                // indicates a problem //
                                if (tmpStrArr == null)
                                    break;
                                if (!settings.ContainsKey(cfgName))
                                    settings.Add(cfgName, tmpStrArr);
                                break;



                        }   // end switch

                        // only one config setting per field //
                        break;

                    } // end INNER if
                }   // foreach()
            }   // foreach()


            return settings;


        } // end getConfigSettings()

        /// <summary>
        /// fileName is unused. The result comes only from ModuleDependency attributes on t, and any
        /// reflection failure yields an empty list.
        /// </summary>
        public List<String> getExternalConfigRequirements(Type t, String fileName)
        {
            List<String> requirements = new List<String>();

            try
            {
                ModuleDependency[] mds = (ModuleDependency[])
                    Attribute.GetCustomAttributes(t, typeof(ModuleDependency));
                foreach (ModuleDependency md in mds)
                {
                    requirements.Add(md.DependencyName);
                }
            }
            catch { }
            return requirements;
        }

        public List<String> getExternalDLLRequirements(Type t, String fileName)
        {
            List<String> requirements = new List<String>();

            try
            {
                ModuleDLLDependency[] mds = (ModuleDLLDependency[])
                    Attribute.GetCustomAttributes(t, typeof(ModuleDLLDependency));
                foreach (ModuleDLLDependency md in mds)
                {
                    requirements.Add(md.DependencyName);
                }
            }
            catch { }
            return requirements;
        }


        // gather module folder dependency requirements using reflection //
        public List<String> getExternalFolderRequirements(Type t, String fileName)
        {
            List<String> requirements = new List<String>();

            try
            {
                ModuleFolderDependency[] mds = (ModuleFolderDependency[])
                    Attribute.GetCustomAttributes(t, typeof(ModuleFolderDependency));
                foreach (ModuleFolderDependency md in mds)
                {
                    requirements.Add(md.DependencyName);
                }
            }
            catch { }
            return requirements;
        }


        // read boolean from configuration file //
        private bool getConfigSettingBool(String attrName, String fileName)
        {
            bool rval = false;
            bool foundCfg = false;

            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                String curInputLine;
                while ((curInputLine = sr.ReadLine()) != null)
                {
                    // Matching is a plain prefix test on the raw line, so leading spaces or a
                    // space before '=' stop the key from being found. Only the first matching line
                    // is used.
                    if (curInputLine.StartsWith(attrName + "="))
                    {
                        foundCfg = true;

                        // check for good value
                        String[] toks = curInputLine.Trim().Split('=');
                        if ((toks.Length == 2) && toks[1].ToLower().Equals("true"))
                        {
                            rval = true;
                            break;
                        }

                        // done checking regardless
                        break;
                    }

                }   // end while()

                sr.Close();
                fs.Close();

            }
            catch { }

            if (!foundCfg)
                throw new Exception("Missing Value");

            return rval;


        }

        // read integer from configuration file
        private int? getConfigSettingInt(String attrName, String fileName)
        {
            // The file is read again on every call, once per setting.
            int? rval = null;		// signals error

            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                String curInputLine;
                while ((curInputLine = sr.ReadLine()) != null)
                {
                    // Only the first matching line counts, even when its value fails to convert.
                    if (curInputLine.StartsWith(attrName + "="))
                    {

                        // check for good value
                        String[] toks = curInputLine.Trim().Split('=');
                        if (toks.Length != 2)
                            break;

                        // convert the string to an integer //
                        try { rval = Convert.ToInt32(toks[1]); }
                        catch { }

                        break;

                    }

                }   // end while()

                sr.Close();
                fs.Close();

            } // end try
            catch { }

            return rval;
        }

        // read List<String> from configuration file
        private List<String> getConfigSettingList(String attrName, String fileName)
        {
            // Unlike the other readers, this one keeps scanning after a match. Each "name=value"
            // line adds one entry, so repeating the key builds the list. Example: two lines
            // "m.x=a" and "m.x=b" give ["a","b"].
            List<String> rval = new List<String>();
            bool foundCfg = false;

            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                String curInputLine;
                while ((curInputLine = sr.ReadLine()) != null)
                {
                    if (curInputLine.StartsWith(attrName + "="))
                    {
                        foundCfg = true;

                        // check for good value
                        String[] toks = curInputLine.Trim().Split('=');
                        if (toks.Length == 2)
                            // add the tokenized entry to the list //
                            rval.Add(toks[1]);

                    }

                }   // end while()

                sr.Close();
                fs.Close();

            }
            catch { }

            // null means the key was never seen. An empty list means the key appeared but no line
            // had exactly one '='.
            if (foundCfg == false)
                return null;

            return rval;


        }



        // read string from configuration file
        private String getConfigSettingString(String attrName, String fileName)
        {
            String rval = String.Empty;
            bool foundCfg = false;

            try
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                String curInputLine;
                while ((curInputLine = sr.ReadLine()) != null)
                {
                    // Scanning continues after a match, so when the key repeats the last
                    // well-formed line wins.
                    if (curInputLine.StartsWith(attrName + "="))
                    {
                        foundCfg = true;

                        // check for good value
                        String[] toks = curInputLine.Trim().Split('=');
                        if (toks.Length == 2)
                        {
                            rval = toks[1];

                        }
                    }

                }   // end while()

                sr.Close();
                fs.Close();

            }
            catch { }

            // maintain distinction between "" and null //
            if (foundCfg == false)
                return null;

            return rval;
        }
    }
}

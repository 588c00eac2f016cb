using System;

namespace ScanningFramework
{
    /*
     * ModuleSetting class is an attribute that expresses file independent module
     * level settings.  These settings are used for GUI display which is based upon
     * the module type defined below, and the default value of checking or not a module
     * on default use.  When logging the run of a given module, the 'value' item in
     * the StandardEvent object should be set to the moduleName.  The module name 
     * value is an imported that should be stored with all StandardEvent objects so that
     * you can correlate a particular overall scan to StandardEvent data created by the
     * module, which conforms to this attribute rule of moduleName mapping.
     * 
     * Please see ConfigSetting for more information about attributes.
     * 
     */
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleSetting : Attribute
    {
        /*
         * Define all possible ModuleTypes. Use the name of the type for
         * getTypeDisplayName() and getTypeDescription() if a client calls those
         * methods and you need mappings for default strings.
         */
        public enum ModuleType 
        {
            ConfidentialData = 1,
            /// <summary>
            /// The Update members have no case in getTypeDisplayName or getTypeDescription, so both
            /// return an empty string for them.
            /// </summary>
            ConfidentialDataUpdate = 2,
            SecurityConfig = 3,
            SecurityConfigUpdate = 4,
            SecurityAudit = 5,
            SecurityAuditUpdate = 6
        };

        private string moduleName;
        private ModuleType mtType;

        // used for display in GUI //
        private string displayName;
        private bool isDefaultEnabled;

        // returns the display name if one is defined for the type, or an empty string otherwise
        public static string getTypeDisplayName(ModuleType type)
        {
            // Any type without a case falls to default and returns "".
            String rval = "";

            switch (type)
            {
                case ModuleType.ConfidentialData:
                    rval = "Confidential Data Protection Module";
                    break;
                case ModuleType.SecurityAudit:
                    rval = "Security Condition Analysis Module";
                    break;
                case ModuleType.SecurityConfig:
                    rval = "Configuration Analysis Module";
                    break;
                default:
                    break;

            }   // end switch

            return rval;
        }

        // returns the actual description
        public static string getTypeDescription(ModuleType type)
        {
            // The text is built with embedded "\n" line breaks meant for display. Unmatched types
            // return "".
            String rval = "";

            switch (type)
            {
                case ModuleType.ConfidentialData:
                    rval += "These directives enable checks that gather information related to confidential data that is present\n";
                    rval += "on the computer being scanned.  Examples include scanning functions related to Social Security\n";
                    rval += "Numbers, Credit Card Numbers, Bank Numbers (ABN), etc.";
                    break;
                case ModuleType.SecurityAudit:
                    rval += "These directives enable checks that gather information related to the overall security integrity of\n";
                    rval += "the computer being scanned.  Examples include scanning functions related to trojans, rootkits, \n";
                    rval += "and processes.";
                    break;
                case ModuleType.SecurityConfig:
                    rval += "These directives enable the auditing of the overall security configuration and posture of the computer \n";
                    rval += "based on NSA, NIST, and related standards, or Melnetix-designed standards.\n";
                    rval += "\n\nNIST Security Templates (e.g., Windows Configuration Files) can be imported into Telvefen by\n";
                    rval += "right-clicking and choosing the 'import' menu option in the Registry Path window of the Configuration\n";
                    rval += "Audit Module.  This will automatically import all Windows Registry checks from the security template file.";
                    break;
                default:
                    break;

            }   // end switch

            return rval;

        }


        // base constructor
        public ModuleSetting(String moduleName, ModuleType mtType)
        {
            this.moduleName = moduleName;
            this.mtType = mtType;

            // use defaults //
            this.displayName = moduleName;
            this.isDefaultEnabled = true;

        }


        // extended constructor to GUI goodies
        public ModuleSetting(String moduleName, String displayName, ModuleType mtType,
            bool isDefaultEnabled)
        {
            this.moduleName = moduleName;
            this.mtType = mtType;
            this.displayName = displayName;
            this.isDefaultEnabled = isDefaultEnabled;
        }


        public string DisplayName
        {
            get { return displayName; }
        }

        public bool IsDefaultEnabled
        {
            get { return isDefaultEnabled; }
        }

        public string ModuleName
        {
            get { return moduleName; }
        }

        public ModuleType MtType
        {
            get { return mtType; }
        }
    }
}

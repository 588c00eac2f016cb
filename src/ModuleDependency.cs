using System;

namespace ScanningFramework
{
    /*
     * ModuleDependency class is an attribute that expresses an external module
     * resource dependency relationship.  Thus, this attribute is used at the class
     * level.  Please see ConfigSetting for more information about attributes.
     */
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDependency : Attribute
    {
        /// <summary>
        /// Each attribute instance records one dependency name. AllowMultiple lets a class list
        /// several.
        /// </summary>
        private string dependencyName;

        public ModuleDependency(String dependencyName)
        {
            this.dependencyName = dependencyName;
        }

        public string DependencyName
        {
            get { return dependencyName; }
        }

    }



    /// <summary>
    /// Same shape as ModuleDependency, but read separately through getExternalFolderRequirements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleFolderDependency : Attribute
    {
        private string dependencyName;

        public ModuleFolderDependency(String dependencyName)
        {
            this.dependencyName = dependencyName;
        }

        public string DependencyName
        {
            get { return dependencyName; }
        }
    }


    /// <summary>
    /// Same shape as ModuleDependency, but read separately through getExternalDLLRequirements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDLLDependency : Attribute
    {
        private string dependencyName;

        public ModuleDLLDependency(String dependencyName)
        {
            this.dependencyName = dependencyName;
        }

        public string DependencyName
        {
            get { return dependencyName; }
        }
    }



}

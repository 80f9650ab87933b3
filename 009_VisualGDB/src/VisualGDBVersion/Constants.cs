using System;
using System.Reflection;

namespace VisualGDBVersion
{
    /// <summary>
    /// Product and version strings kept in one place so all setup files share them.
    /// </summary>
    class Constants
    {
        /// <summary>Copyright of the product.</summary>
        public const string Copyright = "Copyright (c) 2014 Dravidor OÜ";
        /// <summary>Name of the company.</summary>
        public const string CompanyName = "Dravidor OÜ";
        /// <summary>Name of the product.</summary>
        public const string ProductName = "VisualGDB";
        /// <summary>User-friendly version of the product.</summary>
        public const string UserFriendlyVisualGDBVersion = "4.2";
        /// <summary>User-friendly version of the package.</summary>
        public const string UserFriendlyVersion = "4.2";
        /// <summary>Beta extension of the version.</summary>
        public const string BetaInformation = "Beta 1";
        /// <summary>Version used by assemblies in this package.</summary>
        public const string AssemblyVersion = "4.2.1";
        /// <summary> File version to be used in all files.</summary>
        public const string FileVersion = "4.2.0.1";
    }
}

namespace VisualGDBVersion
{
    class Constants
    {
        public const string Copyright = "Copyright (c) 2014 Dravidor OÜ";
        public const string CompanyName = "Dravidor OÜ";
        public const string ProductName = "VisualGDB";
        public const string UserFriendlyVisualGDBVersion = "4.2";
        /// <summary>
        /// Shares the VisualGDB version string, so both always match.
        /// </summary>
        public const string UserFriendlyVersion = UserFriendlyVisualGDBVersion;
        public const string BetaInformation = "Beta 1";
        /// <summary>
        /// The assembly version has three parts, while the file version has four and differs in its
        /// third and fourth parts.
        /// </summary>
        public const string AssemblyVersion = "4.2.1";
        public const string FileVersion = "4.2.0.1";
    }
}

namespace VisualGDBVersion
{
    class Constants
    {
        public const string Copyright = "Copyright (c) 2014 Dravidor OÜ";
        public const string CompanyName = "Dravidor OÜ";
        public const string ProductName = "VisualGDB";
        public const string UserFriendlyVisualGDBVersion = "4.2";
        public const string UserFriendlyVersion = UserFriendlyVisualGDBVersion;
        public const string BetaInformation = "Beta 1";
        /// <summary>
        /// AssemblyVersion appends one component and FileVersion appends two, so changing
        /// UserFriendlyVersion moves both.
        /// </summary>
        public const string AssemblyVersion = UserFriendlyVersion + ".1";
        public const string FileVersion = UserFriendlyVersion + ".0.1";
    }
}

namespace VisualGDBVersion
{
	class Constants
	{		
		public const string Copyright = "Copyright (c) 2014 Dravidor OÜ";
		public const string CompanyName = "Dravidor OÜ";

		public const string ProductName = "VisualGDB";
		public const string UserFriendlyVisualGDBVersion = "4.2";
		public const string UserFriendlyVersion = "4.2";

		/// <summary>
		/// Appended to the version text to mark a prerelease build.
		/// </summary>
		public const string BetaInformation = "Beta 1";

		/// <summary>
		/// This specifies the assembly version. 
		/// Use only the 'major.minor.build' format.
		/// </summary>		
		public const string AssemblyVersion = "4.2.1";

		/// <summary>
		/// This specifies the full file version of the assembly. 
		/// </summary>		
		public const string FileVersion = "4.2.0.1";	    
    }
}

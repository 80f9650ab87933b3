using System.Reflection;
using System.Runtime.CompilerServices;

namespace VisualGDBVersion
{
	/// <summary>
	/// With no access modifier this class is internal, so only code in its own assembly can read
	/// these constants.
	/// </summary>
	class Constants
	{
		public const string Copyright = "Copyright (c) 2014 Dravidor OÜ";
		public const string CompanyName = "Dravidor OÜ";
		public const string ProductName = "VisualGDB";
		public const string UserFriendlyVisualGDBVersion = "4.2";
		public const string UserFriendlyVersion = "4.2";
		public const string BetaInformation = "Beta 1";
		public const string AssemblyVersion = "4.2.1";
		public const string FileVersion = "4.2.0.1";
	}
}

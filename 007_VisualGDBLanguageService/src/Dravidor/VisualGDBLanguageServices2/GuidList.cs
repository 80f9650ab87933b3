/*
 * Two namespaces each define a package GUID string and a command-set GUID string. Each also parses
 * the command-set string into a Guid value.
 */
using System;

namespace Dravidor.VisualGDBLanguageServices2
{
    static class GuidList
    {
        public const string guidVisualGDBLanguageServicesPkgString = "673f7f38-a41e-4e43-920c-e1bedc0fe47a";
        public const string guidVisualGDBLanguageServicesCmdSetString = "4e2eefe7-d70f-47ec-b4a1-e7c530905dde";

		/// <summary>
		/// Parsed once, when the type is initialized, from the constant above.
		/// </summary>
		public static readonly Guid guidVisualGDBLanguageServicesCmdSet = new Guid(guidVisualGDBLanguageServicesCmdSetString);
    };
}
namespace Dravidor.VisualGDBLanguageServices4
{
    static class GuidList
    {
		public const string guidVisualGDBLanguageServicesPkgString = "b9744a7d-8eb1-4486-bf91-3521d559912b";
		public const string guidVisualGDBLanguageServicesCmdSetString = "a3f2e659-b2bb-4b7d-8e08-f7f05fa417be";

		/// <summary>
		/// Same pattern as the first namespace, using that namespace's own strings.
		/// </summary>
		public static readonly Guid guidVisualGDBLanguageServicesCmdSet = new Guid(guidVisualGDBLanguageServicesCmdSetString);
    };
}

/*
 * Presents a list of Declaration records to the completion list by index. An out-of-range index
 * returns an empty string, or -1 for the glyph, rather than throwing. GetCount reads the list
 * directly.
 */
using Microsoft.VisualStudio.Package;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VisualGDB.LanguageService
{
	class Declarations: Microsoft.VisualStudio.Package.Declarations
	{
		IList<Declaration> declarations;

		public Declarations(IList<Declaration> declarations)
		{
			// The list is held as given, not copied, so later changes to it show through.
			this.declarations = declarations;
		}

		public override int GetCount()
		{
			return declarations.Count;
		}

		public override String GetName(int index)
		{
			if (index >= 0 && index < declarations.Count)
				return declarations[index].Name;
			return string.Empty;
		}

		public override int GetGlyph(int index)
		{
			if (index >= 0 && index < declarations.Count)
				return declarations[index].Glyph;
			// -1 is the value returned when there is no glyph for an out-of-range index.
			return -1;
		}

		public override string GetDisplayText(int index)
		{
			if (index >= 0 && index < declarations.Count)
				return declarations[index].DisplayText;
			return string.Empty;
		}

		public override string GetDescription(int index)
		{
			if (index >= 0 && index < declarations.Count)
				return declarations[index].Description;
			return string.Empty;
		}
	}
}

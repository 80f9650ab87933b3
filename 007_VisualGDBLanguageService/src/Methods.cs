/*
 * Serves method-tip data from a list of Method records by index. Indices are used as given, so
 * callers must keep them below GetCount and GetParameterCount. Only GetParameterCount checks for a
 * null Parameters list.
 */
using System;
using System.Collections.Generic;

namespace VisualGDB.LanguageService
{
	class Methods : Microsoft.VisualStudio.Package.Methods
	{
		IList<Method> methods;

		public Methods(IList<Method> methods)
		{
			this.methods = methods;
		}

		public override int GetCount()
		{
			return methods.Count;
		}

		public override String GetName(int index)
		{
			return methods[index].Name;
		}

		public override string GetDescription(int index)
		{
			return methods[index].Description;
		}

		public override string GetType(int index)
		{
			return methods[index].Type;
		}

		public override void GetParameterInfo(int index, int paramIndex, out string name, out string display, out string description)
		{
			// paramIndex selects from this method's Parameters list, which must be non-null here.
			Parameter p = methods[index].Parameters[paramIndex];
			name = p.Name;
			display = p.Display;
			description = p.Description;
		}

		public override int GetParameterCount(int index)
		{
			if (methods[index].Parameters != null)
				return methods[index].Parameters.Count;
			else return 0;
		}
	}
}

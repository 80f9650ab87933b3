/*
 * Plain data records for a method signature and its parameters, read by Methods.
 */
using System;
using System.Collections.Generic;

namespace VisualGDB.LanguageService
{
	class Method
	{
		public String Name;
		public String Description;
		public String Type;
		/// <summary>
		/// May be null; GetParameterCount reports zero in that case.
		/// </summary>
		public IList<Parameter> Parameters;
	}
	class Parameter
	{
		public String Name;
		public String Display;
		public String Description;
	}
}

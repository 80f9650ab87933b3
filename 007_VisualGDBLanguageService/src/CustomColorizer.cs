/*
 * Colors one editor line at a time. It loads the line's text into the Scanner and copies each
 * returned token's color into the per-character attribute array. Gaps between tokens get zero. On
 * close it removes itself and its scanner from the owning language service's caches, then disposes
 * the scanner.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Runtime.InteropServices;

namespace VisualGDB.LanguageService
{
	class CustomColorizer : Colorizer
	{
		internal IVsTextLines Buffer;
		protected VisualGDBLanguageService _LanguageService;

		public CustomColorizer(Microsoft.VisualStudio.Package.LanguageService svc, IVsTextLines buffer, IScanner scanner)
			: base(svc, buffer, scanner)
		{
			Buffer = buffer;
			// Null when the service is not a VisualGDBLanguageService, and then CloseColorizer
			// skips unregistering.
			_LanguageService = svc as VisualGDBLanguageService;
		}

		public override int ColorizeLine(int line, int length, IntPtr ptr, int state, uint[] attrs)
		{
			int charIndex = 0;
			try
			{
				if (Scanner != null)
				{
					// ptr holds length UTF-16 characters, and the scanner restarts at offset 0 of
					// that text.
					string source = System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr, length);
					Scanner.SetSource(source, 0);
					TokenColorInfo info = new TokenColorInfo();
					info.EndIndex = -1;

					while ((Scanner as Scanner).ScanTokenAndProvideColorInfoAboutIt(line, info, ref state))
					{
						if (attrs != null)
						{
							// For a 10-character line with one token at 2..4 in color 3,
							// characters 0-1 get 0, 2-4 get 3, and the final loop zeroes 5-9.
							while (charIndex < info.StartIndex)
								attrs[charIndex++] = 0;

							while (charIndex <= info.EndIndex)
								attrs[charIndex++] = (uint)info.Color;
						}
					}
				}
			}
			catch(Exception ex)
			{
			}

			// This runs even after a swallowed exception, so every character up to length still
			// gets an attribute.
			if (attrs != null)
				while (charIndex < length)
					attrs[charIndex++] = 0;

			return state;
		}

		public override void CloseColorizer()
		{
			if (_LanguageService != null)
			{
				_LanguageService.OnCloseColorizer(this);
				// Both caches are cleared before the scanner is disposed, so GetScanner and
				// GetColorizer cannot return the closed objects.
				_LanguageService.OnCloseScanner(Scanner as Scanner);
			}
			if (Scanner is Scanner)
				(Scanner as Scanner).Dispose();
			Buffer = null;
			_LanguageService = null;
			base.CloseColorizer();
		}
	}
}

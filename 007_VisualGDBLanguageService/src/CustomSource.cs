/*
 * An editor source with a fixed comment format. It raises Disposed after base disposal so the
 * language service can drop cached parse results stored under FileName.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;

namespace VisualGDB.LanguageService
{
	class CustomSource : Source
	{
		protected CommentInfo _Commenter;
		public event EventHandler Disposed;
		public readonly string FileName;

		public CustomSource(Microsoft.VisualStudio.Package.LanguageService service, IVsTextLines textLines, Colorizer colorizer, CommentInfo commenter)
			: base(service, textLines, colorizer)
		{
			_Commenter = commenter;
			// Read once at construction. OnSourceDisposed uses it as the key into the parse-result
			// cache.
			FileName = GetFilePath();
		}

		public override CommentInfo GetCommentFormat()
		{
			return _Commenter;
		}

		public override void Dispose()
		{
			base.Dispose();
			// Raised only after base disposal has finished.
			if (Disposed != null)
				Disposed(this, EventArgs.Empty);
		}
	}
}

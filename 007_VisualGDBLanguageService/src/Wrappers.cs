/*
 * Thin adapters that expose IVsTextLines and ParseRequest through the wrapper interfaces the
 * tokenizer and parser take. Every member forwards directly to the wrapped object.
 * ParseRequestWrapper's setters write through, so the original request sees any change.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System.ComponentModel.Design;

namespace VisualGDB.LanguageService
{
	public class TextLinesWrapper:IVsTextLinesWrapper
	{
		protected IVsTextLines _Impl;

		public TextLinesWrapper(IVsTextLines impl)
		{
			_Impl = impl;
		}

		public int GetLineCount(out int piLineCount)
		{
			// Returns the underlying call's HRESULT unchanged, as the other two methods do.
			return _Impl.GetLineCount(out piLineCount);
		}

		public int GetLengthOfLine(int iLine, out int piLength)
		{
			return _Impl.GetLengthOfLine(iLine, out piLength);
		}

		public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
		{
			return _Impl.GetLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, out pbstrBuf);
		}
	}

	public class ParseRequestWrapper:IParseRequestWrapper
	{
		protected ParseRequest _Request;

		public string FileName
		{
			get
			{
				return _Request.FileName;
			}
			set
			{
				// Writes go straight to the wrapped ParseRequest, so the parser can change what
				// the caller's request holds.
				_Request.FileName = value;
			}
		}

		public string Text
		{
			get
			{
				return _Request.Text;
			}
			set
			{
				_Request.Text = value;
			}
		}

		public int Line
		{
			get
			{
				return _Request.Line;
			}
			set
			{
				_Request.Line = value;
			}
		}

		public int Col
		{
			get
			{
				return _Request.Col;
			}
			set
			{
				_Request.Col = value;
			}
		}

		public ParseRequestWrapper(ParseRequest request)
		{
			// The request is held by reference, not copied.
			_Request = request;
		}
	}
}

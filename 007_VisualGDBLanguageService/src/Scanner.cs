/*
 * Walks one line of text token by token through an ITokenizer, producing either token info or
 * color info. SetSource stores the line and resets the offset. Each scan call asks the tokenizer
 * for the token at the current offset, copies its fields, and moves the offset past it. The shared
 * line and offset mean SetSource must come before scanning. After Dispose clears the line, every
 * scan returns false.
 */
using System;
using System.Text;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;

namespace VisualGDB.LanguageService
{
	class Scanner : Microsoft.VisualStudio.Package.IScanner, IDisposable
	{
		protected ITokenizer _Tokenizer;
		internal IVsTextLines Buffer;
		protected string _CurrentSourceLine;
		/// <summary>
		/// Both stay -1 until SetSource is called, and scanning refuses to run while they are
		/// negative.
		/// </summary>
		protected int _InitialLineOffset = -1, _CurrentLineOffset = -1;

		public Scanner(IVsTextLines buffer, ITokenizer tokenizer)
		{
			Buffer = buffer;
			_Tokenizer = tokenizer;
		}

		public bool ScanTokenAndProvideInfoAboutIt(TokenInfo tokenInfo, ref int state)
		{
			if (_CurrentSourceLine == null || _InitialLineOffset < 0)
				return false;

			// The tokenizer receives a wrapper over the whole buffer, the current line text and
			// the offset. A null result ends the walk.
			TokenInfo result = WrapperConverters.Convert(_Tokenizer.GetTokenInfo(new TextLinesWrapper(Buffer), _CurrentSourceLine, _CurrentLineOffset));
			if (result == null)
				return false;

			tokenInfo.StartIndex = result.StartIndex;
			tokenInfo.EndIndex = result.EndIndex;
			tokenInfo.Color = result.Color;
			tokenInfo.Token = result.Token;
			tokenInfo.Trigger = result.Trigger;
			tokenInfo.Type = result.Type;
			// Offset 5 with a token at 2..4 moves to 6 instead of staying at 5. Otherwise the same
			// token would come back forever.
			if (_CurrentLineOffset == result.EndIndex + 1)
				_CurrentLineOffset++; //Always visit each token at least once to ensure ParseStart is called;
			else
				_CurrentLineOffset = result.EndIndex + 1;
			return true;
		}

		public bool ScanTokenAndProvideColorInfoAboutIt(int line, TokenColorInfo tokenInfo, ref int state)
		{
			if (_CurrentSourceLine == null || _InitialLineOffset < 0)
				return false;

			// Unlike the token-info path, this passes the line number and skips the TokenInfo
			// conversion.
			var result = _Tokenizer.GetTokenColorInfo(new TextLinesWrapper(Buffer), _CurrentSourceLine, line, _CurrentLineOffset);
			if (result == null)
				return false;

			tokenInfo.StartIndex = result.StartIndex;
			tokenInfo.EndIndex = result.EndIndex;
			tokenInfo.Color = result.Color;

			// Uses the same advance rule as the token-info scan, so a repeated token still moves
			// the offset by one.
			if (_CurrentLineOffset == result.EndIndex + 1)
				_CurrentLineOffset++; //Always visit each token at least once to ensure ParseStart is called;
			else
				_CurrentLineOffset = result.EndIndex + 1;
			return true;
		}

		public void SetSource(string source, int offset)
		{
			_CurrentSourceLine = source;
			// The start and the current position are reset together. A negative offset keeps both
			// scan methods returning false.
			_InitialLineOffset = _CurrentLineOffset = offset;
		}

		public void Dispose()
		{
			Buffer = null;
			_Tokenizer = null;
			_CurrentSourceLine = null;
		}
	}
}

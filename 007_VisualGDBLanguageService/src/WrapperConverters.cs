/*
 * Maps wrapper enums and records to their managed package counterparts, one member at a time.
 * Unmatched enum values fall back to Text, None or Unknown. A null token wrapper gives null, and a
 * null span wrapper gives an all-zero span. The array overload converts each element and keeps the
 * array's length.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;

namespace VisualGDB.LanguageService
{
	public class WrapperConverters
	{
		public static Microsoft.VisualStudio.Package.TokenColor Convert(TokenColorWrapper wrapper)
		{
			// Any value not listed below falls through to TokenColor.Text.
			switch(wrapper)
			{
				case TokenColorWrapper.Comment:
					return TokenColor.Comment;
				case TokenColorWrapper.Identifier:
					return TokenColor.Identifier;
				case TokenColorWrapper.Keyword:
					return TokenColor.Keyword;
				case TokenColorWrapper.Number:
					return TokenColor.Number;
				case TokenColorWrapper.String:
					return TokenColor.String;
				case TokenColorWrapper.Text:
					return TokenColor.Text;
			}
			return TokenColor.Text;
		}

		/// <summary>
		/// Any trigger value not listed maps to TokenTriggers.None.
		/// </summary>
		public static TokenTriggers Convert(TokenTriggersWrapper wrapper)
		{
			switch(wrapper)
			{
				case TokenTriggersWrapper.MatchBraces:
					return TokenTriggers.MatchBraces;
				case TokenTriggersWrapper.MemberSelect:
					return TokenTriggers.MemberSelect;
				case TokenTriggersWrapper.MethodTip:
					return TokenTriggers.MethodTip;
				case TokenTriggersWrapper.None:
					return TokenTriggers.None;
				case TokenTriggersWrapper.Parameter:
					return TokenTriggers.Parameter;
				case TokenTriggersWrapper.ParameterEnd:
					return TokenTriggers.ParameterEnd;
				case TokenTriggersWrapper.ParameterNext:
					return TokenTriggers.ParameterNext;
				case TokenTriggersWrapper.ParameterStart:
					return TokenTriggers.ParameterStart;
			}
			return TokenTriggers.None;
		}

		/// <summary>
		/// Any type value not listed maps to TokenType.Unknown.
		/// </summary>
		public static TokenType Convert(TokenTypeWrapper wrapper)
		{
			switch(wrapper)
			{
				case TokenTypeWrapper.Comment:
					return TokenType.Comment;
				case TokenTypeWrapper.Delimiter:
					return TokenType.Delimiter;
				case TokenTypeWrapper.Identifier:
					return TokenType.Identifier;
				case TokenTypeWrapper.Keyword:
					return TokenType.Keyword;
				case TokenTypeWrapper.LineComment:
					return TokenType.LineComment;
				case TokenTypeWrapper.Literal:
					return TokenType.Literal;
				case TokenTypeWrapper.Operator:
					return TokenType.Operator;
				case TokenTypeWrapper.String:
					return TokenType.String;
				case TokenTypeWrapper.Text:
					return TokenType.Text;
				case TokenTypeWrapper.Unknown:
					return TokenType.Unknown;
				case TokenTypeWrapper.WhiteSpace:
					return TokenType.WhiteSpace;
			}
			return TokenType.Unknown;
		}

		/// <summary>
		/// Returns null for null input, so the Scanner's null check also catches a missing token.
		/// </summary>
		public static TokenInfo Convert(TokenInfoWrapper wrapper)
		{
			if (wrapper == null)
				return null;
			// A new TokenInfo is built each time, with Color, Trigger and Type converted by the
			// overloads above.
			return new TokenInfo()
			{
				Color = Convert(wrapper.Color),
				EndIndex = wrapper.EndIndex,
				StartIndex = wrapper.StartIndex,
				Token = wrapper.Token,
				Trigger = Convert(wrapper.Trigger),
				Type = Convert(wrapper.Type)
			};
		}

		/// <summary>
		/// Null input gives a zero-valued span rather than null, because TextSpan is a struct.
		/// </summary>
		public static TextSpan Convert(TextSpanWrapper wrapper)
		{
			if (wrapper == null)
				return new TextSpan();
			return new TextSpan()
			{
				iEndIndex = wrapper.iEndIndex,
				iEndLine = wrapper.iEndLine,
				iStartIndex = wrapper.iStartIndex,
				iStartLine= wrapper.iStartLine
			};
		}

		/// <summary>
		/// The array itself must be non-null. Null elements become zero-valued spans, and the
		/// length is preserved, which ParseSource relies on to choose pair or triple.
		/// </summary>
		public static TextSpan[] Convert(TextSpanWrapper[] wrapper)
		{
			TextSpan[] res = new TextSpan[wrapper.Length];
			for (int i = 0; i < res.Length; i++)
				res[i] = Convert(wrapper[i]);
			return res;
		}
	}
}

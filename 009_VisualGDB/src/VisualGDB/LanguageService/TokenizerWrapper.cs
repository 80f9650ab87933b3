/*
 * Declares tokenizer contracts over a read-only text buffer view: one method yields a token's
 * type, color and triggers at an offset, the other a colored span.
 */
using System;

namespace VisualGDB.LanguageService
{
    public interface IVsTextLinesWrapper
    {
        /// <summary>
        /// Each member returns an int and hands its value back through an out parameter.
        /// </summary>
        int GetLineCount(out int piLineCount);
        int GetLengthOfLine(int iLine, out int piLength);
        int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf);
    }

    public class TokenInfoWrapper
    {
        public TokenColorWrapper Color;
        public int EndIndex;
        public int StartIndex;
        public int Token;
        public TokenTriggersWrapper Trigger;
        public TokenTypeWrapper Type;
    }

    public class TokenColorInfo
    {
        public int StartIndex;
        public int EndIndex;
        /// <summary>
        /// A raw unsigned value, unlike the enum color in TokenInfoWrapper.
        /// </summary>
        public uint Color;
    }
    public interface ITokenizer
    {
        TokenInfoWrapper GetTokenInfo(IVsTextLinesWrapper buffer, string line, int offset);
        TokenColorInfo GetTokenColorInfo(IVsTextLinesWrapper buffer, string line, int lineNumber, int offset);
    }
}

/*
 * Adapts a Visual Studio text buffer and a language-service parse request to the
 * IVsTextLinesWrapper and IParseRequestWrapper interfaces by forwarding every member to the
 * wrapped object. Neither class keeps state beyond the wrapped reference, and arguments, out
 * values and return codes pass through unchanged.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Package;

namespace VisualGDB.LanguageService
{
    public class TextLinesWrapper : IVsTextLinesWrapper
    {
        protected IVsTextLines _Impl;

        /// <summary>
        /// The reference is stored without a null check, so a null buffer fails only on the first
        /// forwarded call.
        /// </summary>
        public TextLinesWrapper(IVsTextLines impl)
        {
            _Impl = impl;
        }

        /// <summary>
        /// Returns the buffer's status code unchanged, so callers must check it before trusting the
        /// out value.
        /// </summary>
        public int GetLineCount(out int piLineCount)
        {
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

    public class ParseRequestWrapper : IParseRequestWrapper
    {
        protected ParseRequest _Request;

        /// <summary>
        /// Setters write straight into the wrapped ParseRequest, so any other holder of that
        /// request sees the change.
        /// </summary>
        public string FileName
        {
            get
            {
                return _Request.FileName;
            }
            set
            {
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
            _Request = request;
        }
    }
}

using System;
using System.Collections.Generic;

namespace VisualGDB.LanguageService
{
    /// <summary>
    /// All four positions are zero-based, so the first character of a file is line 0, index 0.
    /// </summary>
    public class TextSpanWrapper
    {
        /// <summary> The zero-based integer that specifies the starting index number of the source. </summary> 
        public int iStartIndex;
        /// <summary> The zero-based integer that specifies the ending index number of the source. </summary>
        public int iEndIndex;
        /// <summary> The zero-based integer that specifies the starting line number of the source. </summary>
        public int iStartLine;
        /// <summary> The zero-based integer that specifies the ending line number of the source. </summary> 
        public int iEndLine;
    }

    /// <summary>
    /// Either list may be null when the matching option was not requested from ParseSource.
    /// </summary>
    public class ParseResult
    {
        /// <summary> Pairs of braces to be used for brace matching. </summary>
        public IList<TextSpanWrapper[]> Braces;
        /// <summary> Hidden regions. </summary>
        public IList<HiddenRegion> HiddenRegions;

        /// <summary>
        /// One collapsible region; equality compares banner and span by value so regions from
        /// different parses can be matched.
        /// </summary>
        public class HiddenRegion
        {
            public TextSpanWrapper Span;

            public string Banner;

            public override bool Equals(object obj)
            {
                // The is check also rejects subclasses that are not HiddenRegion and keeps the
                // cast below from giving null.
                if (obj == null || !(obj is HiddenRegion))
                    return false;

                HiddenRegion other = obj as HiddenRegion;
                bool bTextsMatch = false;
                bool bOffsetMatches = false;

                // One null banner and one set banner never match; two null banners count as equal.
                if ((other.Banner == null) != (this.Banner == null))
                    return false;

                if (other.Banner == null)
                    bTextsMatch = true;
                else
                    bTextsMatch = this.Banner == other.Banner;

                // Same null rule as the banner: both spans null counts as a match, only one null
                // does not.
                if (other.Span == null != (Span == null))
                    return false;

                if (other.Span == null)
                    bOffsetMatches = true;
                else
                    bOffsetMatches = Span.iEndIndex == other.Span.iEndIndex &&
                        Span.iEndLine == other.Span.iEndLine &&
                        Span.iStartIndex == other.Span.iStartIndex &&
                        Span.iStartLine == other.Span.iStartLine;

                // Equals is overridden without GetHashCode, so hash-based collections may not
                // group equal regions together.
                return bTextsMatch && bOffsetMatches;
            }
        }
    }
}

/*
 * One object acts as tokenizer, parser and resolver. GetTokenInfo matches a single token at an
 * offset with one regex, and GetTokenColorInfo maps that token to one of three colour indices or
 * 0. ParseSource runs the tokenizer over each line on its own, with no state carried between
 * lines, collecting identifiers, bracket pairs and multi-line brace regions into a CParseResult.
 * FindMembers returns those identifiers as completions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using VisualGDB.LanguageService;

namespace LanguageService
{
    /// <summary>
    /// A small C-like language plug-in, the part a language author writes: keywords, identifiers,
    /// numbers, strings, // and /* */ comments; brace pairs, a hidden region per multi-line { }
    /// block, and the file's identifiers as completions.
    /// </summary>
    public class CLanguage : ILanguageService, ITokenizer, IParser, IResolver
    {
        /// <summary>
        /// Their order matches ColorableItems; any other token gets 0.
        /// </summary>
        public const uint KeywordColor = 1, CommentColor = 2, StringColor = 3;
        static readonly HashSet<string> Keywords = new HashSet<string> { "int", "char", "void", "return", "if", "else", "while", "for", "struct", "static" };
        static readonly Regex Token = new Regex(@"\G\s*(?:(?<c>//.*|/\*.*?(?:\*/|$))|(?<s>""(?:\\.|[^""])*""?|'(?:\\.|[^'])*'?)|(?<n>\d\w*)|(?<i>[A-Za-z_]\w*)|(?<o>\S))");

        public string Name { get { return "C"; } }
        public string FormatFilterList { get { return "C files (*.c;*.h)\n*.c;*.h\n"; } }
        public IParser Parser { get { return this; } }
        public IResolver Resolver { get { return this; } }
        public ITokenizer GetTokenizer() { return this; }

        public InvariantCommentInfo Commenter
        {
            get { return new InvariantCommentInfo { LineStart = "//", BlockStart = "/*", BlockEnd = "*/", UseLineComments = true }; }
        }

        public InvariantColorableItem[] ColorableItems { get; } = new[]
        {
            new InvariantColorableItem("C Keyword", "C keyword", InvariantCOLORINDEX.CI_BLUE, InvariantCOLORINDEX.CI_SYSPLAINTEXT_BK, Color.Blue, Color.Empty, InvariantFONTFLAGS.FF_BOLD),
            new InvariantColorableItem("C Comment", "C comment", InvariantCOLORINDEX.CI_DARKGREEN, InvariantCOLORINDEX.CI_SYSPLAINTEXT_BK, Color.Green, Color.Empty, InvariantFONTFLAGS.FF_DEFAULT),
            new InvariantColorableItem("C String", "C string", InvariantCOLORINDEX.CI_MAROON, InvariantCOLORINDEX.CI_SYSPLAINTEXT_BK, Color.Brown, Color.Empty, InvariantFONTFLAGS.FF_DEFAULT),
        };

        public TokenInfoWrapper GetTokenInfo(IVsTextLinesWrapper buffer, string line, int offset)
        {
            // Returns null at or past line end, or when only whitespace remains.
            Match m = offset < line.Length ? Token.Match(line, offset) : Match.Empty;
            if (!m.Success)
                return null;
            // Exactly one named group succeeds per match. StartIndex and EndIndex are inclusive,
            // so "  x = 1" at offset 0 gives 2 to 2 for "x"; the next call starts at EndIndex + 1.
            Group g = new[] { "c", "s", "n", "i", "o" }.Select(n => m.Groups[n]).First(x => x.Success);
            var info = new TokenInfoWrapper { StartIndex = g.Index, EndIndex = g.Index + g.Length - 1 };
            switch (g.Name)
            {
                case "c": info.Color = TokenColorWrapper.Comment; info.Type = g.Value.StartsWith("//") ? TokenTypeWrapper.LineComment : TokenTypeWrapper.Comment; break;
                case "s": info.Color = TokenColorWrapper.String; info.Type = TokenTypeWrapper.String; break;
                case "n": info.Color = TokenColorWrapper.Number; info.Type = TokenTypeWrapper.Literal; break;
                case "i":
                    bool keyword = Keywords.Contains(g.Value);
                    info.Color = keyword ? TokenColorWrapper.Keyword : TokenColorWrapper.Identifier;
                    info.Type = keyword ? TokenTypeWrapper.Keyword : TokenTypeWrapper.Identifier;
                    break;
                default:
                    info.Type = "{}()[]".Contains(g.Value) ? TokenTypeWrapper.Delimiter : TokenTypeWrapper.Operator;
                    // Brackets are delimiters with the MatchBraces trigger, "." gets MemberSelect,
                    // and every other single character is an operator without a trigger.
                    info.Trigger = g.Value == "." ? TokenTriggersWrapper.MemberSelect : "{}()[]".Contains(g.Value) ? TokenTriggersWrapper.MatchBraces : TokenTriggersWrapper.None;
                    break;
            }
            return info;
        }

        public TokenColorInfo GetTokenColorInfo(IVsTextLinesWrapper buffer, string line, int lineNumber, int offset)
        {
            TokenInfoWrapper token = GetTokenInfo(buffer, line, offset);
            if (token == null)
                return null;
            // Keywords are found by Type; numbers, identifiers and operators get 0.
            uint color = token.Type == TokenTypeWrapper.Keyword ? KeywordColor : token.Color == TokenColorWrapper.Comment ? CommentColor : token.Color == TokenColorWrapper.String ? StringColor : 0;
            return new TokenColorInfo { StartIndex = token.StartIndex, EndIndex = token.EndIndex, Color = color };
        }

        /// <summary>The parse result of this language also carries the file's identifiers.</summary>
        public class CParseResult : ParseResult
        {
            public List<string> Identifiers = new List<string>();
        }

        public ParseResult ParseSource(IParseRequestWrapper req, bool braceMatching, bool hiddenRegions)
        {
            var result = new CParseResult();
            var braces = new List<TextSpanWrapper[]>();
            var regions = new List<ParseResult.HiddenRegion>();
            var open = new Stack<TextSpanWrapper>();
            // Null text counts as empty, and CRLF is made LF before splitting so lines carry no
            // trailing '\r'.
            string[] lines = (req.Text ?? "").Replace("\r\n", "\n").Split('\n');
            for (int l = 0; l < lines.Length; l++)
                for (TokenInfoWrapper t = GetTokenInfo(null, lines[l], 0); t != null; t = GetTokenInfo(null, lines[l], t.EndIndex + 1))
                {
                    // Comments and strings are single tokens, so brackets inside them are not
                    // counted.
                    string text = lines[l].Substring(t.StartIndex, t.EndIndex - t.StartIndex + 1);
                    // The end index here is exclusive, one past the token's inclusive EndIndex.
                    var span = new TextSpanWrapper { iStartLine = l, iEndLine = l, iStartIndex = t.StartIndex, iEndIndex = t.EndIndex + 1 };
                    // Kept unique in first-seen order; keywords are excluded since their Type is
                    // Keyword.
                    if (t.Type == TokenTypeWrapper.Identifier && !result.Identifiers.Contains(text))
                        result.Identifiers.Add(text);
                    // All bracket kinds share one stack, so in "{ ( }" the "}" pairs with "(". A
                    // closer met with an empty stack is ignored, and openers left at the end get
                    // no pair.
                    if (text == "{" || text == "(" || text == "[")
                        open.Push(span);
                    else if ((text == "}" || text == ")" || text == "]") && open.Count > 0)
                    {
                        TextSpanWrapper start = open.Pop();
                        braces.Add(new[] { start, span });
                        if (text == "}" && start.iStartLine != l)
                            regions.Add(new ParseResult.HiddenRegion { Banner = "{...}", Span = new TextSpanWrapper { iStartLine = start.iStartLine, iStartIndex = start.iStartIndex, iEndLine = l, iEndIndex = span.iEndIndex } });
                    }
                }
            // Braces and HiddenRegions are only set when asked for; otherwise they keep
            // ParseResult's defaults.
            if (braceMatching)
                result.Braces = braces;
            if (hiddenRegions)
                result.HiddenRegions = regions;
            return result;
        }

        /// <summary>
        /// line and col are ignored; a result that is not a CParseResult gives an empty list.
        /// Ordinal order puts capitals first, so "Zeta" comes before "alpha".
        /// </summary>
        public IList<Declaration> FindMembers(ParseResult result, int line, int col)
        {
            var parsed = result as CParseResult;
            if (parsed == null)
                return new List<Declaration>();
            return parsed.Identifiers.OrderBy(i => i, StringComparer.Ordinal)
                .Select(i => new Declaration { Name = i, DisplayText = i, Description = "identifier " + i, Glyph = 0 }).ToList();
        }
    }
}

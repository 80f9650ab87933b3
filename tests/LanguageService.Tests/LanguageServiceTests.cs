/*
 * Tests the language service wrapper that the factory builds around a C language plug-in, using
 * in-memory models of the font-and-color store and the text buffer. The tests cover font cache
 * resets on a first run, line colouring and token scanning, brace and hidden-region parsing,
 * member completion lists, the comment format, and colorable item numbering. They also cover
 * per-buffer caching of colorizers and scanners and HiddenRegion equality. xunit creates a new
 * class instance for each test, so every test gets its own _Fonts and _Buffer.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using LanguageService;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using VisualGDB.LanguageService;
using VisualStudioStandIn;
using Xunit;
using VsLanguageService = Microsoft.VisualStudio.Package.LanguageService;

namespace LanguageService.Tests
{
    /// <summary>A plug-in whose tokenizer fails after the first token of a line.</summary>
    class FailingLanguage : CLanguage, ILanguageService, ITokenizer
    {
        /// <summary>
        /// These members hide the base ones with new, and the class re-lists ILanguageService and
        /// ITokenizer, so calls made through those interfaces reach these versions. Throwing for
        /// any offset past 0 means only the first token of a line can be tokenized.
        /// </summary>
        public new ITokenizer GetTokenizer() { return this; }

        public new TokenColorInfo GetTokenColorInfo(IVsTextLinesWrapper buffer, string line, int lineNumber, int offset)
        {
            if (offset > 0)
                throw new InvalidOperationException();
            return base.GetTokenColorInfo(buffer, line, lineNumber, offset);
        }
    }

    public class LanguageServiceTests
    {
        const string Code = "int f(int a)\n{\n  return a.b; // x\n}\n";
        readonly FontAndColorModel _Fonts = new FontAndColorModel();
        readonly TextBufferModel _Buffer = new TextBufferModel("/src/f.c", Code);

        VsLanguageService Create(ILanguageService language = null, bool firstTime = false)
        {
            // firstTime is the flag that lets the factory reset font categories in _Fonts.
            return (VsLanguageService)new LanguageServiceFactory().CreateVsLanguageService(Editor.CreateSite(_Fonts), language ?? new CLanguage(), firstTime);
        }

        static string Colorize(Colorizer colorizer, string text)
        {
            // Attributes are pre-filled with 9 so any position the colorizer leaves alone shows
            // up. The text is copied to unmanaged memory because ColorizeLine takes a pointer, and
            // only the first text.Length attributes are returned.
            var attrs = Enumerable.Repeat(9u, text.Length + 1).ToArray();
            IntPtr ptr = Marshal.StringToHGlobalUni(text);
            colorizer.ColorizeLine(0, text.Length, ptr, 0, attrs);
            Marshal.FreeHGlobal(ptr);
            return string.Concat(attrs.Take(text.Length));
        }

        [Fact]
        public void FactoryWrapsThePlugInAndResetsTheFontCacheOnFirstRun()
        {
            var language = new CLanguage();
            var service = new LanguageServiceFactory().CreateVsLanguageService(Editor.CreateSite(_Fonts), language, false);
            Assert.Same(language, service.InnerService);
            Assert.Empty(_Fonts.ClearedCategories);

            // A first run clears one font category, and after Version is set to "12.0" it clears a
            // different one. Once the store knows every colorable item name, a first run clears
            // nothing, so the count stays at 2.
            Create(firstTime: true);
            Assert.Equal(new[] { new Guid("A27B4E24-A735-4d1d-B8E7-9716E1E3D8E0") }, _Fonts.ClearedCategories);
            _Fonts.Version = "12.0";
            Create(firstTime: true);
            Assert.Equal(new Guid("E0187991-B458-4F7E-8CA9-42C9A573B56C"), _Fonts.ClearedCategories[1]);
            _Fonts.Known.AddRange(language.ColorableItems.Select(i => i.Name));
            Create(firstTime: true);
            Assert.Equal(2, _Fonts.ClearedCategories.Count);
        }

        [Fact]
        public void LinesAreColouredByTheTokenizerAndScannedTokenByToken()
        {
            var service = Create();
            IVsTextLines lines = _Buffer.As<IVsTextLines>();
            // Each digit is a colour index per character: "int" gives 1, the block comment 2 and
            // the string 3. With FailingLanguage, only "int" is coloured, the rest reads 0 rather
            // than the pre-filled 9, and no exception escapes.
            Assert.Equal("1110000222222200", Colorize(service.GetColorizer(lines), "int f; /* c */  "));
            Assert.Equal("000033330", Colorize(service.GetColorizer(lines), "x = \"ab\";"));
            Assert.Equal("1110000", Colorize(Create(new FailingLanguage()).GetColorizer(lines), "int f()"));

            IScanner scanner = service.GetScanner(lines);
            var token = new TokenInfo();
            int state = 0;
            // A scanner with no source set reports no token. On "a.b" it yields identifier a, then
            // the dot at 1..1 as an operator with the MemberSelect trigger, then b at index 2,
            // then false.
            Assert.False(scanner.ScanTokenAndProvideInfoAboutIt(token, ref state));
            scanner.SetSource("a.b", 0);
            Assert.True(scanner.ScanTokenAndProvideInfoAboutIt(token, ref state));
            Assert.Equal(TokenType.Identifier, token.Type);
            Assert.Equal(TokenColor.Identifier, token.Color);
            Assert.True(scanner.ScanTokenAndProvideInfoAboutIt(token, ref state));
            Assert.Equal(new object[] { 1, 1, TokenType.Operator, TokenColor.Text, TokenTriggers.MemberSelect }, new object[] { token.StartIndex, token.EndIndex, token.Type, token.Color, token.Trigger });
            Assert.True(scanner.ScanTokenAndProvideInfoAboutIt(token, ref state));
            Assert.Equal(2, token.StartIndex);
            Assert.False(scanner.ScanTokenAndProvideInfoAboutIt(token, ref state));
        }

        [Fact]
        public void ParsesMatchBracesAndReportChangedHiddenRegionsOnce()
        {
            var service = Create();
            var request = Editor.Request(ParseReason.HighlightBraces, _Buffer, 0, 5);
            service.ParseSource(request);
            var pair = Assert.Single(((RecordingSink)request.Sink).Pairs);
            Assert.Equal(new[] { 5, 11 }, pair.Select(s => s.iStartIndex));

            Source source = service.CreateSource(_Buffer.As<IVsTextLines>());
            // A Check parse reports hidden regions only when they have changed: the first check
            // gives 1 and a repeat gives 0. Disposing the Source drops what was reported, so the
            // next check gives 1 again.
            Func<int> check = () =>
            {
                var req = Editor.Request(ParseReason.Check, _Buffer, 0, 0);
                service.ParseSource(req);
                return ((RecordingSink)req.Sink).Regions.Count;
            };
            Assert.Equal(1, check());
            Assert.Equal(0, check());
            source.Dispose();
            Assert.Equal(1, check());

            AuthoringScope scope = service.ParseSource(Editor.Request(ParseReason.QuickInfo, _Buffer, 2, 10));
            // A QuickInfo parse yields a scope with an empty declaration list.
            Assert.Equal(0, scope.GetDeclarations(null, 2, 10, new TokenInfo(), ParseReason.MemberSelect).GetCount());
        }

        [Fact]
        public void MemberSelectListsTheResolversDeclarations()
        {
            var service = Create();
            // Completion after "a." lists a, b and f, each only once, although a appears twice in
            // Code and f comes first. Out-of-range indexes give empty text and glyph -1, and
            // asking with the Check reason throws ArgumentException.
            AuthoringScope scope = service.ParseSource(Editor.Request(ParseReason.MemberSelect, _Buffer, 2, 11));
            Declarations declarations = scope.GetDeclarations(null, 2, 11, new TokenInfo(), ParseReason.CompleteWord);
            Assert.Equal(new[] { "a", "b", "f" }, Enumerable.Range(0, declarations.GetCount()).Select(declarations.GetName));
            Assert.Equal("identifier b", declarations.GetDescription(1));
            Assert.Equal("b", declarations.GetDisplayText(1));
            Assert.Equal(0, declarations.GetGlyph(0));
            Assert.Equal("", declarations.GetName(3));
            Assert.Equal("", declarations.GetDescription(-1));
            Assert.Equal(-1, declarations.GetGlyph(3));
            Assert.Throws<ArgumentException>(() => scope.GetDeclarations(null, 2, 11, new TokenInfo(), ParseReason.Check));
        }

        [Fact]
        public void SourcesCommentLikeThePlugInAndItemsAreNumberedFromOne()
        {
            var service = Create();
            CommentInfo comments = service.CreateSource(_Buffer.As<IVsTextLines>()).GetCommentFormat();
            Assert.Equal(new object[] { "//", "/*", "*/", true }, new object[] { comments.LineStart, comments.BlockStart, comments.BlockEnd, comments.UseLineComments });

            int count;
            // There are three colorable items, numbered from 1, so index 3 is the last ("C
            // string"), while 0 and 4 are rejected.
            service.GetItemCount(out count);
            Assert.Equal(3, count);
            IVsColorableItem item;
            string name;
            service.GetColorableItem(3, out item);
            item.GetDisplayName(out name);
            Assert.Equal("C string", name);
            Assert.ThrowsAny<ArgumentException>(() => service.GetColorableItem(0, out item));
            Assert.ThrowsAny<ArgumentException>(() => service.GetColorableItem(4, out item));
        }

        [Fact]
        public void ClosedColorizersAreDroppedFromTheCaches()
        {
            var service = Create();
            IVsTextLines lines = _Buffer.As<IVsTextLines>();
            Colorizer colorizer = service.GetColorizer(lines);
            IScanner scanner = service.GetScanner(lines);
            // Colorizers and scanners are cached per buffer, and a different buffer gets its own
            // colorizer. Closing a colorizer drops both cached objects for that buffer, and idle
            // processing and disposal afterwards must not throw.
            Assert.Same(colorizer, service.GetColorizer(lines));
            Assert.Same(scanner, service.GetScanner(lines));
            Assert.NotSame(colorizer, service.GetColorizer(new TextBufferModel("/src/g.c", "").As<IVsTextLines>()));

            colorizer.CloseColorizer();
            Assert.NotSame(colorizer, service.GetColorizer(lines));
            Assert.NotSame(scanner, service.GetScanner(lines));
            service.OnIdle(true);
            service.Dispose();
        }

        [Fact]
        public void HiddenRegionsAreEqualByBannerAndSpan()
        {
            // Equality compares Banner and Span, and both may be null. A null against a non-null
            // value, or any object that is not a HiddenRegion, compares unequal.
            Func<string, int?, ParseResult.HiddenRegion> region = (banner, line) => new ParseResult.HiddenRegion
            {
                Banner = banner,
                Span = line == null ? null : new TextSpanWrapper { iStartLine = line.Value, iEndLine = 3, iStartIndex = 1, iEndIndex = 2 }
            };
            Assert.True(region("{...}", 1).Equals(region("{...}", 1)));
            Assert.True(region(null, null).Equals(region(null, null)));
            Assert.False(region("{...}", 1).Equals(region("{..}", 1)));
            Assert.False(region("{...}", 1).Equals(region("{...}", 2)));
            Assert.False(region("{...}", 1).Equals(region(null, 1)));
            Assert.False(region(null, 1).Equals(region(null, null)));
            Assert.False(region(null, null).Equals("text"));
        }
    }
}

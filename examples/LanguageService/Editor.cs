/*
 * Builds the service container an editor needs and parse requests whose sink records the brace
 * pairs at the caret and every hidden region a parse reports.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using VisualGDB.LanguageService;
using VisualStudioStandIn;

namespace LanguageService
{
    /// <summary>
    /// The editor's side: a site holding 007's package and the font/colour services, and a sink
    /// that records what a parse reports.
    /// </summary>
    public static class Editor
    {
        public static ServiceContainer CreateSite(FontAndColorModel fonts)
        {
            // EditorPatches.Install runs first, before the site or any of its services exists.
            EditorPatches.Install();
            var site = new ServiceContainer();
            site.AddService(typeof(Microsoft.VisualStudio.Shell.Package), new FakePackage());
            fonts.AddTo(site);
            return site;
        }

        public static ParseRequest Request(ParseReason reason, TextBufferModel buffer, int line, int col)
        {
            // The same reason, line and column go to both the request and its sink, so the sink's
            // position is the request's caret.
            return new ParseRequest(line, col, new TokenInfo(), buffer.Text, buffer.Name, reason, null, new RecordingSink(reason, line, col), true);
        }
    }

    public class RecordingSink : AuthoringSink
    {
        public readonly List<TextSpan[]> Pairs = new List<TextSpan[]>();
        public readonly List<NewHiddenRegion> Regions = new List<NewHiddenRegion>();

        /// <summary>
        /// 100 is the sink's maximum error count.
        /// </summary>
        public RecordingSink(ParseReason reason, int line, int col) : base(reason, line, col, 100)
        {
        }

        public override void MatchPair(TextSpan span, TextSpan endContext, int priority)
        {
            base.MatchPair(span, endContext, priority);
            // The base sink runs first; a pair is recorded only if either of its spans contains
            // the caret, edges included.
            if (TextSpanHelper.ContainsInclusive(span, Line, Column) || TextSpanHelper.ContainsInclusive(endContext, Line, Column))
                Pairs.Add(new[] { span, endContext });
        }

        public override void AddHiddenRegion(NewHiddenRegion r)
        {
            base.AddHiddenRegion(r);
            // Every region is recorded, wherever it lies.
            Regions.Add(r);
        }
    }
}

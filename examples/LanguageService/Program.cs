using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using VisualGDB.LanguageService;
using VisualStudioStandIn;

namespace LanguageService
{
    /// <summary>
    /// Plays Visual Studio's editor on the stand-in: creates the language service for a small C
    /// plug-in and prints what it gives for a file: colours, comment format, brace pair, hidden
    /// regions, completions and colourable items.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // The line and column are needed as well as the file; fewer arguments print the usage
            // and exit with 1.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: LanguageService.exe <source file> <line> <column>   (both 0-based)");
                return 1;
            }
            int line = int.Parse(args[1]), col = int.Parse(args[2]);
            var site = Editor.CreateSite(new FontAndColorModel());
            var service = (Microsoft.VisualStudio.Package.LanguageService)new LanguageServiceFactory().CreateVsLanguageService(site, new CLanguage(), true);
            var buffer = TextBufferModel.FromFile(args[0]);
            IVsTextLines lines = buffer.As<IVsTextLines>();

            Colorizer colorizer = service.GetColorizer(lines);
            for (int i = 0; i < buffer.Lines.Count; i++)
            {
                string text = buffer.Lines[i];
                // One slot past the line's length, as IVsColorizer.ColorizeLine takes an attribute
                // for the end of the line; only the first text.Length are printed, so "int x;"
                // gets 7 slots and prints 6 numbers run together.
                var attrs = new uint[text.Length + 1];
                IntPtr ptr = Marshal.StringToHGlobalUni(text);
                // State 0 is passed for every line and the returned state is dropped, so each line
                // is coloured as if nothing came before it.
                colorizer.ColorizeLine(i, text.Length, ptr, 0, attrs);
                Marshal.FreeHGlobal(ptr);
                Console.WriteLine("{0,3}: {1}\n     {2}", i, text, string.Concat(attrs.Take(text.Length)));
            }

            Source source = service.CreateSource(lines);
            CommentInfo comments = source.GetCommentFormat();
            Console.WriteLine("Comments: line {0}, block {1} {2}, line comments {3}", comments.LineStart, comments.BlockStart, comments.BlockEnd, comments.UseLineComments);

            ParseRequest request = Editor.Request(ParseReason.HighlightBraces, buffer, line, col);
            service.ParseSource(request);
            // The cast assumes Editor.Request puts a RecordingSink on the request; with no pair
            // recorded the output is "none", otherwise the first pair's spans print as start
            // positions such as "2:4 - 9:0".
            var pairs = ((RecordingSink)request.Sink).Pairs;
            Console.WriteLine("Brace pair at {0}:{1}: {2}", line, col, pairs.Count == 0 ? "none" : string.Join(" - ", pairs[0].Select(s => s.iStartLine + ":" + s.iStartIndex)));

            request = Editor.Request(ParseReason.Check, buffer, line, col);
            service.ParseSource(request);
            foreach (NewHiddenRegion region in ((RecordingSink)request.Sink).Regions)
                Console.WriteLine("Hidden region {0}: {1}:{2} - {3}:{4}", region.pszBanner, region.tsHiddenText.iStartLine, region.tsHiddenText.iStartIndex, region.tsHiddenText.iEndLine, region.tsHiddenText.iEndIndex);

            AuthoringScope scope = service.ParseSource(Editor.Request(ParseReason.MemberSelect, buffer, line, col));
            Declarations declarations = scope.GetDeclarations(null, line, col, new TokenInfo(), ParseReason.MemberSelect);
            Console.WriteLine("Completions at {0}:{1}: {2}", line, col, string.Join(" ", Enumerable.Range(0, declarations.GetCount()).Select(declarations.GetName)));

            int count;
            service.GetItemCount(out count);
            for (int i = 1; i <= count; i++)
            {
                IVsColorableItem item;
                string name;
                service.GetColorableItem(i, out item);
                item.GetDisplayName(out name);
                Console.WriteLine("Colourable item {0}: {1}", i, name);
            }

            source.Dispose();
            service.Dispose();
            return 0;
        }
    }
}

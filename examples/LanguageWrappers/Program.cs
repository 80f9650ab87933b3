using System;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using VisualGDB.LanguageService;
using VisualStudioStandIn;

namespace LanguageWrappers
{
    /// <summary>
    /// Plays the editor for the older wrappers: wraps a file's buffer and a parse request and
    /// prints what the wrappers read, then writes through the request wrapper.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: LanguageWrappers.exe <source file>");
                return 1;
            }
            var buffer = TextBufferModel.FromFile(args[0]);
            IVsTextLinesWrapper lines = new TextLinesWrapper(buffer.As<IVsTextLines>());
            int count, length;
            string text;
            lines.GetLineCount(out count);
            Console.WriteLine("{0}: {1} lines", buffer.Name, count);
            for (int i = 0; i < count; i++)
            {
                lines.GetLengthOfLine(i, out length);
                // This reads from column 0 to the line's length on the same line, which gives the
                // whole line without its break.
                lines.GetLineText(i, 0, i, length, out text);
                Console.WriteLine("{0,3} ({1,2}): {2}", i, length, text);
            }

            var request = new ParseRequest(0, 0, new TokenInfo(), buffer.Text, buffer.Name, ParseReason.Check, null, null, true);
            IParseRequestWrapper wrapper = new ParseRequestWrapper(request);
            Console.WriteLine("Request read: {0} at {1}:{2}, {3} characters", wrapper.FileName, wrapper.Line, wrapper.Col, wrapper.Text.Length);
            // A buffer always holds at least one line, even for an empty file, so Line is never
            // set below 0.
            wrapper.Line = count - 1;
            wrapper.Col = 1;
            wrapper.FileName = buffer.Name + ".bak";
            wrapper.Text = "";
            // The values are read from request itself, not from the wrapper, so the output shows
            // whether the writes reached the wrapped request.
            Console.WriteLine("Request after writing: {0} at {1}:{2}, {3} characters", request.FileName, request.Line, request.Col, request.Text.Length);
            return 0;
        }
    }
}

/*
 * Checks the thin wrappers that adapt Visual Studio text-buffer and parse-request types for the
 * language service. TextLinesWrapper reads through to the buffer, while ParseRequestWrapper both
 * reads and writes the wrapped request's fields.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using VisualGDB.LanguageService;
using VisualStudioStandIn;
using Xunit;

namespace LanguageWrappers.Tests
{
    public class LanguageWrappersTests
    {
        [Fact]
        public void WrappersReadTheBufferAndWriteThroughToTheRequest()
        {
            var buffer = new TextBufferModel("/src/a.c", "int a;\nchar *b;\n");
            var lines = new TextLinesWrapper(buffer.As<IVsTextLines>());
            int count, length;
            string text;
            Assert.Equal(0, lines.GetLineCount(out count));
            Assert.Equal(3, count);
            lines.GetLengthOfLine(1, out length);
            Assert.Equal(8, length);
            lines.GetLineText(0, 4, 1, 4, out text);
            Assert.Equal("a;\nchar", text);

            var request = new ParseRequest(1, 2, new TokenInfo(), buffer.Text, buffer.Name, ParseReason.Check, null, null, true);
            var wrapper = new ParseRequestWrapper(request);
            Assert.Equal(new object[] { "/src/a.c", buffer.Text, 1, 2 }, new object[] { wrapper.FileName, wrapper.Text, wrapper.Line, wrapper.Col });
            // Each setter writes straight into the underlying ParseRequest, as the following
            // assertion on request shows.
            wrapper.FileName = "/src/b.c";
            wrapper.Text = "x";
            wrapper.Line = 5;
            wrapper.Col = 6;
            Assert.Equal(new object[] { "/src/b.c", "x", 5, 6 }, new object[] { request.FileName, request.Text, request.Line, request.Col });
        }
    }
}

/*
 * Defines the request a parser reads, holding file name, text, line and column, and a parser
 * contract that turns it into a ParseResult.
 */
namespace VisualGDB.LanguageService
{
    public interface IParseRequestWrapper
    {
        string FileName
        { get; set; }
        string Text
        { get; set; }
        int Line
        { get; set; }
        int Col
        { get; set; }
    }

    public interface IParser
    {
        ParseResult ParseSource(IParseRequestWrapper req, bool braceMatching, bool hiddenRegions);
    }
}

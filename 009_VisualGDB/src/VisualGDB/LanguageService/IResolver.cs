/*
 * Declares a lookup of member declarations at a line and column.
 */
using System.Collections.Generic;

namespace VisualGDB.LanguageService
{
    public interface IResolver
    {
        IList<Declaration> FindMembers(ParseResult result, int line, int col);
    }
}

namespace VisualGDB.LanguageService
{
    /// <summary>
    /// Plain data for one completion-list entry; every field is public and may be left null or
    /// zero.
    /// </summary>
    public class Declaration
    {
        ///<summary>Name of the declaration.</summary>
        public string Name;
        ///<summary>Display text of the declaration.</summary>
        public string DisplayText;
        ///<summary>Glyph index.</summary>
        public int Glyph;
        ///<summary>Description of the declaration.</summary>
        public string Description;
    }
}

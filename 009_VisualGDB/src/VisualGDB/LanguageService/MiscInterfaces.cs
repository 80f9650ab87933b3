using System;
using System.Drawing;
using System.ComponentModel.Design;

namespace VisualGDB.LanguageService
{
    /// <summary>
    /// Coarse color class of a token, separate from its syntactic type in TokenTypeWrapper.
    /// </summary>
    public enum TokenColorWrapper
    {
        ///<summary>Regular text.</summary>
        Text,
        ///<summary>Keyword.</summary>
        Keyword,
        ///<summary>Comment.</summary>
        Comment,
        ///<summary>Identifier.</summary>
        Identifier,
        ///<summary>String literal.</summary>
        String,
        ///<summary>Number literal.</summary>
        Number,
    }

    /// <summary>
    /// Syntactic category of a token; Unknown is pinned to zero so a default value means
    /// unclassified.
    /// </summary>
    public enum TokenTypeWrapper
    {
        ///<summary>Unknown type.</summary>
        Unknown = 0,
        ///<summary>Text.</summary>
        Text,
        ///<summary>Keyword.</summary>
        Keyword,
        ///<summary>Identifier.</summary>
        Identifier,
        ///<summary>String.</summary>
        String,
        ///<summary>Literal value.</summary>
        Literal,
        ///<summary>Operator.</summary>
        Operator,
        ///<summary>Delimiter.</summary>
        Delimiter,
        ///<summary>Whitespace.</summary>
        WhiteSpace,
        ///<summary>Line comment.</summary>
        LineComment,
        ///<summary>Comment.</summary>
        Comment,
    }

    /// <summary>
    /// Trigger values are bit flags, but MethodTip (0xf0) overlaps ParameterStart, ParameterNext,
    /// ParameterEnd and Parameter, so test it with a mask rather than equality.
    /// </summary>
    public enum TokenTriggersWrapper
    {
        ///<summary>No specific trigger for this token.</summary>
        None = 0,
        ///<summary>Trigger completion list.</summary>
        MemberSelect = 1,
        ///<summary>Trigger match braces.</summary>
        MatchBraces = 2,
        ///<summary>Trigger quick info (method tip in Visual Studio).</summary>
        MethodTip = 0xf0,
        ///<summary>This token is a parameter start character.</summary>
        ParameterStart = 0x10,
        ///<summary>This is a parameter next character.</summary>
        ParameterNext = 0x20,
        ///<summary>This is a paramter end character.</summary>
        ParameterEnd = 0x40,
        ///<summary>Mask to verify if we are on a parameter.</summary>
        Parameter = 0x80,
    }

    /// <summary>
    /// Comment markers of a language; UseLineComments picks LineStart over the BlockStart/BlockEnd
    /// pair.
    /// </summary>
    public struct InvariantCommentInfo
    {
        public string BlockEnd;
        public string BlockStart;
        public string LineStart;
        public bool UseLineComments;
    }

    /// <summary>
    /// Contract a language plugin implements; the editor side reads parsing, member lookup, comment
    /// markers and colors through it.
    /// </summary>
    public interface ILanguageService
    {
        IParser Parser
        { get; }
        IResolver Resolver
        { get; }
        InvariantCommentInfo Commenter
        { get; }
        /// <summary>
        /// Order of this array is the order the color items are exposed in.
        /// </summary>
        InvariantColorableItem[] ColorableItems
        { get; }
        /// <summary>
        /// A method rather than a property, so each caller can receive its own tokenizer.
        /// </summary>
        ITokenizer GetTokenizer();
        string Name
        { get; }
        string FormatFilterList
        { get; }

    }
    /// <summary>
    /// Host-side wrapper around an ILanguageService; OnIdle passes on whether the idle call is
    /// periodic.
    /// </summary>
    public interface ILanguageServiceWrapper
    {
        ILanguageService InnerService
        { get; }
        void OnIdle(bool periodic);
    }
    /// <summary>
    /// Builds the host wrapper for a service; firstTimeSinceInstallation lets setup-time work run
    /// only once.
    /// </summary>
    public interface ILanguageServiceWrapperFactory
    {
        ILanguageServiceWrapper CreateVsLanguageService(IServiceContainer site, ILanguageService service, bool firstTimeSinceInstallation);
    }

    /// <summary>
    /// Colorable items which were introduced to make the IVsFontAndColorStorage
    /// and IVsFontAndColorCacheManager invariant across SDKs
    /// </summary>
    public enum InvariantCOLORINDEX
    {
        /// <summary>
        /// Text color (foreground), system color unless overridden by a specific item
        /// </summary>
        CI_SYSTEXT_FG = 0,

        /// <summary>
        /// BK deprecated: Conflicting with System colors, but only here for SDK compat
        /// </summary>
        CI_USERTEXT_FG = 0,

        /// <summary>
        /// Text color (background), system color unless overridden by a specific item
        /// </summary>
        CI_SYSTEXT_BK = 1,

        /// <summary>
        /// BK deprecated: Conflicting with System colors, but only here for SDK compat
        /// </summary>
        CI_USERTEXT_BK = 1,

        /// <summary>
        /// The color black
        /// </summary>
        CI_BLACK = 2,

        /// <summary>
        /// Lower limit of fixed color indices, must be black
        /// </summary>
        CI_FIRSTFIXEDCOLOR = 2,

        /// <summary>
        /// The color white
        /// </summary>
        CI_WHITE = 3,

        /// <summary>
        /// Dark red in the VS Color Picker
        /// </summary>
        CI_MAROON = 4,

        /// <summary>
        /// Dark green in the VS Color Picker
        /// </summary>
        CI_DARKGREEN = 5,

        /// <summary>
        /// Dark yellow in the VS Color Picker, looks brownish
        /// </summary>
        CI_BROWN = 6,

        /// <summary>
        /// Dark blue in the VS Color Picker
        /// </summary>
        CI_DARKBLUE = 7,

        /// <summary>
        /// Dark purple in the VS Color Picker
        /// </summary>
        CI_PURPLE = 8,

        /// <summary>
        /// Dark cyan in the VS Color Picker
        /// </summary>
        CI_AQUAMARINE = 9,

        /// <summary>
        /// Light gray in the VS Color Picker
        /// </summary>
        CI_LIGHTGRAY = 10,

        /// <summary>
        ///Dark gray in the VS Color Picker
        /// </summary>
        CI_DARKGRAY = 11,

        /// <summary>
        /// Pure red in the VS Color Picker
        /// </summary>
        CI_RED = 12,

        /// <summary>
        /// Pure green in the VS Color Picker
        /// </summary>
        CI_GREEN = 13,

        /// <summary>
        /// Pure yellow in the VS Color Picker
        /// </summary>
        CI_YELLOW = 14,

        /// <summary>
        /// Pure blue in the VS Color Picker
        /// </summary>
        CI_BLUE = 15,

        /// <summary>
        /// Pure magenta in the VS Color Picker
        /// </summary>
        CI_MAGENTA = 16,

        /// <summary>
        /// Pure cyan in the VS Color Picker
        /// </summary>
        CI_CYAN = 17,

        /// <summary>
        /// Upper limit of fixed color indices
        /// </summary>
        CI_LASTFIXEDCOLOR = 17,

        /// <summary>
        /// Color of selected text, foreground
        /// </summary>
        CI_SYSSEL_FG = 18,

        /// <summary>
        /// Color of selected text, background
        /// </summary>
        CI_SYSSEL_BK = 19,

        /// <summary>
        /// Color of inactive selected text, foreground
        /// </summary>
        CI_SYSINACTSEL_FG = 20,

        /// <summary>
        /// Color of inactive selected text, background
        /// </summary>
        CI_SYSINACTSEL_BK = 21,

        /// <summary>
        /// Color of plain text margin widgets, background
        /// </summary>
        CI_SYSWIDGETMGN_BK = 22,

        /// <summary>
        /// Color of plain text, foreground
        /// </summary>
        CI_SYSPLAINTEXT_FG = 23,

        /// <summary>
        /// Color of plain text, background
        /// </summary>
        CI_SYSPLAINTEXT_BK = 24,

        /// <summary>
        /// Last color enumeration value (marker only, not a real color)
        /// </summary>
        CI_PALETTESIZE = 25,

        /// <summary>
        /// Last color enumeration value (marker only, not a real color)
        /// </summary>
        CI_FORBIDCUSTOMIZATION = 26,
    }

    /// <summary>
    /// Colorable items which were introduced to make the IVsFontAndColorStorage
    /// and IVsFontAndColorCacheManager invariant across SDKs
    /// </summary>
    [Flags]
    public enum InvariantFONTFLAGS
    {
        /// <summary> Default values no font flags are checked and no color is checked as well </summary>
        FF_DEFAULT = 0,
        /// <summary> Sets the bolding flag in the font flags </summary>
        FF_BOLD = 1,
        /// <summary> Sets the strikethrough flag in the font flags </summary>
        FF_STRIKETHROUGH = 2,
    }

    /// <summary>
    /// Immutable description of one colorable item; ForeColor and BackColor are palette indices,
    /// while HiForeColor and HiBackColor are full colors.
    /// </summary>
    public struct InvariantColorableItem
    {
        /// <summary>
        /// Name is the key of the item and DisplayName is the text shown for it.
        /// </summary>
        public readonly string Name, DisplayName;
        public readonly InvariantCOLORINDEX ForeColor, BackColor;
        public readonly Color HiForeColor, HiBackColor;
        /// <summary>
        /// FontFlags can combine, e.g. FF_BOLD | FF_STRIKETHROUGH gives 3.
        /// </summary>
        public readonly InvariantFONTFLAGS FontFlags;

        public InvariantColorableItem(string name, string displayName, InvariantCOLORINDEX foreColor, InvariantCOLORINDEX backColor, Color hiForeColor, Color hiBackColor, InvariantFONTFLAGS fontFlags)
        { Name = name; DisplayName = displayName; ForeColor = foreColor; BackColor = backColor; HiForeColor = hiForeColor; HiBackColor = hiBackColor; FontFlags = fontFlags; }
    }
}

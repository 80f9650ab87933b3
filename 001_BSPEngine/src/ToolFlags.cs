/*
 * GNU ld's start and end group flags, given as empty strings unless EnableLinkerGroups is set; the
 * remaining classes are empty types.
 */
namespace BSPEngine
{
    public class ToolFlags
    {
        /// <summary>
        /// GNU ld's group options, passed through gcc.
        /// </summary>
        public const string STARTLINKERGROUP = "-Wl,--start-group";
        public const string ENDLINKERGROUP = "-Wl,--end-group";

        /// <summary>
        /// When groups are off these give "", which adds nothing when concatenated; being virtual,
        /// a subclass may supply other flags.
        /// </summary>
        public virtual string StartGroup { get { return EnableLinkerGroups ? STARTLINKERGROUP : ""; } }
        public virtual string EndGroup { get { return EnableLinkerGroups ? ENDLINKERGROUP : ""; } }
        public virtual bool EnableLinkerGroups { get; set; }
    }

    public class LoadedBSP
    {
        public class ConfiguredMCU
        {
        }
    }

    public class DebugMethod
    {
    }

    public class ConfiguredDebugMethod
    {
    }

    public class DownloadableToolchain
    {
    }
}

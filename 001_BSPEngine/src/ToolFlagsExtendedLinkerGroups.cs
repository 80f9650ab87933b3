/*
 * Tool flags whose linker group start and end markers come from two public fields;
 * EnableLinkerGroups switches both between the standard markers and empty strings.
 */
using System.Reflection;

namespace BSPEngine
{
    [Obfuscation(Exclude = true)]
    public class ToolFlagsExtendedLinkerGroups : ToolFlags
    {
        /// <summary>
        /// True only when standard groups are off but a marker is still set, e.g. START_GROUP
        /// nonstandard and END_GROUP empty.
        /// </summary>
        public bool CustomLinkerGroups { get => (!EnableLinkerGroups && (EndGroup != "" || StartGroup != "")); }
        public override string EndGroup { get => END_GROUP; }
        public override string StartGroup { get => START_GROUP; }
        public override bool EnableLinkerGroups
        {
            // Both fields must match the standard markers; matching only one reads as false.
            get => START_GROUP == STARTLINKERGROUP && END_GROUP == ENDLINKERGROUP;
            set
            {
                if (value)
                {
                    START_GROUP = STARTLINKERGROUP;
                    END_GROUP = ENDLINKERGROUP;
                }
                else
                {
                    START_GROUP = ""; END_GROUP = "";
                }
            }
        }
        public string START_GROUP = "";
        public string END_GROUP = "";
    }
    public delegate string[] RunGCCWithEmptyInput(string arguments);
    public enum ToolchainType
    {
        Unknown = 0,
        Embedded = 1,
        Windows = 2,
        Linux = 3
    }
}

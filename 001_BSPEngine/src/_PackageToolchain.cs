using System;
using System.Xml.Serialization;
using System.IO;

using Microsoft.Win32;

namespace BSPEngine
{
    /// <summary>
    /// Describes how to detect and validate one installed toolchain; public fields make it
    /// serializable to XML.
    /// </summary>
    public class ToolchainLoader
    {
        public string ToolchainName;
        public string AutoinstallURL;

        /// <summary>
        /// Registry key to query for installation path, if available.
        /// </summary>
        public string PathDetectionKey;

        /// <summary>
        /// Option to strip components from the front of the found path.
        /// </summary>
        public int PathDetectionKeyStrip;

        /// <summary>
        /// Name of a file that should be within the toolchain installation directory;
        /// the toolchain is deemed to be valid if this path exists from the install
        /// root.
        /// </summary>
        public string ValidityTestFile;

        /// <summary>
        /// Target-specific portion of toolchain's GNU prefix, as used for program
        /// file naming: for "arm-none-eabi-gcc", this would be "arm-none-eabi"
        /// </summary>
        public string GNUTargetID;
        public string ToolchainID;

        /// <summary>
        /// Directory name to use with drag-n-drop autoinstall; it far easier to
        /// manage toolchains if you can simply drag the toolchain's archive file
        /// directory to the toolchain directory...this is how you tell the
        /// Toolchain Manager what name to use for the new toolchain directory.
        /// </summary>
        public string DefaultDirectoryName;
        /// <summary>
        /// Computed from the other fields on each read, so the XML serializer must skip it; it has
        /// no setter to restore on load.
        /// </summary>
        [XmlIgnore]
        public string SuggestedDirectoryName
        {
            get
            {
                // Only a null check: an empty DefaultDirectoryName is returned as is and blocks
                // the fallbacks, unlike the empty check in ToString below.
                if (DefaultDirectoryName != null)
                    return DefaultDirectoryName;

                // Falls back in order DefaultDirectoryName, GNUTargetID, ToolchainName; e.g. with
                // no default and GNUTargetID "arm-none-eabi", the suggestion is "arm-none-eabi".
                // May still be null if all three are null.
                if (GNUTargetID != null)
                    return GNUTargetID;

                return ToolchainName;
            }
        }
        /// <summary>
        /// Methodology used when pointing to toolchain.
        /// </summary>
        public ToolchainType ToolchainType = ToolchainType.Embedded;
    }
    public class DownloadableToolchainSet
    {
        public string ErrorMessage;
        public string Target;
        public DownloadableToolchain[] Toolchains;
        public int DefaultToolchainIndex;
    }
    public class ToolchainTarget
    {
        public string TargetName;
        public int ToolchainCount;
        public string ToolchainListURL;

        /// <summary>
        /// Name to use with GUI combobox of supported architectures.
        /// </summary>
        public string UserFriendlyName;

        public override string ToString()
        {
            // Used as the combobox item text; a null or empty friendly name shows TargetName
            // instead.
            return (!String.IsNullOrEmpty(UserFriendlyName)) ? UserFriendlyName : TargetName;
        }
    }
}

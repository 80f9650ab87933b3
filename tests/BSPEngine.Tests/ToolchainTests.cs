/*
 * Checks small pieces of toolchain configuration: the linker-group flag pair, the fallback order
 * for a toolchain's directory name, XML persistence of the loader, and the display text of a
 * target. Each test builds its objects directly.
 */
using System.IO;
using System.Xml.Serialization;
using BSPEngine;
using Xunit;

namespace BSPEngine.Tests
{
    public class ToolchainTests
    {
        [Fact]
        public void LinkerGroupsFollowTheStandardMarkers()
        {
            // With groups enabled and no custom markers, the standard GNU ld start and end
            // wrappers are reported; disabling them gives empty strings. Assigning START_GROUP
            // directly marks the groups as custom and leaves EnableLinkerGroups false.
            var flags = new ToolFlagsExtendedLinkerGroups { EnableLinkerGroups = true };
            Assert.Equal("-Wl,--start-group", flags.StartGroup);
            Assert.Equal("-Wl,--end-group", flags.EndGroup);
            Assert.True(flags.EnableLinkerGroups);
            Assert.False(flags.CustomLinkerGroups);

            flags.EnableLinkerGroups = false;
            Assert.Equal("", flags.StartGroup);
            Assert.Equal("", flags.EndGroup);
            Assert.False(flags.CustomLinkerGroups);

            flags.START_GROUP = "-(";
            Assert.False(flags.EnableLinkerGroups);
            Assert.True(flags.CustomLinkerGroups);
        }

        [Fact]
        public void SuggestedDirectoryNameFallsBackInOrder()
        {
            // Fallback order is DefaultDirectoryName whenever it is non-null, then GNUTargetID,
            // then ToolchainName. Unset, this gives "arm-none-eabi"; an empty string still wins
            // over the target id; with both null, "ARM" is used.
            var loader = new ToolchainLoader { ToolchainName = "ARM", GNUTargetID = "arm-none-eabi" };
            Assert.Equal("arm-none-eabi", loader.SuggestedDirectoryName);
            loader.DefaultDirectoryName = "";
            Assert.Equal("", loader.SuggestedDirectoryName);
            loader.DefaultDirectoryName = null;
            loader.GNUTargetID = null;
            Assert.Equal("ARM", loader.SuggestedDirectoryName);
        }

        [Fact]
        public void LoaderSurvivesAnXmlRoundTrip()
        {
            var loader = new ToolchainLoader { ToolchainName = "ARM", GNUTargetID = "arm-none-eabi", DefaultDirectoryName = "arm", PathDetectionKeyStrip = 2, ToolchainType = ToolchainType.Linux };
            var serializer = new XmlSerializer(typeof(ToolchainLoader));
            var text = new StringWriter();
            serializer.Serialize(text, loader);
            // SuggestedDirectoryName is derived and stays out of the XML. After the round trip it
            // is recomputed from the restored DefaultDirectoryName "arm".
            Assert.DoesNotContain("SuggestedDirectoryName", text.ToString());
            var copy = (ToolchainLoader)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal("ARM", copy.ToolchainName);
            Assert.Equal("arm-none-eabi", copy.GNUTargetID);
            Assert.Equal("arm", copy.SuggestedDirectoryName);
            Assert.Equal(2, copy.PathDetectionKeyStrip);
            Assert.Equal(ToolchainType.Linux, copy.ToolchainType);
        }

        [Fact]
        public void TargetShowsItsFriendlyNameWhenItHasOne()
        {
            // ToString prefers UserFriendlyName and falls back to TargetName when the friendly
            // name is empty.
            Assert.Equal("ARM", new ToolchainTarget { TargetName = "arm-eabi", UserFriendlyName = "ARM" }.ToString());
            Assert.Equal("arm-eabi", new ToolchainTarget { TargetName = "arm-eabi", UserFriendlyName = "" }.ToString());
        }
    }
}

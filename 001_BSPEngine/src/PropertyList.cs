using System.Collections.Generic;

namespace BSPEngine
{
    public class PropertyEntry
    {
        public string Name;
        public string UniqueID;
        /// <summary>
        /// The catalogue's default value; AddSelectedPropertyValue looks entries up by it.
        /// </summary>
        public string DefaultValue;
    }

    public class PropertyGroup
    {
        public string Name;
        public string UniqueID;
        public List<PropertyEntry> Properties = new List<PropertyEntry>();

        public PropertyGroup()
        {
        }

        /// <summary>
        /// Copies the group's identity only; the copy starts with no entries.
        /// </summary>
        public PropertyGroup(PropertyGroup group)
        {
            Name = group.Name;
            UniqueID = group.UniqueID;
        }
    }

    public class PropertyList
    {
        public List<PropertyGroup> PropertyGroups = new List<PropertyGroup>();

        public class Address
        {
            public int PropertyGroupIndex;
            public int PropertyEntryIndex;
        }

        public Address FindPropertyEntryAddressBasedOnDefaultValue(string value)
        {
            return FindPropertyEntryAddress((group, entry) => entry.DefaultValue == value);
        }

        /// <summary>
        /// The path ID of an entry is its group's UniqueID followed directly by its own UniqueID.
        /// </summary>
        public Address FindPropertyEntryAddressBasedOnPathID(string pathID)
        {
            return FindPropertyEntryAddress((group, entry) => group.UniqueID + entry.UniqueID == pathID);
        }

        Address FindPropertyEntryAddress(System.Func<PropertyGroup, PropertyEntry, bool> match)
        {
            for (int g = 0; g < PropertyGroups.Count; g++)
                for (int e = 0; e < PropertyGroups[g].Properties.Count; e++)
                    if (match(PropertyGroups[g], PropertyGroups[g].Properties[e]))
                        return new Address { PropertyGroupIndex = g, PropertyEntryIndex = e };
            return null;
        }
    }
}

/*
 * A user control that stacks two property list editors: an upper list of selected entries and a
 * lower list of available entries, which a search box filters. Callers set both lists through the
 * two properties. They then add entries from the available list by default value, remove selected
 * entries by path ID, and read the selected values back. Each change event from the upper editor
 * is raised again as this control's own event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BSPEngine
{
    public partial class SelectedPropertyListEditor : UserControl
    {
        /// <summary>
        /// Hidden from the designer. Reading returns the upper editor's current list, and writing
        /// hands the list to that editor's SetTemplate.
        /// </summary>
        [DefaultValue(null)]
        [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PropertyList SelectedProperties
        {
            get
            {
                return pleSelected.Properties;
            }
            set
            {
                pleSelected.SetTemplate(value);
            }
        }

        /// <summary>
        /// Write-only. AddSelectedPropertyValue searches this list, so it must be set before that
        /// method can return anything but null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public PropertyList AvailableProperties
        {
            set
            {
                dpleAvailable.SetTemplate(value);
            }
        }

        public SelectedPropertyListEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null if no available list is set or no entry there has this default value.
        /// Otherwise it builds a group from the matching available group, adds the matched entry to
        /// it and merges the group into the upper list, seeding the entry with the given value.
        /// </summary>
        public PropertyEntry AddSelectedPropertyValue(string value)
        {
            if (dpleAvailable.Properties == null)
                return null;

            // The group and entry indexes found here index the available list, not the upper one.
            PropertyList.Address address;

            if ((null == (address = dpleAvailable.Properties.FindPropertyEntryAddressBasedOnDefaultValue(value))))
                return null;

            PropertyGroup group = new PropertyGroup(dpleAvailable.Properties.PropertyGroups[address.PropertyGroupIndex]);

            PropertyEntry entry = dpleAvailable.Properties.PropertyGroups[address.PropertyGroupIndex].Properties[address.PropertyEntryIndex];

            group.Properties.Add(entry);

            // The value key joins the group's UniqueID and the entry's UniqueID with no separator,
            // so group "g" and entry "e" give key "ge".
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add(group.UniqueID + dpleAvailable.Properties.PropertyGroups[address.PropertyGroupIndex].Properties[address.PropertyEntryIndex].UniqueID, value);

            pleSelected.AddOrMergePropertyGroup(group, values);

            // This is the same entry object that was added to the new group, not a copy.
            return entry;
        }
        /// <summary>
        /// Looks the entry up in the upper list by path ID and does nothing if none matches.
        /// </summary>
        public void RemoveSelectedPropertyValue(string value)
        {
            PropertyList.Address address = pleSelected.Properties.FindPropertyEntryAddressBasedOnPathID(value);
            if (null == address)
                return;
            pleSelected.DeletePropertyEntry(pleSelected.Properties.PropertyGroups[address.PropertyGroupIndex],
                pleSelected.Properties.PropertyGroups[address.PropertyGroupIndex].Properties[address.PropertyEntryIndex]);
        }

        public Dictionary<string, string> GetSelectedPropertiesValues()
        {
            return pleSelected.GetValues();
        }
        public Dictionary<string, string> GetSelectedPropertiesValuesWithPrefixes()
        {
            return pleSelected.GetValuesWithPrefixes();
        }

        /// <summary>
        /// Shows or hides the available list's groups by the current search text.
        /// </summary>
        private void txtSearch_Search(object sender, EventArgs e)
        {
            dpleAvailable.ShowHidePropertyGroups(txtSearch.SearchText);
        }

        /// <summary>
        /// Any mouse release over the available list shows a hint box.
        /// </summary>
        private void dpleAvailable_MouseUp(object sender, MouseEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Drag entries from this list to the upper list.", "VisualGDB", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        public event PropertyListEditor.PropertyChangedHandler SelectedListPropertyChanged;
        public event PropertyListEditor.PropertyChangedHandler SelectedListPropertyEntryAdded;
        public event PropertyListEditor.PropertyChangedHandler SelectedListPropertyEntryDeleted;
        public event PropertyListEditor.PropertyGroupChangedHandler SelectedListPropertyGroupAdded;
        public event PropertyListEditor.PropertyGroupChangedHandler SelectedListPropertyGroupDeleted;


        /// <summary>
        /// The null check skips raising the event when it has no subscribers. The sender passed on
        /// is the inner editor, not this control.
        /// </summary>
        private void pleSelected_PropertyChanged(PropertyListEditor sender, PropertyEntry entry, string newValue)
        {
            if(null != SelectedListPropertyChanged)
                SelectedListPropertyChanged(sender, entry, newValue);
        }

        private void pleSelected_PropertyGroupAdded(PropertyListEditor sender, PropertyGroup group)
        {
            if (null != SelectedListPropertyGroupAdded)
                SelectedListPropertyGroupAdded(sender, group);
        }

        private void pleSelected_PropertyGroupDeleted(PropertyListEditor sender, PropertyGroup group)
        {
            if (null != SelectedListPropertyGroupDeleted)
                SelectedListPropertyGroupDeleted(sender, group);
        }

        private void pleSelected_PropertyEntryAdded(PropertyListEditor sender, PropertyEntry entry, string newValue)
        {
            if (null != SelectedListPropertyEntryAdded)
                SelectedListPropertyEntryAdded(sender, entry, newValue);
        }

        private void pleSelected_PropertyEntryDeleted(PropertyListEditor sender, PropertyEntry entry, string newValue)
        {
            if (null != SelectedListPropertyEntryDeleted)
                SelectedListPropertyEntryDeleted(sender, entry, newValue);
        }
    }
}

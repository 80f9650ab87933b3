/*
 * Displays a PropertyList as WinForms controls and keeps three maps in step with it: group to
 * group panel, entry to row, and entry to current value string. SetTemplate rebuilds everything
 * from a list and raises no events, while AddOrMergePropertyGroup and DeletePropertyEntry change
 * the list and the controls one piece at a time and raise the matching events. Values are read
 * back from the value map, not from the text boxes. DummyPropertyListEditor turns off the value
 * boxes through ShowsValues and uses OnItemCreated to make entry labels start drags whose payload
 * is a Tuple of group and entry, which OnDragDrop here accepts. InstantSearchBox shows a cue text
 * while empty and raises Search only for text that was not set by the cue logic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BSPEngine
{
    /// <summary>
    /// Shows a property list as a header per group and a row per entry with a value box; entries
    /// can be merged in, deleted and, with AllowDrop, dropped in from a DummyPropertyListEditor.
    /// </summary>
    public class PropertyListEditor : UserControl
    {
        /// <summary>
        /// For PropertyEntryAdded newValue is the entry's starting value, and for
        /// PropertyEntryDeleted it is the value the entry held when it was removed.
        /// </summary>
        public delegate void PropertyChangedHandler(PropertyListEditor sender, PropertyEntry entry, string newValue);
        public delegate void PropertyGroupChangedHandler(PropertyListEditor sender, PropertyGroup group);

        /// <summary>
        /// Raised on every TextChanged of a value box, so once per keystroke, after the value map
        /// already holds the new text.
        /// </summary>
        public event PropertyChangedHandler PropertyChanged;
        public event PropertyChangedHandler PropertyEntryAdded;
        public event PropertyChangedHandler PropertyEntryDeleted;
        public event PropertyGroupChangedHandler PropertyGroupAdded;
        public event PropertyGroupChangedHandler PropertyGroupDeleted;

        /// <summary>
        /// Read only while AddRow builds a row, so changing it later leaves existing rows as they
        /// are; rows without a value box never get a delete button.
        /// </summary>
        public bool AllowDeleting;

        /// <summary>
        /// SetTemplate stores the caller's list object itself, so later merges and deletes change
        /// that same list.
        /// </summary>
        PropertyList _Properties;
        /// <summary>
        /// The outer top-down panel holds one child panel per group, in the order the groups were
        /// added, and grows with them through AutoSize.
        /// </summary>
        protected readonly FlowLayoutPanel _Panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, Dock = DockStyle.Top };
        /// <summary>
        /// Keyed by group reference, because PropertyGroup does not override equality; AddRow and
        /// DeletePropertyEntry need the very group object that was added, not one with the same
        /// UniqueID.
        /// </summary>
        protected readonly Dictionary<PropertyGroup, FlowLayoutPanel> _GroupPanels = new Dictionary<PropertyGroup, FlowLayoutPanel>();
        readonly Dictionary<PropertyEntry, Control> _Rows = new Dictionary<PropertyEntry, Control>();
        /// <summary>
        /// Holds a value for every entry shown, including those without a text box, and is the only
        /// source CollectValues reads.
        /// </summary>
        readonly Dictionary<PropertyEntry, string> _Values = new Dictionary<PropertyEntry, string>();

        /// <summary>
        /// The panel covers the control, so drops land on it; its drag events are forwarded to this
        /// control's OnDragEnter and OnDragDrop overrides.
        /// </summary>
        public PropertyListEditor()
        {
            Controls.Add(_Panel);
            _Panel.DragEnter += (s, e) => OnDragEnter(e);
            _Panel.DragDrop += (s, e) => OnDragDrop(e);
        }

        public PropertyList Properties
        {
            get { return _Properties; }
        }

        /// <summary>
        /// Clears all four pieces of state before rebuilding, and each entry starts at its
        /// DefaultValue. A null list leaves the editor empty with no list, so GetValues returns an
        /// empty dictionary and the next merge creates a new list.
        /// </summary>
        public void SetTemplate(PropertyList list)
        {
            _Panel.Controls.Clear();
            _GroupPanels.Clear();
            _Rows.Clear();
            _Values.Clear();
            _Properties = list;
            if (list != null)
                foreach (PropertyGroup group in list.PropertyGroups)
                {
                    AddGroupPanel(group);
                    foreach (PropertyEntry entry in group.Properties)
                        AddRow(group, entry, entry.DefaultValue);
                }
        }

        /// <summary>
        /// Merges the group's entries into the group shown with the same UniqueID, or adds the group.
        /// values is keyed by group UniqueID + entry UniqueID; entries not in it get their default.
        /// </summary>
        public void AddOrMergePropertyGroup(PropertyGroup group, Dictionary<string, string> values)
        {
            if (_Properties == null)
                _Properties = new PropertyList();
            // Groups match by UniqueID, not by reference. For example, dropping two entries of one
            // catalogue group builds two separate copies, and the second copy's entry goes under
            // the first copy already shown.
            PropertyGroup shown = _Properties.PropertyGroups.Find(g => g.UniqueID == group.UniqueID);
            if (shown == null)
            {
                // The copy starts with no entries, so only entries added below appear, and
                // PropertyGroupAdded fires before any PropertyEntryAdded for the group.
                shown = new PropertyGroup(group);
                _Properties.PropertyGroups.Add(shown);
                AddGroupPanel(shown);
                PropertyGroupAdded?.Invoke(this, shown);
            }

            foreach (PropertyEntry entry in group.Properties)
            {
                // An entry whose UniqueID is already in the shown group is skipped and raises no
                // event, so dropping the same entry twice changes nothing.
                if (shown.Properties.Exists(e => e.UniqueID == entry.UniqueID))
                    continue;
                string value;
                // The key is the group's UniqueID joined to the entry's; for group "G1" and entry
                // "E2" the lookup is "G1E2", the same form GetValuesWithPrefixes produces.
                if (values == null || !values.TryGetValue(group.UniqueID + entry.UniqueID, out value))
                    value = entry.DefaultValue;
                // The caller's entry object itself is added, so it is shared with the source list,
                // and the value maps are keyed by that object.
                shown.Properties.Add(entry);
                AddRow(shown, entry, value);
                PropertyEntryAdded?.Invoke(this, entry, value);
            }
        }

        /// <summary>
        /// The entry must be shown under this group, otherwise the first map lookup throws
        /// KeyNotFoundException. The value is read before removal so the event can report it.
        /// </summary>
        public void DeletePropertyEntry(PropertyGroup group, PropertyEntry entry)
        {
            string value = _Values[entry];
            group.Properties.Remove(entry);
            _Rows[entry].Dispose();
            _Rows.Remove(entry);
            _Values.Remove(entry);
            PropertyEntryDeleted?.Invoke(this, entry, value);

            // Deleting a group's last entry also removes the group and its panel;
            // PropertyEntryDeleted fires before PropertyGroupDeleted.
            if (group.Properties.Count == 0)
            {
                _Properties.PropertyGroups.Remove(group);
                _GroupPanels[group].Dispose();
                _GroupPanels.Remove(group);
                PropertyGroupDeleted?.Invoke(this, group);
            }
        }

        /// <summary>
        /// Keys are entry UniqueIDs alone, so entries with the same UniqueID in different groups
        /// share one key and the one in the later group wins.
        /// </summary>
        public Dictionary<string, string> GetValues()
        {
            return CollectValues(false);
        }

        /// <summary>
        /// Its result can be passed back as the values argument of AddOrMergePropertyGroup, since
        /// both use group UniqueID followed by entry UniqueID.
        /// </summary>
        public Dictionary<string, string> GetValuesWithPrefixes()
        {
            return CollectValues(true);
        }

        Dictionary<string, string> CollectValues(bool withPrefixes)
        {
            var result = new Dictionary<string, string>();
            if (_Properties != null)
                foreach (PropertyGroup group in _Properties.PropertyGroups)
                    foreach (PropertyEntry entry in group.Properties)
                        result[withPrefixes ? group.UniqueID + entry.UniqueID : entry.UniqueID] = _Values[entry];
            return result;
        }

        /// <summary>
        /// The header's bold font is built from the control's current Font. OnItemCreated runs
        /// after the header has its parent, because DummyPropertyListEditor hooks label.Parent.
        /// </summary>
        void AddGroupPanel(PropertyGroup group)
        {
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
            var header = new Label { Text = group.Name, AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            panel.Controls.Add(header);
            _Panel.Controls.Add(panel);
            _GroupPanels[group] = panel;
            OnItemCreated(header, group, null);
        }

        /// <summary>
        /// The value is stored before any text box exists, so entries shown without boxes still
        /// have a value for CollectValues.
        /// </summary>
        void AddRow(PropertyGroup group, PropertyEntry entry, string value)
        {
            var row = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, WrapContents = false, AutoSize = true };
            var name = new Label { Text = entry.Name, AutoSize = true, Anchor = AnchorStyles.Left };
            row.Controls.Add(name);
            _Values[entry] = value;
            if (ShowsValues)
            {
                var box = new TextBox { Text = value, Width = 150 };
                // _Values is updated before PropertyChanged is raised, so a handler that calls
                // GetValues already sees the new text.
                box.TextChanged += (s, e) =>
                {
                    _Values[entry] = box.Text;
                    PropertyChanged?.Invoke(this, entry, box.Text);
                };
                row.Controls.Add(box);
                if (AllowDeleting)
                {
                    var delete = new Button { Text = "X", Width = 24 };
                    // The closure keeps the group the row was added under, which
                    // DeletePropertyEntry needs in order to find the group's panel.
                    delete.Click += (s, e) => DeletePropertyEntry(group, entry);
                    row.Controls.Add(delete);
                }
            }
            _GroupPanels[group].Controls.Add(row);
            _Rows[entry] = row;
            // Called after the row is added to its group panel, so name.Parent is the row.
            OnItemCreated(name, group, entry);
        }

        /// <summary>
        /// False for a read-only catalogue, whose rows show names only.
        /// </summary>
        protected virtual bool ShowsValues
        {
            get { return true; }
        }

        /// <summary>
        /// Called for each group header (entry null) and entry name label shown.
        /// </summary>
        protected virtual void OnItemCreated(Control label, PropertyGroup group, PropertyEntry entry)
        {
        }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            // Sets the flag on the control and on the inner panel, since drops arrive on the
            // panel.
            set { base.AllowDrop = _Panel.AllowDrop = value; }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Only a group-and-entry tuple is offered as a copy; for any other data Effect is left
            // as it was.
            if (e.Data.GetDataPresent(typeof(Tuple<PropertyGroup, PropertyEntry>)))
                e.Effect = DragDropEffects.Copy;
            base.OnDragEnter(e);
        }

        /// <summary>
        /// Adds an entry dragged from the catalogue inside a copy of its catalogue group, as
        /// SelectedPropertyListEditor.AddSelectedPropertyValue does.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            // The data is looked up by the tuple's type, the format a DataObject built from that
            // tuple carries; for other data the as-cast gives null and nothing is added.
            var dragged = e.Data.GetData(typeof(Tuple<PropertyGroup, PropertyEntry>)) as Tuple<PropertyGroup, PropertyEntry>;
            if (dragged != null)
            {
                // The entry is wrapped in a copy of its group so AddOrMergePropertyGroup either
                // merges it into a shown group with the same UniqueID or adds the group; null
                // values means it gets its default.
                PropertyGroup group = new PropertyGroup(dragged.Item1);
                group.Properties.Add(dragged.Item2);
                AddOrMergePropertyGroup(group, null);
            }
            base.OnDragDrop(e);
        }
    }

    /// <summary>
    /// A read-only catalogue: group headers and entry names, from which entries are dragged.
    /// </summary>
    public class DummyPropertyListEditor : PropertyListEditor
    {
        /// <summary>
        /// The group and entry under the button since MouseDown; cleared when a drag starts or the
        /// button is released.
        /// </summary>
        Tuple<PropertyGroup, PropertyEntry> _Pressed;
        /// <summary>
        /// In the pressed label's client coordinates, the same frame as that label's MouseMove
        /// positions.
        /// </summary>
        Point _PressedAt;
        /// <summary>
        /// Set when a drag starts, so the release that ends the drag is not passed on as the
        /// control's own MouseUp.
        /// </summary>
        bool _Dragged;

        public DummyPropertyListEditor()
        {
            // Mouse-ups on the outer panel are handled as well, so a release anywhere over the
            // catalogue reaches OnChildMouseUp.
            _Panel.MouseUp += OnChildMouseUp;
        }

        /// <summary>
        /// Rows show only names, with no text box and no delete button, whatever AllowDeleting is.
        /// </summary>
        protected override bool ShowsValues
        {
            get { return false; }
        }

        /// <summary>
        /// Shows only the groups whose name or any entry name contains the text, ignoring case.
        /// </summary>
        public void ShowHidePropertyGroups(string text)
        {
            // A null or empty text shows every group. Only whole groups are hidden; for "gpio" a
            // group named "GPIO pins" stays, and so does any group with an entry named "Enable
            // GPIO", with all its rows.
            foreach (var kv in _GroupPanels)
                kv.Value.Visible = string.IsNullOrEmpty(text) || Contains(kv.Key.Name, text) ||
                    kv.Key.Properties.Exists(e => Contains(e.Name, text));
        }

        static bool Contains(string name, string text)
        {
            // A null name never matches.
            return name != null && name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Headers (entry null) only get the mouse-up hooks; entry labels can also start drags.
        /// label.Parent is the group panel for a header and the row for an entry.
        /// </summary>
        protected override void OnItemCreated(Control label, PropertyGroup group, PropertyEntry entry)
        {
            label.MouseUp += OnChildMouseUp;
            label.Parent.MouseUp += OnChildMouseUp;
            if (entry == null)
                return;
            label.Cursor = Cursors.Hand;
            label.MouseDown += (s, e) =>
            {
                _Pressed = Tuple.Create(group, entry);
                _PressedAt = e.Location;
                _Dragged = false;
            };
            label.MouseMove += (s, e) =>
            {
                // Nothing happens without a recorded press on an entry label or with the left
                // button up.
                if (_Pressed == null || e.Button != MouseButtons.Left)
                    return;
                Size drag = SystemInformation.DragSize;
                // A drag starts only once the pointer has moved the system drag size from the
                // press point; with a 4 by 4 drag size, moving 3 right and 2 down is still a
                // click, while 4 right starts a drag.
                if (Math.Abs(e.X - _PressedAt.X) < drag.Width && Math.Abs(e.Y - _PressedAt.Y) < drag.Height)
                    return;
                var dragged = _Pressed;
                // Cleared before DoDragDrop so later moves within the same press cannot start a
                // second drag.
                _Pressed = null;
                _Dragged = true;
                // A copy effect, the one OnDragEnter offers for this payload.
                DoDragDrop(new DataObject(dragged), DragDropEffects.Copy);
            };
        }

        /// <summary>
        /// A release over the catalogue reaches the control's own MouseUp, unless it ended a drag.
        /// </summary>
        void OnChildMouseUp(object sender, MouseEventArgs e)
        {
            // Any release cancels a pending press, whether or not it ended a drag.
            _Pressed = null;
            if (_Dragged)
                _Dragged = false;
            else
                OnMouseUp(e);
        }
    }

    /// <summary>
    /// A text box that shows a grey cue while empty and raises Search as the text changes.
    /// </summary>
    public class InstantSearchBox : TextBox
    {
        /// <summary>
        /// Never null; the setter turns null into "".
        /// </summary>
        string _Cue = "";
        /// <summary>
        /// _ShowingCue means Text holds the cue, not typed text; _SettingCue is true only inside
        /// SetCueShown, so OnTextChanged ignores the text it sets.
        /// </summary>
        bool _ShowingCue, _SettingCue;

        public event EventHandler Search;

        public string Cue
        {
            get { return _Cue; }
            // A new cue shows at once if the box is empty or already shows the old cue; typed text
            // is kept.
            set
            {
                _Cue = value ?? "";
                if (_ShowingCue || Text == "")
                    SetCueShown(true);
            }
        }

        /// <summary>
        /// The typed text; empty while only the cue shows.
        /// </summary>
        public string SearchText
        {
            get { return _ShowingCue ? "" : Text; }
        }

        void SetCueShown(bool shown)
        {
            _SettingCue = true;
            _ShowingCue = shown;
            ForeColor = shown ? SystemColors.GrayText : SystemColors.WindowText;
            // Hiding the cue clears Text, so typing starts in an empty box.
            Text = shown ? _Cue : "";
            _SettingCue = false;
        }

        protected override void OnEnter(EventArgs e)
        {
            if (_ShowingCue)
                SetCueShown(false);
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Leaving an empty box brings the cue back.
            if (Text == "")
                SetCueShown(true);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_SettingCue)
                return;
            // Text set while the cue shows, other than by SetCueShown, counts as typed text and
            // switches the colour back.
            if (_ShowingCue)
            {
                _ShowingCue = false;
                ForeColor = SystemColors.WindowText;
            }
            // Raised for every change not made by SetCueShown, including clearing the box to
            // empty.
            Search?.Invoke(this, e);
        }
    }
}

/*
 * Exercises the selected-property editor against a small two-group catalogue, driving it the way a
 * host form would. Every test runs through WithEditor, which builds the control on an STA thread
 * inside a shown form and rethrows any failure on the test thread. The tests read private child
 * controls by field name through reflection and walk the control tree to find text boxes and
 * labels. They therefore depend on those field names and on the editor building real child
 * controls. The assembly attribute turns off xunit parallelism, so these WinForms tests run one
 * after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using BSPEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BSPEngine.Tests
{
    public class SelectedPropertyListEditorTests
    {
        /// <summary>
        /// Builds a fresh catalogue on each call. Group "clk." holds hse (default 8000000) and pll
        /// (default 9), and group "mem." holds stack (default 0x400). The tests pick entries by
        /// these default values, and the prefixed ids join the group and entry ids, as in
        /// "clk.pll".
        /// </summary>
        static PropertyList Catalogue()
        {
            var list = new PropertyList();
            list.PropertyGroups.Add(new PropertyGroup { Name = "Clock", UniqueID = "clk.", Properties = {
                new PropertyEntry { Name = "HSE", UniqueID = "hse", DefaultValue = "8000000" },
                new PropertyEntry { Name = "PLL", UniqueID = "pll", DefaultValue = "9" } } });
            list.PropertyGroups.Add(new PropertyGroup { Name = "Memory", UniqueID = "mem.", Properties = {
                new PropertyEntry { Name = "Stack", UniqueID = "stack", DefaultValue = "0x400" } } });
            return list;
        }

        /// <summary>Runs the body on an STA thread with the editor shown in a form, as a host shows it.</summary>
        static void WithEditor(Action<SelectedPropertyListEditor> body)
        {
            Exception error = null;
            // WinForms controls need a single-threaded apartment, so the body runs on a new thread
            // that is set to STA before it starts. Any exception is kept in a local because xunit
            // only sees failures thrown on its own thread.
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new Form())
                    {
                        var editor = new SelectedPropertyListEditor { Dock = DockStyle.Fill };
                        form.Controls.Add(editor);
                        form.Show();
                        body(editor);
                        form.Close();
                    }
                }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            // ExceptionDispatchInfo rethrows the captured exception with its original stack trace,
            // so an assertion failing inside the body reports as this test's own failure.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Reads a private instance field by name. If no such field exists, GetField returns null
        /// and the GetValue call throws.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static IEnumerable<Control> All(Control parent)
        {
            // Depth-first flattening of the control tree: each child comes before its own
            // descendants.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void AddedValuesLandInCopiesOfTheirCatalogueGroups()
        {
            WithEditor(editor =>
            {
                // Before AvailableProperties is set, no catalogue entry can match the value, so
                // adding yields null.
                Assert.Null(editor.AddSelectedPropertyValue("9"));
                var catalogue = Catalogue();
                editor.AvailableProperties = catalogue;

                var events = new List<string>();
                // Appends True when the sender is a PropertyListEditor, so the expected event list
                // also checks the type of the sender passed with group events.
                editor.SelectedListPropertyGroupAdded += (s, g) => events.Add("group+ " + g.UniqueID + (s is PropertyListEditor));
                editor.SelectedListPropertyEntryAdded += (s, e, v) => events.Add("entry+ " + e.UniqueID + "=" + v);
                editor.SelectedListPropertyEntryDeleted += (s, e, v) => events.Add("entry- " + e.UniqueID + "=" + v);
                editor.SelectedListPropertyGroupDeleted += (s, g) => events.Add("group- " + g.UniqueID);
                editor.SelectedListPropertyChanged += (s, e, v) => events.Add("changed " + e.UniqueID + "=" + v);

                // Adding returns the very catalogue entry whose default equals the value. Adding
                // "9" first creates the clk. group with pll, so hse is later appended behind it,
                // giving the order pll, hse.
                Assert.Same(catalogue.PropertyGroups[0].Properties[1], editor.AddSelectedPropertyValue("9"));
                Assert.Same(catalogue.PropertyGroups[1].Properties[0], editor.AddSelectedPropertyValue("0x400"));
                editor.AddSelectedPropertyValue("8000000");
                Assert.Null(editor.AddSelectedPropertyValue("nothing"));

                var selected = editor.SelectedProperties;
                Assert.Equal(new[] { "clk.", "mem." }, selected.PropertyGroups.Select(g => g.UniqueID));
                Assert.Equal(new[] { "pll", "hse" }, selected.PropertyGroups[0].Properties.Select(e => e.UniqueID));
                // The selected side holds a copy of the group, and the catalogue still has both
                // entries, so selecting does not move entries out of the catalogue.
                Assert.NotSame(catalogue.PropertyGroups[0], selected.PropertyGroups[0]);
                Assert.Equal(2, catalogue.PropertyGroups[0].Properties.Count);
                // Plain values are keyed by entry id alone. The prefixed variant joins group id
                // and entry id, for example "mem." plus "stack" gives "mem.stack".
                Assert.Equal(new Dictionary<string, string> { { "pll", "9" }, { "hse", "8000000" }, { "stack", "0x400" } }, editor.GetSelectedPropertiesValues());
                Assert.Equal(new Dictionary<string, string> { { "clk.pll", "9" }, { "clk.hse", "8000000" }, { "mem.stack", "0x400" } }, editor.GetSelectedPropertiesValuesWithPrefixes());

                // InstantSearchBox derives from TextBox, so it is excluded explicitly. Editing the
                // stack box raises the changed event with the new text.
                var box = All(editor).OfType<TextBox>().First(t => t.Text == "0x400" && !(t is InstantSearchBox));
                box.Text = "0x800";
                // Removal takes prefixed ids, and an unknown id raises no event. Removing the last
                // entry of mem. also deletes the group, and the entry-deleted event carries the
                // edited value 0x800.
                editor.RemoveSelectedPropertyValue("unknown");
                editor.RemoveSelectedPropertyValue("clk.pll");
                editor.RemoveSelectedPropertyValue("mem.stack");
                Assert.Equal(new Dictionary<string, string> { { "hse", "8000000" } }, editor.GetSelectedPropertiesValues());
                Assert.Equal(new[] { "group+ clk.True", "entry+ pll=9", "group+ mem.True", "entry+ stack=0x400", "entry+ hse=8000000",
                    "changed stack=0x800", "entry- pll=9", "entry- stack=0x800", "group- mem." }, events);
            });
        }

        [Fact]
        public void SearchHidesNonMatchingGroupsAndDroppedEntriesAreSelected()
        {
            WithEditor(editor =>
            {
                editor.AvailableProperties = Catalogue();
                // The search text starts empty, and the available side has no TextBox at all; only
                // the selected side gets editable value boxes.
                var search = Field<InstantSearchBox>(editor, "txtSearch");
                var available = Field<DummyPropertyListEditor>(editor, "dpleAvailable");
                Func<string, bool> shown = name => All(available).OfType<Label>().Single(l => l.Text == name).Visible;
                Assert.Equal("", search.SearchText);
                Assert.Empty(All(available).OfType<TextBox>());

                // Matching ignores case and also looks at entry names: "stACK" matches the Stack
                // entry, so only Memory stays visible. "clo" matches the Clock group name, and
                // empty text shows every group.
                search.Text = "stACK";
                Assert.Equal("stACK", search.SearchText);
                Assert.False(shown("Clock"));
                Assert.True(shown("Memory"));
                search.Text = "clo";
                Assert.True(shown("Clock"));
                Assert.False(shown("Memory"));
                search.Text = "";
                Assert.True(shown("Clock") && shown("Memory"));

                var selected = Field<PropertyListEditor>(editor, "pleSelected");
                var catalogue = available.Properties;
                // A drop payload is a Tuple of group and entry. The drag handlers are protected,
                // so they are invoked through reflection on Control. OnDragEnter offers Copy, and
                // OnDragDrop adds the entry under its group's prefix while the catalogue group
                // keeps its single entry.
                var data = new DataObject(Tuple.Create(catalogue.PropertyGroups[1], catalogue.PropertyGroups[1].Properties[0]));
                var drop = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
                typeof(Control).GetMethod("OnDragEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(selected, new object[] { drop });
                Assert.Equal(DragDropEffects.Copy, drop.Effect);
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(selected, new object[] { drop });
                Assert.Equal(new Dictionary<string, string> { { "mem.stack", "0x400" } }, editor.GetSelectedPropertiesValuesWithPrefixes());
                Assert.Single(catalogue.PropertyGroups[1].Properties);
            });
        }
    }
}

/*
 * Loads a PropertyList catalogue from an XML file, selects the catalogue values named on the
 * command line in a SelectedPropertyListEditor, and prints the selected values with prefixes both
 * at start and when the window closes. An optional timer closes the window by itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using BSPEngine;

namespace BSPEngineExample
{
    /// <summary>
    /// Plays a host of the selected-property editor: the catalogue comes from an XML file, the
    /// selected list starts with the values given.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// WinForms drag and drop uses OLE, which needs a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            int closeAfter = 0;
            // The option is only recognised as the first two arguments; "--close-after 5 cat.xml
            // A" gives 5 seconds and leaves ["cat.xml", "A"].
            if (args.Length > 1 && args[0] == "--close-after")
            {
                closeAfter = int.Parse(args[1]);
                args = args.Skip(2).ToArray();
            }
            if (args.Length < 1)
            {
                Console.WriteLine("usage: BSPEngineExample.exe [--close-after SECONDS] catalogue.xml [value ...]");
                return 1;
            }

            PropertyList catalogue;
            using (var file = File.OpenRead(args[0]))
                catalogue = (PropertyList)new XmlSerializer(typeof(PropertyList)).Deserialize(file);

            // The catalogue is set in the initializer, before the loop below looks values up in
            // it.
            var editor = new SelectedPropertyListEditor { Dock = DockStyle.Fill, AvailableProperties = catalogue };
            for (int i = 1; i < args.Length; i++)
                if (editor.AddSelectedPropertyValue(args[i]) == null)
                    Console.WriteLine("not in the catalogue: " + args[i]);
            Print("selected at start:", editor);

            // The form takes the editor's size before docking makes the editor fill the form.
            var form = new Form { Text = "Selected properties", ClientSize = editor.Size };
            form.Controls.Add(editor);
            form.FormClosed += (s, e) => Print("selected at close:", editor);
            if (closeAfter > 0)
            {
                // Tick is in milliseconds; a value of 0 or less leaves the window open until
                // closed by hand.
                var timer = new Timer { Interval = closeAfter * 1000 };
                timer.Tick += (s, e) => form.Close();
                timer.Start();
            }
            Application.Run(form);
            return 0;
        }

        static void Print(string title, SelectedPropertyListEditor editor)
        {
            Console.WriteLine(title);
            foreach (var kv in editor.GetSelectedPropertiesValuesWithPrefixes())
                Console.WriteLine("  {0}={1}", kv.Key, kv.Value);
        }
    }
}

/*
 * A settings editor exposes a Windows Forms control and a string key/value configuration; the
 * derived interface adds a change event.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BSPEngine
{
    public interface ICustomBSPConfigurator
    {
        Control Control { get; }
        Dictionary<string, string> Configuration { get; set; }
    }
    public interface ICustomBSPConfigurator2 : ICustomBSPConfigurator
    {
        event System.EventHandler SettingsChanged;
    }
}

// Stand-in of Visual Studio's editor objects: a text buffer, its event connection point, the
// method-tip window and the font/colour services, as far as the language service uses them.
// Not a part of the product.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using HarmonyLib;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace VisualStudioStandIn
{
    /// <summary>
    /// A file's name and lines behind IVsTextLines, IVsTextColorState, IConnectionPointContainer,
    /// IVsUserData (the file name as the buffer's moniker) and IVsExpansion.
    /// </summary>
    public class TextBufferModel : Model
    {
        public readonly List<string> Lines;
        public readonly ConnectionPointModel Events = new ConnectionPointModel();

        public TextBufferModel(string fileName, string text)
            : base(typeof(IVsTextLines), typeof(IVsTextColorState), typeof(IConnectionPointContainer), typeof(IVsUserData), typeof(IVsExpansion))
        {
            Name = fileName;
            Lines = new List<string>(text.Replace("\r\n", "\n").Split('\n'));
        }

        public static TextBufferModel FromFile(string path)
        {
            return new TextBufferModel(Path.GetFullPath(path), File.ReadAllText(path));
        }

        public string Text
        {
            get { return string.Join("\n", Lines); }
        }

        public int GetLineCount(out int count)
        {
            count = Lines.Count;
            return VSConstants.S_OK;
        }

        public int GetLengthOfLine(int line, out int length)
        {
            length = Lines[line].Length;
            return VSConstants.S_OK;
        }

        public int GetLastLineIndex(out int line, out int index)
        {
            line = Lines.Count - 1;
            index = Lines[line].Length;
            return VSConstants.S_OK;
        }

        public int GetLineText(int startLine, int startIndex, int endLine, int endIndex, out string text)
        {
            int start = Offset(startLine, startIndex);
            text = Text.Substring(start, Offset(endLine, endIndex) - start);
            return VSConstants.S_OK;
        }

        int Offset(int line, int index)
        {
            int offset = index;
            for (int i = 0; i < line; i++)
                offset += Lines[i].Length + 1;
            return offset;
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint point)
        {
            point = Events.As<IConnectionPoint>();
        }

        public int GetData(ref Guid key, out object data)
        {
            data = key == typeof(IVsUserData).GUID || key == VSConstants.VsTextBufferUserDataGuid.VsBufferMoniker_guid ? Name : null;
            return data != null ? VSConstants.S_OK : VSConstants.E_FAIL;
        }

        public int ReColorizeLines(int top, int bottom)
        {
            return VSConstants.S_OK;
        }
    }

    /// <summary>Holds the sinks advised to a buffer's events; cookies start at 1.</summary>
    public class ConnectionPointModel : Model
    {
        public readonly Dictionary<uint, object> Sinks = new Dictionary<uint, object>();
        uint _LastCookie;

        public ConnectionPointModel() : base(typeof(IConnectionPoint))
        {
        }

        public void Advise(object sink, out uint cookie)
        {
            cookie = ++_LastCookie;
            Sinks[cookie] = sink;
        }

        public void Unadvise(uint cookie)
        {
            Sinks.Remove(cookie);
        }
    }

    /// <summary>The method-tip window the framework asks Package.CreateInstance for; shows nothing.</summary>
    public class MethodTipWindowModel : Model
    {
        public MethodTipWindowModel() : base(typeof(IVsMethodTipWindow))
        {
        }

        public int SetMethodData(IVsMethodData data)
        {
            return VSConstants.S_OK;
        }
    }

    /// <summary>
    /// The host's DTE version, font/colour storage and cache manager. The storage knows the items
    /// named in Known; ClearedCategories records each cache clear.
    /// </summary>
    public class FontAndColorModel : Model
    {
        public readonly List<string> Known = new List<string>();
        public readonly List<Guid> ClearedCategories = new List<Guid>();
        public string Version { get; set; }

        public FontAndColorModel() : base(typeof(EnvDTE.DTE), typeof(IVsFontAndColorStorage), typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider), typeof(IVsFontAndColorCacheManager))
        {
            Version = "9.0";
        }

        public int OpenCategory(ref Guid category, uint flags)
        {
            return VSConstants.S_OK;
        }

        public int GetItem(string name, ColorableItemInfo[] info)
        {
            return Known.Contains(name) ? VSConstants.S_OK : VSConstants.E_FAIL;
        }

        public int CloseCategory()
        {
            return VSConstants.S_OK;
        }

        public int QueryService(ref Guid service, ref Guid iid, out IntPtr cacheManager)
        {
            cacheManager = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(Proxy);
            return VSConstants.S_OK;
        }

        public int ClearCache(ref Guid category)
        {
            ClearedCategories.Add(category);
            return VSConstants.S_OK;
        }

        /// <summary>Registers this model as the site's DTE, font/colour storage and OLE service provider.</summary>
        public void AddTo(System.ComponentModel.Design.IServiceContainer site)
        {
            site.AddService(typeof(EnvDTE.DTE), Proxy);
            site.AddService(typeof(IVsFontAndColorStorage), Proxy);
            site.AddService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider), Proxy);
        }
    }

    /// <summary>
    /// Mono can't create Visual Studio's COM method-tip window: a prefix on Package.CreateInstance
    /// hands out a MethodTipWindowModel for it instead.
    /// </summary>
    public static class EditorPatches
    {
        static Harmony _Harmony;

        public static void Install()
        {
            if (_Harmony != null)
                return;
            _Harmony = new Harmony("VisualStudioStandIn.Editor");
            MethodInfo create = typeof(Microsoft.VisualStudio.Shell.Package).GetMethod("CreateInstance", new[] { typeof(Guid).MakeByRefType(), typeof(Guid).MakeByRefType(), typeof(Type) });
            _Harmony.Patch(create, prefix: new HarmonyMethod(typeof(EditorPatches), nameof(CreateInstancePrefix)));
        }

        static bool CreateInstancePrefix(Type type, ref object __result)
        {
            if (type != typeof(IVsMethodTipWindow))
                return true;
            __result = new MethodTipWindowModel().Proxy;
            return false;
        }
    }
}

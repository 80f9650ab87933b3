using System;
using System.Collections.Generic;

namespace VisualGDB.VSPackage
{
    public static class DebugServiceHelper
    {
        /// <summary>
        /// Takes the engine and port-supplier GUIDs from the project properties "DebugEngineGuid" and
        /// "PortSupplierGuid" (a GUID whose property is absent stays as passed in) and returns the
        /// engine's option string, "EngineOptions" ("" when absent).
        /// </summary>
        public static string GetEngineOptionsForProject(IDictionary<string, string> projectProperties, ref Guid debugEngineGuid, ref Guid portSupplierGuid)
        {
            string value;
            if (projectProperties.TryGetValue("DebugEngineGuid", out value))
                debugEngineGuid = new Guid(value);
            if (projectProperties.TryGetValue("PortSupplierGuid", out value))
                portSupplierGuid = new Guid(value);
            return projectProperties.TryGetValue("EngineOptions", out value) ? value : "";
        }
    }
}

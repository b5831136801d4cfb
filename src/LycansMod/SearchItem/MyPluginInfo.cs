/*
 * Fills the assembly's title, product, version and file version from the MyPluginInfo constants,
 * so the compiled metadata and these constants come from one place.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Runtime.InteropServices;
using BepInEx;
using BepInEx.Logging;

[assembly: AssemblyTitle(LycansMod.SearchItem.MyPluginInfo.PLUGIN_NAME)]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct(LycansMod.SearchItem.MyPluginInfo.PLUGIN_NAME)]
[assembly: AssemblyCopyright("Copyright ©  2026")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion(LycansMod.SearchItem.MyPluginInfo.PLUGIN_VERSION)]
[assembly: AssemblyFileVersion(LycansMod.SearchItem.MyPluginInfo.PLUGIN_VERSION)]
[assembly: ComVisible(false)]
[assembly: Guid("f8a28070-081d-4951-8290-793ab1c8fe47")]

namespace LycansMod.SearchItem
{
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "LycansMod.SearchItem";
        public const string PLUGIN_NAME = "LycansMod.SearchItem";
        /// <summary>
        /// This feeds both AssemblyVersion and AssemblyFileVersion, so it has to stay a dotted
        /// numeric version string for the build to accept it.
        /// </summary>
        public const string PLUGIN_VERSION = "1.0.0";
    }
}

/*
 * A singleton that finds plugins once, when the class is first used. It scans the Plugins folder
 * under the app base directory and loads matching assemblies. It then creates and initialises
 * every non-abstract type that lists IPlugin among its interfaces. GetPlugins hands out that list,
 * and the other getters filter it by plugin type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Welrera.Retail.Common {
    public class PluginManager {
        /// <summary>
        /// Built during type initialisation, so LoadPlugins runs once per AppDomain, before any
        /// getter returns.
        /// </summary>
        public static readonly PluginManager Instance = new PluginManager();
        List<IPlugin> plugins = new List<IPlugin> ();
        private PluginManager () {
            plugins = LoadPlugins ();
        }

        public List<IPlugin> GetPlugins () {
            // Returns the internal list itself, so a caller that changes it changes what every
            // later caller sees.
            return plugins;
        }

        public IPlugin GetMainPlugin () {
            // Returns the first Main plugin in load order, or null when none was loaded.
            var mainPlugin = plugins.Find (p => p.Type == PluginType.Main);
            return mainPlugin;
        }

        public List<IPlugin> GetHeaderViewPlugins () {
            // Keeps every plugin whose type is not View, including the main plugin, sorted
            // ascending by Index. OrderBy is stable, so plugins with equal Index stay in load
            // order.
            var lst = plugins.FindAll (p => p.Type != PluginType.View).OrderBy (p => p.Index).ToList ();
            return lst;
        }

        private List<IPlugin> LoadPlugins () {
            List<IPlugin> lstPlugin = new List<IPlugin> ();
            var pluginPath = string.Format ("{0}Plugins", AppDomain.CurrentDomain.BaseDirectory);
            // Subfolders are searched too, and only assemblies matching the
            // Welrera.Retail.*Plugin.dll pattern are loaded.
            var files = System.IO.Directory.GetFiles (pluginPath, "Welrera.Retail.*Plugin.dll", SearchOption.AllDirectories);
            if (files != null && files.Any ()) {
                foreach (var file in files) {
                    try {
                        var assembly = Assembly.LoadFrom (file);
                        if (assembly == null)
                            continue;
                        var types = assembly.GetTypes ();
                        foreach (Type type in types) {
                            var interfaces = type.GetInterfaces ();
                            if (interfaces.Count () < 1)
                                continue;
                            var isOK = false;
                            foreach (var myInterface in interfaces) {
                                if (myInterface == typeof (IPlugin)) {
                                    isOK = true;
                                }
                            }
                            // Activator.CreateInstance needs a public parameterless constructor.
                            // Init is called before the plugin joins the list.
                            if (isOK && !type.IsAbstract) {
                                IPlugin plugin = Activator.CreateInstance (type) as IPlugin;
                                plugin.Init ();
                                lstPlugin.Add (plugin);
                            }
                        }
                    } catch (Exception ex) {
                        // An exception from one file skips that file's remaining types but not
                        // later files. Plugins already added from that file stay in the list.
                        Loger.WriteErrorLog ("获取插件失败-" + ex);
                    }
                }
            }
            return lstPlugin;
        }
    }
}

/*
 * Finds upgrade plugins by loading every assembly in a folder whose name matches
 * Welrera.Retail.*Upgrade.dll. It creates one instance of each non-abstract type implementing
 * IUpgrade through its parameterless constructor. A failure inside a file skips the rest of that
 * file rather than aborting the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Welrera.Retail.Common
{
    /// <summary>
    /// 升级业务管理器
    /// </summary>
    public class UpgradeManager
    {
        public static readonly UpgradeManager Instance =new UpgradeManager();
        /// <summary>
        /// 获取程序集列表
        /// </summary>
        /// <returns></returns>
        public List<IUpgrade> GetPlugins(string filepath)
        {
            List<IUpgrade> upgradePlugins = new List<IUpgrade>();
            // Searches only the top level of filepath; a missing directory throws here, outside
            // the per-file try.
            var files = Directory.GetFiles(filepath, "Welrera.Retail.*Upgrade.dll");

            if (files !=null && files.Any() )
            {
                
                foreach (var file in files)
                {
                    try
                    {
                        // Loaded assemblies stay in the AppDomain and are not unloaded afterwards.
                        Assembly assembly = Assembly.LoadFrom(file);
                        //如果程序集不存在
                        if(assembly ==null) continue;
                        // GetTypes throws ReflectionTypeLoadException if any type cannot load; the
                        // catch then skips the whole file.
                        Type[] types = assembly.GetTypes();

                        foreach (var type in types)
                        {
                            var interfaces = type.GetInterfaces();
                            if (interfaces.Count() <1)
                            {
                                continue;
                            }

                            bool is_parent = false;
                            // GetInterfaces includes interfaces inherited through base types, so
                            // subclasses of an implementer also qualify.
                            foreach (var it in interfaces)
                            {
                                if (it ==typeof(IUpgrade))
                                {
                                    is_parent = true;
                                }
                            }

                            // Interfaces that extend IUpgrade are abstract and are therefore
                            // excluded.
                            if (is_parent && !type.IsAbstract)
                            {
                                // A type without a public parameterless constructor throws here.
                                // Plugins already added stay in the list, but the remaining types
                                // in that file are skipped.
                                IUpgrade upgrade = (IUpgrade)Activator.CreateInstance(type);
                                upgradePlugins.Add(upgrade);
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }

            }
            // An empty list means no matching file or type was found, or all of them failed.
            return upgradePlugins;
        }
    }
}

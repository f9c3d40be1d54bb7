/*
 * Scans the types of the assembly that Assembly.GetCallingAssembly returns for classes that
 * implement ISync, and creates one instance of each through its parameterless constructor. This
 * runs once, in the static constructor. IncrementSync runs every instance's IncrementSync a single
 * time, on the caller's thread, in the order the types were found. StartIncrementSync instead
 * gives each instance its own SyncThread, which loops in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welrera.Retail.Services.Core.Impl.Syncs;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core
{
    public static class SyncManager
    {
        private static List<ISync> syncs;
        private static List<SyncThread> threads;
        static SyncManager()
        {
            syncs = new List<ISync>();
            threads = new List<SyncThread>();
            Loading();
        }

        public static void IncrementSync()
        {
            foreach (ISync item in syncs)
            {
                item.IncrementSync();
            }
        }

        public static void StartIncrementSync()
        {
            foreach (ISync item in syncs)
            {
                SyncThread st = new SyncThread(item);
                threads.Add(st);
            }
        }

        private static void Loading()
        {
            Assembly asm = Assembly.GetCallingAssembly();
            if (asm == null)
            {
                return;
            }
            // 获取类型
            Type[] types = asm.GetTypes();
            
            foreach (Type type in types)
            {
                Type[] inters = type.GetInterfaces();
                if (inters.Count() < 1)
                {
                    continue;
                }

                foreach (Type inter in inters)
                {
                    if (inter == typeof(ISync))
                    {
                        InitSync(type);
                        break;
                    }
                }
            }
        }

        private static void InitSync(Type type)
        {
            // Each type needs a public parameterless constructor, or Activator throws here inside
            // the static constructor, and the first use of SyncManager then fails with
            // TypeInitializationException.
            ISync isnc = (ISync)Activator.CreateInstance(type);
            syncs.Add(isnc);
        }


    }

}

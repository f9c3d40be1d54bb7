/*
 * Holds a message token for MvvmLight messaging. It also holds a helper that copies every file
 * under a chosen folder into the parent of the application base directory, keeping relative paths.
 * MoveFile first collects the files into a static list by recursion, then copies each one. It
 * overwrites existing files and logs per-file errors without stopping.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 统一管理相关的消息
    /// </summary>
    public class MessengerHelper
    {
        //文本焦点。主要是用于快捷是的 按前 按后 后除键
        public const string TxtFocus = "Txt_Focus";
    }

    public class MoveFileHelper
    {
        /// <summary>
        /// Shared across all calls: GetAllFilesInDirectory appends to it, and nothing in this class
        /// clears it.
        /// </summary>
        public static List<System.IO.FileInfo> listFiles = new List<System.IO.FileInfo>(); //存储子文件夹及文件路径  
        public static void MoveFile(string loadDir)
        {
            System.IO.DirectoryInfo slectedDirectory = new System.IO.DirectoryInfo(loadDir);//要加载的文件夹
            System.IO.DirectoryInfo currentDirectory = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent;//当前目录
            GetAllFilesInDirectory(slectedDirectory.FullName);
            foreach (var item in listFiles)
            {
                // Maps the path by text replacement, so <loadDir>\sub\a.dll becomes <parent of
                // base dir>\sub\a.dll.
                var destpath = new System.IO.FileInfo(item.FullName.Replace(slectedDirectory.FullName, currentDirectory.FullName));
                if (!System.IO.Directory.Exists(destpath.DirectoryName))
                {
                    System.IO.Directory.CreateDirectory(destpath.DirectoryName);
                }
                try
                {
                    System.IO.File.Copy(item.FullName, destpath.FullName, true);
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("move 文件出错：", ex);
                    Loger.WriteErrorLog("文件路径：" + item.FullName);
                }
            }

        }

        /// <summary>
        /// 获取指定文件夹下所有子文件夹和文件  
        /// </summary>  
        /// <param name="strDirectory"></param>  
        /// <returns></returns>  
        public static List<System.IO.FileInfo> GetAllFilesInDirectory(string strDirectory)
        {
            System.IO.DirectoryInfo thisFolder = new System.IO.DirectoryInfo(strDirectory);
            System.IO.DirectoryInfo[] directoryArray = thisFolder.GetDirectories();
            System.IO.FileInfo[] fileArray = thisFolder.GetFiles();
            if (fileArray.Length > 0)
                listFiles.AddRange(fileArray);
            //遍历子文件夹  
            foreach (System.IO.DirectoryInfo dirInfo in directoryArray)
            {
                // Works depth-first, adding a folder's own files before those of its subfolders.
                // The return value is the shared list, not just this folder's files.
                GetAllFilesInDirectory(dirInfo.FullName);
            }
            return listFiles;
        }
    }
}

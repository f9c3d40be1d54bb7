/*
 * Makes sure the working database exists before the app uses it by moving the seed database into
 * place on first run; it shows a message and returns false when that can't happen.
 */
using System;
using System.IO;
using System.Windows;

namespace Welrera.Retail.Client.Init
{
    /// <summary>
    /// 数据初始化
    /// </summary>
    class DbInit
    {
        /// <summary>
        /// 数据初始化
        /// </summary>
        public static bool DataBaseInit()
        {
            // Both paths hang off the current directory, so starting the process from another
            // folder looks for the assets there.
            string dataBaseInitPath = Environment.CurrentDirectory + "\\assets\\BFRetailInit.db";
            string dataBasePath = Environment.CurrentDirectory + "\\assets\\BFRetail.db";

            try
            {
                if (!File.Exists(dataBasePath))
                {
                    if (File.Exists(dataBaseInitPath))
                    {
                        // The seed file is moved, not copied, so it is gone afterwards and later
                        // runs skip this branch because BFRetail.db exists.
                        File.Move(dataBaseInitPath, dataBasePath);
                    }
                    else
                    {
                        MessageBox.Show("初始化数据文件不存在。");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // File errors, such as denied access, end here and also return false.
                MessageBox.Show("初始化失败,请确认以管理员方式运行。" + ex.Message);
                return false;
            }

            return true;
        }
    }
}

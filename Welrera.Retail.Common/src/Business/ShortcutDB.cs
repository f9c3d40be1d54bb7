/*
 * Maintains the keyboard shortcut table BF_Shortcut. One method reads all rows, one restores every
 * row's display text from its default key, and one rebinds a single function. Each call opens its
 * own connection, and none of the queries filters by company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Utils;
using Dapper;

namespace Welrera.Retail.Common.Business
{
    /// <summary>
    /// 快捷键列表，只是一个简单列表的读取，所以直接放在公用dll中，没有使用到中间层
    /// </summary>
    public class ShortcutDB
    {
        /// <summary>
        /// 获取所有快捷键列表信息
        /// </summary>
        /// <returns></returns>
        public List<ShortcutEntity> GetAllShortcutEntity()
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Reads the whole table on every call with no caching, so UpdateKey changes
                    // appear on the next read.
                    var data = conn.Query<ShortcutEntity>(@"SELECT ID,DefaultKey,KeyBoard,FunctionName,CreateTime,KeyType,KeyTxt FROM BF_Shortcut")
                        .ToList();
                    return data;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 重置所有快捷键按钮
        /// </summary>
        /// <returns></returns>
        public bool ResetToDefaultKey()
        {
            bool result = true;
            // Order matters here. KeyBoard is cleared and KeyTxt copied from DefaultKey first; the
            // later statements then overwrite KeyTxt with display text for particular keys. For
            // example, DefaultKey Control+S ends with KeyTxt Ctrl+S. Running the copy last would
            // undo those overrides.
            string strSql = @"
update BF_Shortcut set KeyBoard=""""; 
update BF_Shortcut set KeyTxt=DefaultKey; 
update BF_Shortcut set KeyTxt=""空格"" where DefaultKey=""Space"";
update BF_Shortcut set KeyTxt=""Esc"" where DefaultKey=""Escape"";
update BF_Shortcut set KeyTxt=""*"" where DefaultKey=""Multiply"";
update BF_Shortcut set KeyTxt=""/"" where DefaultKey=""Divide"";
update BF_Shortcut set KeyTxt=""."" where DefaultKey=""Decimal"";
update BF_Shortcut set KeyTxt=""Ctrl+S"" where DefaultKey=""Control+S"";
update BF_Shortcut set KeyTxt=""Ctrl+Z"" where DefaultKey=""Control+Z"";
update BF_Shortcut set KeyTxt=""Ctrl+X"" where DefaultKey=""Control+X"";
update BF_Shortcut set KeyTxt=""Ctrl+F"" where DefaultKey=""Control+F""; 
update BF_Shortcut set KeyTxt=""Ctrl+D"" where DefaultKey=""Control+D"";
update BF_Shortcut set KeyTxt=""Ctrl+C"" where DefaultKey=""Control+C"";
update BF_Shortcut set KeyTxt=""Ctrl+Q"" where DefaultKey=""Control+Q"";
update BF_Shortcut set KeyTxt=""Ctrl+R"" where DefaultKey=""Control+R"";
update BF_Shortcut set KeyTxt=""Ctrl+A"" where DefaultKey=""Control+A"";
update BF_Shortcut set KeyTxt=""-"" where DefaultKey=""Subtract"";
update BF_Shortcut set KeyTxt=""+"" where DefaultKey=""Add"";";
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // True only when the reported affected-row count is positive, so an empty
                    // table gives false even though nothing failed.
                    result = conn.Execute(strSql) > 0;
                }
            }
            catch (Exception ex)
            {
                // The error is swallowed and turned into false here, whereas the other two methods
                // rethrow.
                result = false;
                Loger.WriteErrorLog(ex.Message, ex);
            }
            return result;
        }

        /// <summary>
        /// 更新快捷键
        /// </summary>
        /// <param name="funcationName"></param>
        /// <param name="keyBoard"></param>
        /// <param name="keyTxt"></param>
        /// <returns></returns>
        public bool UpdateKey(string funcationName, string keyBoard, string keyTxt)
        {
            // Rejects a missing function name or key without touching the database. keyTxt may be
            // empty or null and is written as given.
            if (string.IsNullOrEmpty(funcationName) || string.IsNullOrEmpty(keyBoard))
            {
                return false;
            }
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    var trans = conn.BeginTransaction(); //开始事物
                    // Every row with this FunctionName is updated, not just one.
                    var execInt = conn.Execute("UPDATE BF_Shortcut SET KeyBoard=@KeyBoard,KeyTxt=@KeyTxt WHERE FunctionName=@FunctionName",
                        new { KeyBoard = keyBoard, FunctionName = funcationName, KeyTxt = keyTxt }, transaction: trans);
                    // Zero affected rows means the function name is unknown. The transaction is
                    // rolled back and false returned, so the caller can tell this apart from
                    // success.
                    if (execInt == 0)
                    {
                        trans.Rollback();
                        return false;
                    }
                    else
                    {
                        trans.Commit();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }
    }
}

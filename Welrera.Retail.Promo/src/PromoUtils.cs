/*
 * Static helpers for promotions. VipUseCheck decides whether a promotion applies to a customer
 * under its member rule, and the comment helpers add or strip a single leading bracketed tag such
 * as "[X]" on remarks.
 */
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using System;
using System.Text.RegularExpressions;

namespace Welrera.Retail.Promo
{
    public class PromoUtils
    {
        /// <summary>
        /// Returns true for All and for any other value, hasVip for VipOnly and VipSum, and the
        /// opposite of hasVip for VipRemove. vipSum comes out true only for VipSum with a member
        /// present.
        /// </summary>
        public static Boolean VipUseCheck(Boolean hasVip, VipUseType vipUseType, out Boolean vipSum)
        {
            vipSum = false;
            if (vipUseType==VipUseType.All)
            {
                return true;
            }
            else if (vipUseType == VipUseType.VipOnly)
            {
                return hasVip;
            }
            else if (vipUseType == VipUseType.VipRemove)
            {
                return !hasVip;
            }
            else if (vipUseType == VipUseType.VipSum)
            {
                vipSum = hasVip;
                return hasVip;
            }
            else
            {
                return true;
            }
           
        }

        /// <summary>
        /// 给备注前加特定的前缀
        /// </summary>
        /// <param name="commentPrefix">要添加的前缀，不包含[]</param>
        /// <param name="oldComment">要添加前缀的备注原文</param>
        public static String AddCommentPrefix(String commentPrefix, String oldComment)
        {
            // A null or empty original leaves the body empty, so prefix "A" gives "[A] ".
            string comment = "";
            if (!string.IsNullOrEmpty(oldComment))
            {
                // A leading bracketed part is any text from a leading "[" through the first "]";
                // everything after it is kept as group 2.
                string match = @"^(\[[^\]]*\])([\s\S]*)";
                if (Regex.IsMatch(oldComment, match))
                {
                    // Only a tag at the very start is removed, and the new tag replaces it instead
                    // of stacking: prefix "A" on "[B] note" gives "[A] note".
                    comment = Regex.Match(oldComment, match).Groups[2].Value.Trim();
                }
                else
                {
                    comment = oldComment;
                }
            }
            // A blank prefix returns the body with no tag, and an original without a tag comes
            // back untrimmed.
            if (String.IsNullOrWhiteSpace(commentPrefix))
                return comment;
            else
                return String.Format("[{0}] {1}", commentPrefix, comment.Trim());
        }

        /// <summary>
        /// 删除备注中的前缀
        /// </summary>
        public static String DelCommentPrefix(String comment)
        {
            if (String.IsNullOrWhiteSpace(comment))
            {
                return comment;
            }
            string match = @"^(\[[^\]]*\])([\s\S]*)";
            if (Regex.IsMatch(comment, match))
            {
                // For example, "[B]  hi " returns "hi". Text whose bracket comes later, or after a
                // leading space, is returned unchanged.
                return Regex.Match(comment, match).Groups[2].Value.Trim();
            }
            else
            {
                return comment;
            }
        }
    }
}

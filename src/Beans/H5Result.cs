/*
 * Maps numeric error codes from the meeting service to Chinese messages for the user. A code that
 * is not listed has no message here.
 */
using System.Collections.Generic;

namespace SolmeBex.Beans
{
    public class H5Result
    {
        /// <summary>
        /// The dictionary is static and public, so all callers share one mutable table.
        /// </summary>
        public static Dictionary<int, string> dicErrorCode = new Dictionary<int, string>
        {
            { 100006, "主会场号不存在，请重新输入" },
            { 500001, "会议时间和别的会议冲突" },
            { 500002, "非法的会议时间！请重新选择" },
            { 500003, "请选择参会人员" },
            { 500007, "未选择云会议室" },
            { 500010, "没有预约会议权限" },
            { 500011, "会议已经召开，不能再修改会议属性" },
        };
    }
}

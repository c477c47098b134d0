// Stand-in for the host's global state that the plug-in reads and writes.
namespace Nova.Lct.Framework.Global
{
    public static class Global
    {
        /// <summary>
        /// 校准工具进程号，0 表示未启动
        /// </summary>
        public static int ImagequalityEditPID { get; set; }

        public static string CurrentLanguage { get; set; } = "zh-CN";

        public static bool ImagequityIsDemo { get; set; }
    }
}

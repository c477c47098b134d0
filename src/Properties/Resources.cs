/*
 * Supplies the button and title-bar images as new blank bitmaps, 50×24 for the buttons and 24×24
 * for the icons.
 */
using System.Drawing;

namespace ImagequalityEngine.Properties
{
    /// <summary>
    /// 界面图片资源：按钮开关与标题栏图标，均为空白占位图
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap btnopen
        {
            get { return Blank(50, 24); }
        }

        internal static Bitmap btnclose
        {
            get { return Blank(50, 24); }
        }

        internal static Bitmap tittlebar_icon_close_normal
        {
            get { return Blank(24, 24); }
        }

        internal static Bitmap tittlebar_icon_close_hover
        {
            get { return Blank(24, 24); }
        }

        internal static Bitmap tittlebar_icon_help_normal
        {
            get { return Blank(24, 24); }
        }

        internal static Bitmap tittlebar_icon_help_hover
        {
            get { return Blank(24, 24); }
        }

        /// <summary>
        /// Every property read allocates a fresh Bitmap, so each caller gets its own image and is
        /// responsible for disposing it.
        /// </summary>
        private static Bitmap Blank(int width, int height)
        {
            return new Bitmap(width, height);
        }
    }
}

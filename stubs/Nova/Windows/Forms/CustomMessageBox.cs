// Stand-in for the vendor's styled message boxes: shows the standard WinForms message box with the matching icon.
namespace Nova.Windows.Forms
{
    public enum MessageBoxIconType
    {
        Information,
        Warning,
        Pass,
        ERROR
    }

    public static class CustomMessageBox
    {
        public static System.Windows.Forms.DialogResult ShowCustomMessageBox(System.Windows.Forms.IWin32Window owner, string text,
            string caption, System.Windows.Forms.MessageBoxButtons buttons, MessageBoxIconType icon)
        {
            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, ToMessageBoxIcon(icon));
        }

        private static System.Windows.Forms.MessageBoxIcon ToMessageBoxIcon(MessageBoxIconType icon)
        {
            switch (icon)
            {
                case MessageBoxIconType.Warning:
                    return System.Windows.Forms.MessageBoxIcon.Warning;
                case MessageBoxIconType.ERROR:
                    return System.Windows.Forms.MessageBoxIcon.Error;
                default:
                    return System.Windows.Forms.MessageBoxIcon.Information;
            }
        }
    }

    /// <summary>
    /// The vendor's message box; src only names it in a using alias and calls none of its members.
    /// </summary>
    public static class MessageBox
    {
    }
}

// Stand-in for the vendor's progress window: a small borderless dialog with a message, a marquee bar and an optional Cancel button.
using System.Drawing;

namespace Nova.LCT.GigabitSystem.UI
{
    public class Form_ProcessingEx : System.Windows.Forms.Form
    {
        private readonly System.Windows.Forms.Label _label;
        private readonly System.Windows.Forms.ProgressBar _progressBar;
        private readonly System.Windows.Forms.Button _cancelButton;

        public Form_ProcessingEx()
        {
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 80);
            BackColor = Color.FromArgb(48, 48, 56);
            ForeColor = Color.White;

            _label = new System.Windows.Forms.Label();
            _label.AutoEllipsis = true;
            _label.Location = new Point(12, 10);
            _label.Size = new Size(296, 24);
            _label.TextAlign = ContentAlignment.MiddleLeft;

            _progressBar = new System.Windows.Forms.ProgressBar();
            _progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            _progressBar.MarqueeAnimationSpeed = 30;
            _progressBar.Location = new Point(12, 44);
            _progressBar.Size = new Size(296, 20);

            _cancelButton = new System.Windows.Forms.Button();
            _cancelButton.Text = "Cancel";
            _cancelButton.Location = new Point(233, 42);
            _cancelButton.Size = new Size(75, 24);
            _cancelButton.Visible = false;
            _cancelButton.Click += (sender, e) =>
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                Close();
            };

            Controls.Add(_label);
            Controls.Add(_progressBar);
            Controls.Add(_cancelButton);
        }

        /// <summary>
        /// Shows the Cancel button beside a shortened progress bar, or hides it.
        /// </summary>
        public bool IsShowCancelButton
        {
            set
            {
                _cancelButton.Visible = value;
                _progressBar.Width = value ? _cancelButton.Left - 8 - _progressBar.Left : 296;
            }
        }

        public string ProcessText
        {
            set { _label.Text = value; }
        }
    }
}

// Stand-in for the vendor's gradient panel and its captioned separator panel.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Nova.Control.Panel
{
    public class GradualColorPanel : System.Windows.Forms.Panel
    {
        public enum GradualType
        {
            TopToBottom,
            BottomToTop,
            LeftToRight,
            RightToLeft
        }

        private GradualType _colorGradualType = GradualType.TopToBottom;
        private Color _gradualStartColor = Color.White;
        private Color _gradualStopColor = Color.White;

        public GradualColorPanel()
        {
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor
                | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer
                | System.Windows.Forms.ControlStyles.ResizeRedraw, true);
        }

        public GradualType ColorGradualType
        {
            get { return _colorGradualType; }
            set
            {
                _colorGradualType = value;
                Invalidate();
            }
        }

        public Color GradualStartColor
        {
            get { return _gradualStartColor; }
            set
            {
                _gradualStartColor = value;
                Invalidate();
            }
        }

        public Color GradualStopColor
        {
            get { return _gradualStopColor; }
            set
            {
                _gradualStopColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The area filled with the gradient; the whole client area here.
        /// </summary>
        protected virtual Rectangle GradientBounds
        {
            get { return ClientRectangle; }
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Rectangle rect = GradientBounds;
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            float angle;
            switch (_colorGradualType)
            {
                case GradualType.BottomToTop:
                    angle = 270f;
                    break;
                case GradualType.LeftToRight:
                    angle = 0f;
                    break;
                case GradualType.RightToLeft:
                    angle = 180f;
                    break;
                default:
                    angle = 90f;
                    break;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, _gradualStartColor, _gradualStopColor, angle))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
        }
    }

    public class SeperatePanel : GradualColorPanel
    {
        private const int TextGap = 6;
        private int _seperateLineHeight = 1;

        public SeperatePanel()
        {
        }

        public int SeperateLineHeight
        {
            get { return _seperateLineHeight; }
            set
            {
                _seperateLineHeight = value < 0 ? 0 : value;
                Invalidate();
            }
        }

        /// <summary>
        /// The separator line: from after the caption to the right edge, centred vertically.
        /// </summary>
        protected override Rectangle GradientBounds
        {
            get
            {
                int left = TextWidth();
                int height = System.Math.Min(_seperateLineHeight, ClientSize.Height);
                return new Rectangle(left, (ClientSize.Height - height) / 2, ClientSize.Width - left, height);
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }
            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, TextWidth(), ClientSize.Height),
                ForeColor, System.Windows.Forms.TextFormatFlags.Left | System.Windows.Forms.TextFormatFlags.VerticalCenter
                | System.Windows.Forms.TextFormatFlags.NoPadding);
        }

        private int TextWidth()
        {
            if (string.IsNullOrEmpty(Text))
            {
                return 0;
            }
            System.Windows.Forms.TextFormatFlags flags = System.Windows.Forms.TextFormatFlags.NoPadding;
            return System.Windows.Forms.TextRenderer.MeasureText(Text, Font, Size.Empty, flags).Width + TextGap;
        }
    }
}

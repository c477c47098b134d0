// Stand-in for the vendor's styled button: a WinForms Button carrying the style properties the designer sets.
using System.Drawing;

namespace Nova.Control
{
    public class CrystalButton : System.Windows.Forms.Button
    {
        public CrystalButton()
        {
        }

        public Color BottonActivatedColor { get; set; }

        public Color ButtonBusyBorderColor { get; set; }

        public Color ButtonClickColor { get; set; }

        public Color ButtonFreeBorderColor { get; set; }

        public Color ButtonSelectedColor { get; set; }

        public int ButtonCornorRadius { get; set; }

        public bool IsButtonFoucs { get; set; }

        public int Transparency { get; set; }
    }
}

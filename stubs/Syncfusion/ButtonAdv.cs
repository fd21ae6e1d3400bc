// A plain stand-in for the licensed WinForms toolkit's ButtonAdv, over the standard Button: only the
// members the ImageProcessing designer sets.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public enum ButtonAppearance { Metro }

    public class ButtonAdv : Button
    {
        private ButtonAppearance appearance;

        /// <summary>Metro draws the button flat, without a border, in its BackColor.</summary>
        public ButtonAppearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value;
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0;
            }
        }

        /// <summary>The size the designer laid out before any touch scaling; kept as given.</summary>
        public Size BeforeTouchSize { get; set; }

        public bool IsBackStageButton { get; set; }

        /// <summary>Whether the system's visual style paints the button's background.</summary>
        public bool UseVisualStyle
        {
            get { return UseVisualStyleBackColor; }
            set { UseVisualStyleBackColor = value; }
        }
    }
}

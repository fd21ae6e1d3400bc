// A plain stand-in for the licensed WinForms toolkit's ToolStripEx and ToolStripPanelItem, over the
// standard ToolStrip: only the members the ImageProcessing designer sets.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum ToolStripBorderStyle { RoundedRectangle }

    public class ToolStripEx : ToolStrip
    {
        public enum ColorScheme { Black }

        public ToolStripBorderStyle BorderStyle { get; set; }

        /// <summary>A picture for the strip's caption; this stand-in draws no caption.</summary>
        public Image Image { get; set; }

        public ColorScheme OfficeColorScheme { get; set; }

        public bool ShowLauncher { get; set; }
    }

    /// <summary>A toolbar item that shows its own items, side by side, inside the strip that holds it.</summary>
    public class ToolStripPanelItem : ToolStripControlHost
    {
        public ToolStripPanelItem()
            : base(new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.None, CanOverflow = false })
        {
        }

        public ToolStripItemCollection Items
        {
            get { return ((ToolStrip)Control).Items; }
        }

        /// <summary>As wide as the items it shows.</summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            return Control.GetPreferredSize(constrainingSize);
        }

        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();
            Control.Size = Size;
        }

        /// <summary>When true the items sit on the holding strip's background.</summary>
        public bool Transparent
        {
            get { return Control.BackColor == Color.Transparent; }
            set { Control.BackColor = value ? Color.Transparent : SystemColors.Control; }
        }
    }
}

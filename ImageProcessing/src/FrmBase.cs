using System.Windows.Forms;

namespace ImageProcessing
{
	/// <summary>The base form of the ImageProcessing dialog: a plain Form.</summary>
	public class FrmBase : Form
	{
	}
}

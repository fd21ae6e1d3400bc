/*
 * Lays out the small WinForms dialogs the ImageProcessing dialog opens. DataForm stacks one
 * labelled control a row, moving a shared vertical cursor down with each field, so each subclass
 * adds its fields in its constructor and calls AddButtons last to place Aceptar and Cancelar and
 * size the form. PreviewForm puts a preview box first and redraws it whenever the caller sets
 * bitmapImage or a value changes. It runs the subclass's Apply on a fresh ImageHandler over that
 * bitmap. The public properties convert between the controls' values and the types the caller
 * uses.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ImageProcessing
{
	/// <summary>
	/// Base of the small dialogs the ImageProcessing dialog opens: one labelled field a row, then
	/// Aceptar (OK) and Cancelar (Cancel).
	/// </summary>
	public class DataForm : Form
	{
		/// <summary>
		/// The y of the next row, starting at a 12-pixel margin; AddButtons reads it, so any field
		/// added after AddButtons would fall below the buttons.
		/// </summary>
		private int top = 12;

		protected DataForm(string title)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// The label sits 3 pixels lower so its text lines up with the control, and every control
		/// starts at x 130 and is at least 160 wide; a control 20 pixels high added at top 12 moves
		/// the next row to 40.
		/// </summary>
		protected T Field<T>(string label, T control) where T : Control
		{
			Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
			control.Location = new Point(130, top);
			if (control.Width < 160)
				control.Width = 160;
			Controls.Add(control);
			top += control.Height + 8;
			return control;
		}

		protected NumericUpDown Number(string label, decimal minimum, decimal maximum, int decimals = 0)
		{
			// With decimals the arrows step by 0.1, so the gamma fields from 0.2 to 5 move in
			// tenths; whole-number fields step by 1.
			return Field(label, new NumericUpDown { Minimum = minimum, Maximum = maximum, DecimalPlaces = decimals, Increment = decimals > 0 ? 0.1m : 1 });
		}

		protected ComboBox List(string label, params object[] items)
		{
			ComboBox combo = Field(label, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
			combo.Items.AddRange(items);
			// Picks the first item so SelectedIndex is not -1 before the user chooses; an empty
			// item list makes this throw.
			combo.SelectedIndex = 0;
			return combo;
		}

		/// <summary>A button that shows a colour and opens the colour dialog to change it.</summary>
		protected Button ColorButton(string label, Color color)
		{
			Button button = Field(label, new Button { BackColor = color });
			button.Click += (s, e) =>
			{
				// The colour dialog opens on the button's current colour, and cancelling leaves
				// the button unchanged.
				using (ColorDialog dlg = new ColorDialog { Color = button.BackColor })
					if (dlg.ShowDialog(this) == DialogResult.OK)
						button.BackColor = dlg.Color;
			};
			return button;
		}

		/// <summary>Puts Aceptar and Cancelar under the last field and sizes the form to fit.</summary>
		protected void AddButtons()
		{
			Button ok = new Button { Text = "Aceptar", DialogResult = DialogResult.OK, Location = new Point(130, top + 4) };
			Button cancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel, Location = new Point(215, top + 4) };
			Controls.Add(ok);
			Controls.Add(cancel);
			// Enter and Esc now close the form with OK or Cancel, as each button carries its
			// DialogResult.
			AcceptButton = ok;
			CancelButton = cancel;
			// 302 wide is the 130 field column plus the 160 minimum width plus a 12-pixel margin;
			// the height leaves room under buttons placed 4 pixels below the last row.
			ClientSize = new Size(302, top + 40);
		}
	}

	/// <summary>A dialog whose preview shows the caller's thumbnail with the chosen values applied.</summary>
	public abstract class PreviewForm : DataForm
	{
		private readonly PictureBox preview = new PictureBox { Size = new Size(160, 120), SizeMode = PictureBoxSizeMode.Zoom };
		private Bitmap bitmap;

		protected PreviewForm(string title) : base(title)
		{
			// Added in the base constructor, so the preview is always the first row, above the
			// subclass's fields.
			Field("Vista previa", preview);
		}

		public Bitmap bitmapImage
		{
			get { return bitmap; }
			// Setting the bitmap redraws the preview at once with the values already shown.
			set { bitmap = value; UpdatePreview(); }
		}

		protected abstract void Apply(ImageHandler handler);

		protected void UpdatePreview()
		{
			// Value changes before bitmapImage is set only return here, so building the controls
			// draws nothing.
			if (bitmap == null)
				return;
			// Each redraw starts again from the caller's bitmap in a new handler, so changes do
			// not pile up between redraws.
			ImageHandler handler = new ImageHandler { CurrentBitmap = bitmap };
			Apply(handler);
			preview.Image = handler.CurrentBitmap;
		}
	}

	public class BrightnessForm : PreviewForm
	{
		public TrackBar trackBarBrightness = new TrackBar { Minimum = -255, Maximum = 255, TickFrequency = 51 };
		public TrackBar trackBarContrast = new TrackBar { Minimum = -100, Maximum = 100, TickFrequency = 20 };

		public BrightnessForm() : base("Brillo y contraste")
		{
			// The preview is rebuilt on every move of either bar.
			Field("Brillo", trackBarBrightness).ValueChanged += (s, e) => UpdatePreview();
			Field("Contraste", trackBarContrast).ValueChanged += (s, e) => UpdatePreview();
			AddButtons();
		}

		public int BrightnessValue
		{
			get { return trackBarBrightness.Value; }
			set { trackBarBrightness.Value = value; }
		}

		public int ContrastValue
		{
			get { return trackBarContrast.Value; }
			set { trackBarContrast.Value = value; }
		}

		protected override void Apply(ImageHandler handler)
		{
			// The preview applies brightness first and contrast to its result.
			handler.SetBrightness(BrightnessValue);
			handler.SetContrast(ContrastValue);
		}
	}

	public class GammaForm : PreviewForm
	{
		private readonly NumericUpDown red, green, blue;

		public GammaForm() : base("Gamma")
		{
			red = Number("Rojo", 0.2m, 5, 1);
			green = Number("Verde", 0.2m, 5, 1);
			blue = Number("Azul", 0.2m, 5, 1);
			foreach (NumericUpDown n in new[] { red, green, blue })
				n.ValueChanged += (s, e) => UpdatePreview();
			AddButtons();
		}

		/// <summary>
		/// The setters turn the double into a decimal; a value outside 0.2 to 5 makes the
		/// NumericUpDown throw.
		/// </summary>
		public double RedComponent { get { return (double)red.Value; } set { red.Value = (decimal)value; } }
		public double GreenComponent { get { return (double)green.Value; } set { green.Value = (decimal)value; } }
		public double BlueComponent { get { return (double)blue.Value; } set { blue.Value = (decimal)value; } }

		protected override void Apply(ImageHandler handler)
		{
			handler.SetGamma(RedComponent, GreenComponent, BlueComponent);
		}
	}

	/// <summary>The resize dialog: the image's new width and height.</summary>
	public class ResizeForm : DataForm
	{
		private readonly NumericUpDown width, height;

		public ResizeForm() : base("Cambiar tamaño")
		{
			width = Number("Ancho", 1, 20000);
			height = Number("Alto", 1, 20000);
			AddButtons();
		}

		/// <summary>
		/// The cast drops no fraction, since these fields have no decimal places.
		/// </summary>
		public int NewWidth { get { return (int)width.Value; } set { width.Value = value; } }
		public int NewHeight { get { return (int)height.Value; } set { height.Value = value; } }
	}

	public class CropForm : DataForm
	{
		private readonly NumericUpDown x, y, width, height;

		public CropForm() : base("Recortar")
		{
			x = Number("X", 0, 20000);
			y = Number("Y", 0, 20000);
			width = Number("Ancho", 1, 20000);
			height = Number("Alto", 1, 20000);
			AddButtons();
		}

		public int CropXPosition { get { return (int)x.Value; } set { x.Value = value; } }
		public int CropYPosition { get { return (int)y.Value; } set { y.Value = value; } }
		public int CropWidth { get { return (int)width.Value; } set { width.Value = value; } }
		public int CropHeight { get { return (int)height.Value; } set { height.Value = value; } }
	}

	/// <summary>A dialog that places something with its top-left corner at XPosition, YPosition.</summary>
	public class PlaceForm : DataForm
	{
		private readonly NumericUpDown x, y;

		/// <summary>
		/// X and Y become the first rows after the base rows; the subclass adds its own fields and
		/// then calls AddButtons.
		/// </summary>
		protected PlaceForm(string title) : base(title)
		{
			x = Number("X", 0, 20000);
			y = Number("Y", 0, 20000);
		}

		public int XPosition { get { return (int)x.Value; } set { x.Value = value; } }
		public int YPosition { get { return (int)y.Value; } set { y.Value = value; } }
	}

	public class InsertTextForm : PlaceForm
	{
		private static readonly FontStyle[] styles = { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Underline };
		private readonly TextBox text;
		private readonly ComboBox font, style;
		private readonly NumericUpDown size;
		private readonly Button color1, color2;

		public InsertTextForm() : base("Insertar texto")
		{
			text = Field("Texto", new TextBox());
			// The list holds the names of the installed font families, so DisplayTextFont returns
			// one of them.
			font = List("Fuente", FontFamily.Families.Select(f => f.Name).ToArray());
			font.SelectedItem = SystemFonts.DefaultFont.FontFamily.Name;
			size = Number("Tamaño", 4, 400);
			size.Value = 24;
			style = List("Estilo", "Normal", "Negrita", "Cursiva", "Subrayado");
			color1 = ColorButton("Color superior", Color.Black);
			color2 = ColorButton("Color inferior", Color.Black);
			AddButtons();
		}

		public string DisplayText { get { return text.Text; } set { text.Text = value; } }
		public string DisplayTextFont { get { return (string)font.SelectedItem; } set { font.SelectedItem = value; } }
		public int DisplayTextFontSize { get { return (int)size.Value; } set { size.Value = value; } }
		/// <summary>
		/// The styles array follows the order of the list's items (Normal, Negrita, Cursiva,
		/// Subrayado), so the index maps one to the other.
		/// </summary>
		public FontStyle DisplayTextFontStyle { get { return styles[style.SelectedIndex]; } set { style.SelectedIndex = Array.IndexOf(styles, value); } }
		public Color DisplayTextForeColor1 { get { return color1.BackColor; } set { color1.BackColor = value; } }
		public Color DisplayTextForeColor2 { get { return color2.BackColor; } set { color2.BackColor = value; } }
	}

	public class InsertImageForm : PlaceForm
	{
		private readonly TextBox path;

		public InsertImageForm() : base("Insertar imagen")
		{
			path = Field("Archivo", new TextBox());
			// The empty label puts the browse button alone in the field column, under the file
			// box.
			Button browse = Field("", new Button { Text = "Examinar..." });
			browse.Click += (s, e) =>
			{
				using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Imágenes|*.bmp;*.gif;*.jpg;*.jpeg;*.png" })
					if (dlg.ShowDialog(this) == DialogResult.OK)
						path.Text = dlg.FileName;
			};
			AddButtons();
		}

		public string DisplayImagePath { get { return path.Text; } set { path.Text = value; } }
	}

	public class InsertShapeForm : PlaceForm
	{
		private readonly ComboBox shape;
		private readonly NumericUpDown width, height;
		private readonly Button color;

		public InsertShapeForm() : base("Insertar forma")
		{
			shape = List("Forma", "Rectángulo", "Elipse", "Línea");
			width = Number("Ancho", 1, 20000);
			height = Number("Alto", 1, 20000);
			// The shape starts at 50 by 50.
			width.Value = height.Value = 50;
			color = ColorButton("Color", Color.Red);
			AddButtons();
		}

		/// <summary>
		/// The cast only holds while the list's items keep the order of ShapeTypes: Rectangle,
		/// Ellipse, Line.
		/// </summary>
		public ImageHandler.ShapeTypes ShapeType { get { return (ImageHandler.ShapeTypes)shape.SelectedIndex; } set { shape.SelectedIndex = (int)value; } }
		public int ShapeWidth { get { return (int)width.Value; } set { width.Value = value; } }
		public int ShapeHeight { get { return (int)height.Value; } set { height.Value = value; } }
		public Color ShapeColor { get { return color.BackColor; } set { color.BackColor = value; } }
	}
}

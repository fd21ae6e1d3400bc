using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace ImageProcessing
{
	/// <summary>
	/// The image logic of the ImageProcessing dialog: the bitmap being edited and the one kept
	/// before the last edit. Every edit puts a new bitmap in CurrentBitmap, so the bitmap a caller
	/// hands in is never changed.
	/// </summary>
	public class ImageHandler
	{
		public enum ColorFilterTypes { Red, Green, Blue, Yellow, Brown, Pink, Orange, Violet, LightSkyBlue, ForestGreen }

		public enum ShapeTypes { Rectangle, Ellipse, Line }

		private Bitmap previousBitmap;
		private Bitmap bitmapBeforeCropArea;

		public Bitmap CurrentBitmap { get; set; }

		/// <summary>Keeps the bitmap as it is now, before an edit, for Undo.</summary>
		public void RestorePrevious()
		{
			previousBitmap = new Bitmap(CurrentBitmap);
		}

		/// <summary>Brings back the bitmap RestorePrevious kept before the last edit.</summary>
		public void Undo()
		{
			if (previousBitmap == null)
				return;
			CurrentBitmap = previousBitmap;
			previousBitmap = null;
		}

		/// <summary>Adds value (-255 to 255) to each colour channel.</summary>
		public void SetBrightness(int value)
		{
			MapChannels(c => c + value);
		}

		/// <summary>Spreads (value &gt; 0, up to 100) or narrows (value &lt; 0, down to -100) the channels around mid grey.</summary>
		public void SetContrast(int value)
		{
			double factor = Math.Pow((100.0 + value) / 100.0, 2);
			MapChannels(c => (int)Math.Round(((c / 255.0 - 0.5) * factor + 0.5) * 255));
		}

		/// <summary>Gamma correction per channel; 1 leaves a channel unchanged, above 1 lightens it.</summary>
		public void SetGamma(double red, double green, double blue)
		{
			Func<double, Func<int, int>> gamma = g => c => (int)Math.Round(255 * Math.Pow(c / 255.0, 1 / g));
			MapPixels(gamma(red), gamma(green), gamma(blue), null);
		}

		public void SetGrayscale()
		{
			MapPixels(null, null, null, (px, i) =>
				px[i] = px[i + 1] = px[i + 2] = (byte)Math.Round(0.114 * px[i] + 0.587 * px[i + 1] + 0.299 * px[i + 2]));
		}

		public void SetInvert()
		{
			MapChannels(c => 255 - c);
		}

		/// <summary>Passes each channel in the proportion the filter's colour holds of it, as a coloured glass would.</summary>
		public void SetColorFilter(ColorFilterTypes type)
		{
			Color filter = Color.FromName(type.ToString());
			MapPixels(c => c * filter.R / 255, c => c * filter.G / 255, c => c * filter.B / 255, null);
		}

		/// <summary>Sharpens with weight at the centre, -2 at the four sides, divided by weight - 8.</summary>
		public void SetSharpen(int weight)
		{
			Convolve(new[] { 0, -2, 0, -2, weight, -2, 0, -2, 0 }, weight - 8);
		}

		/// <summary>Averages each pixel with its eight neighbours, the pixel itself counting weight times.</summary>
		public void SetSmooth(int weight)
		{
			Convolve(new[] { 1, 1, 1, 1, weight, 1, 1, 1, 1 }, weight + 8);
		}

		/// <summary>Saves in the format the file's extension names (jpg, bmp, gif, png; png otherwise).</summary>
		public void SaveBitmap(string fileName)
		{
			ImageFormat format;
			switch (Path.GetExtension(fileName).ToLowerInvariant())
			{
				case ".jpg": case ".jpeg": format = ImageFormat.Jpeg; break;
				case ".bmp": format = ImageFormat.Bmp; break;
				case ".gif": format = ImageFormat.Gif; break;
				default: format = ImageFormat.Png; break;
			}
			CurrentBitmap.Save(fileName, format);
		}

		/// <summary>Paints the whole image white.</summary>
		public void ClearImage()
		{
			using (Graphics g = DrawOnCopy())
				g.Clear(Color.White);
		}

		public void Resize(int width, int height)
		{
			Bitmap resized = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(resized))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(CurrentBitmap, new Rectangle(0, 0, width, height));
			}
			CurrentBitmap = resized;
		}

		public void RotateFlip(RotateFlipType type)
		{
			// A clone: libgdiplus leaves a bitmap that a Graphics has drawn on unflipped.
			CurrentBitmap = (Bitmap)CurrentBitmap.Clone();
			CurrentBitmap.RotateFlip(type);
		}

		/// <summary>Outlines the crop rectangle on the image; Crop and RemoveCropAreaDraw work on the image without it.</summary>
		public void DrawOutCropArea(int x, int y, int width, int height)
		{
			bitmapBeforeCropArea = CurrentBitmap;
			using (Graphics g = DrawOnCopy())
			using (Pen pen = new Pen(Color.Red, 1) { DashStyle = DashStyle.Dash })
				g.DrawRectangle(pen, x, y, width - 1, height - 1);
		}

		/// <summary>Cuts the image, as it was before the outline, to the rectangle's part inside it.</summary>
		public void Crop(int x, int y, int width, int height)
		{
			Bitmap source = bitmapBeforeCropArea ?? CurrentBitmap;
			Rectangle area = Rectangle.Intersect(new Rectangle(x, y, width, height), new Rectangle(Point.Empty, source.Size));
			CurrentBitmap = source.Clone(area, PixelFormat.Format32bppArgb);
			bitmapBeforeCropArea = null;
		}

		public void RemoveCropAreaDraw()
		{
			if (bitmapBeforeCropArea != null)
				CurrentBitmap = bitmapBeforeCropArea;
			bitmapBeforeCropArea = null;
		}

		/// <summary>Writes text with its top-left corner at x, y, shaded from color1 at the top to color2 at the bottom.</summary>
		public void InsertText(string text, int x, int y, string fontName, int fontSize, FontStyle fontStyle, Color color1, Color color2)
		{
			using (Graphics g = DrawOnCopy())
			using (Font font = new Font(fontName, fontSize, fontStyle))
			{
				SizeF size = g.MeasureString(text, font);
				RectangleF area = new RectangleF(x, y, Math.Max(size.Width, 1), Math.Max(size.Height, 1));
				using (Brush brush = new LinearGradientBrush(area, color1, color2, LinearGradientMode.Vertical))
					g.DrawString(text, font, brush, x, y);
			}
		}

		/// <summary>Draws the picture in the file at its own size, its top-left corner at x, y.</summary>
		public void InsertImage(string path, int x, int y)
		{
			using (Image image = Image.FromFile(path))
			using (Graphics g = DrawOnCopy())
				g.DrawImage(image, new Rectangle(x, y, image.Width, image.Height));
		}

		/// <summary>Draws a filled rectangle or ellipse in the box, or a line across it from corner to corner.</summary>
		public void InsertShape(ShapeTypes shape, int x, int y, int width, int height, Color color)
		{
			using (Graphics g = DrawOnCopy())
			using (SolidBrush brush = new SolidBrush(color))
			using (Pen pen = new Pen(color, 3))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				if (shape == ShapeTypes.Rectangle)
					g.FillRectangle(brush, x, y, width, height);
				else if (shape == ShapeTypes.Ellipse)
					g.FillEllipse(brush, x, y, width, height);
				else
					g.DrawLine(pen, x, y, x + width, y + height);
			}
		}

		/// <summary>Puts a 32 bpp copy in CurrentBitmap (indexed images take no Graphics) and draws on it.</summary>
		private Graphics DrawOnCopy()
		{
			CurrentBitmap = new Bitmap(CurrentBitmap);
			return Graphics.FromImage(CurrentBitmap);
		}

		private void MapChannels(Func<int, int> f)
		{
			MapPixels(f, f, f, null);
		}

		/// <summary>
		/// Runs red, green and blue over each pixel's channels (values clamped to 0-255), or else
		/// pixel over each pixel's B, G, R bytes at index i; alpha is kept.
		/// </summary>
		private void MapPixels(Func<int, int> red, Func<int, int> green, Func<int, int> blue, Action<byte[], int> pixel)
		{
			byte[] px = ReadPixels(CurrentBitmap);
			for (int i = 0; i < px.Length; i += 4)
			{
				if (pixel != null)
				{
					pixel(px, i);
					continue;
				}
				px[i] = Clamp(blue(px[i]));
				px[i + 1] = Clamp(green(px[i + 1]));
				px[i + 2] = Clamp(red(px[i + 2]));
			}
			CurrentBitmap = WritePixels(px, CurrentBitmap.Width, CurrentBitmap.Height);
		}

		/// <summary>3 x 3 convolution; pixels past the edge repeat the edge's.</summary>
		private void Convolve(int[] kernel, int divisor)
		{
			int w = CurrentBitmap.Width, h = CurrentBitmap.Height;
			byte[] src = ReadPixels(CurrentBitmap);
			byte[] dst = (byte[])src.Clone();
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					for (int ch = 0; ch < 3; ch++)
					{
						int sum = 0;
						for (int k = 0; k < 9; k++)
						{
							int sx = Math.Min(w - 1, Math.Max(0, x + k % 3 - 1));
							int sy = Math.Min(h - 1, Math.Max(0, y + k / 3 - 1));
							sum += kernel[k] * src[(sy * w + sx) * 4 + ch];
						}
						dst[(y * w + x) * 4 + ch] = Clamp(sum / divisor);
					}
			CurrentBitmap = WritePixels(dst, w, h);
		}

		private static byte Clamp(int value)
		{
			return (byte)Math.Min(255, Math.Max(0, value));
		}

		/// <summary>The bitmap's pixels as B, G, R, A bytes, row after row.</summary>
		private static byte[] ReadPixels(Bitmap bitmap)
		{
			using (Bitmap copy = new Bitmap(bitmap))
			{
				BitmapData data = copy.LockBits(new Rectangle(0, 0, copy.Width, copy.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				byte[] px = new byte[copy.Width * copy.Height * 4];
				Marshal.Copy(data.Scan0, px, 0, px.Length);
				copy.UnlockBits(data);
				return px;
			}
		}

		private static Bitmap WritePixels(byte[] px, int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			Marshal.Copy(px, 0, data.Scan0, px.Length);
			bitmap.UnlockBits(data);
			return bitmap;
		}
	}
}

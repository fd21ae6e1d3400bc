/*
 * Shows the current bitmap of an ImageHandler scaled inside the form's client area, and ties
 * toolbar buttons and context-menu items to edits on that handler. Every edit handler except Undo
 * calls RestorePrevious before changing the image, then calls Invalidate so the Paint handler
 * redraws it. Resize, crop, insert, brightness and gamma first gather their settings from a modal
 * dialog and only edit when it returns OK. The zoomFactor field is shared: Paint may lower it, and
 * the resize, rotate and flip handlers use it to size the scroll area. Accept and Save Changes end
 * the dialog with OK, while Cancel and Exit just close it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ImageProcessing
{
	public partial class ImageProcessing : FrmBase
	{
		private System.Windows.Forms.OpenFileDialog oDlg;
		private System.Windows.Forms.SaveFileDialog sDlg;
		private System.Resources.ResourceManager rm;

		/// <summary>
		/// Starts at 1, so an image that fits is drawn at full size. Only Paint assigns it, and
		/// always to 0.9 or less. The else branch of Paint and the AutoScrollMinSize updates reuse
		/// whatever value was last stored.
		/// </summary>
		private double zoomFactor = 1;
		/// <summary>
		/// Public, so the code that opens this form can reach the handler. Paint reads
		/// CurrentBitmap with no null check, so a bitmap must be loaded before the form first
		/// paints.
		/// </summary>
		public ImageHandler imageHandler=new ImageHandler();
		
		public ImageProcessing()
		{
			// Created before InitializeComponent and read later by SetText when the form loads.
			rm = new System.Resources.ResourceManager(typeof(ImageProcessing));
			
			this.InitializeComponent();

			oDlg = new OpenFileDialog();
			oDlg.RestoreDirectory = true;
			oDlg.InitialDirectory = "C:\\";
			oDlg.FilterIndex = 1;
			oDlg.Filter = "Image Files (*.BMP, *.GIF, *.JPG, *.PNG)|*.BMP;*.GIF;*.JPG;*.PNG|JPEG Files (*.jpg)|*.jpg|Bitmap files (*.bmp)|*.bmp|GIF Files (*.GIF)|*.gif | PNG Files (*.PNG)|*.png| All files (*.*)|*.*";

			// Used only by btnSave_Click. FilterIndex 1 preselects the JPEG entry, the first in
			// its filter list, and browsing starts in the application's startup folder.
			sDlg = new SaveFileDialog();
			sDlg.RestoreDirectory = true;
			sDlg.InitialDirectory = Application.StartupPath;
			sDlg.FilterIndex = 1;
			sDlg.Filter = "JPEG Files (*.jpg)|*.jpg|Bitmap files (*.bmp)|*.bmp|GIF Files (*.GIF)|*.gif | PNG Files (*.PNG)|*.png";
		}

		private void ImageProcessing_Load(object sender, System.EventArgs e)
		{
			// Runs after InitializeComponent has built every control, so the strings looked up
			// here replace the text the designer applied.
			SetText();
		}

		/// <summary>
		/// Sets the text depending on the system culture
		/// </summary>
		private void SetText()
		{
			// Keys follow the designer's "name.Text" resource naming. For a missing key GetString
			// returns null, and that item's text ends up empty.
			this.Text = rm.GetString("Text");
			btnBlue.Text=rm.GetString("btnBlue.Text");
			btnBrightnessContrast.Text=rm.GetString("btnBrightnessContrast.Text");
			btnBrown.Text=rm.GetString("btnBrown.Text");
			btnCharpen.Text=rm.GetString("btnCharpen.Text");
			btnFilter.Text=rm.GetString("btnFilter.Text");
			btnGamma.Text=rm.GetString("btnGamma.Text");
			btnGrayscale.Text=rm.GetString("btnGrayscale.Text");
			btnGreen.Text=rm.GetString("btnGreen.Text");
			btnInvert.Text=rm.GetString("btnInvert.Text");
			btnOrange.Text=rm.GetString("btnOrange.Text");
			btnPink.Text=rm.GetString("btnPink.Text");
			btnRed.Text=rm.GetString("btnRed.Text");
			btnSkyBlue.Text=rm.GetString("btnSkyBlue.Text");
			btnSmooth.Text=rm.GetString("btnSmooth.Text");
			btnViolet.Text=rm.GetString("btnViolet.Text");
			btnYellow.Text=rm.GetString("btnYellow.Text");
			btnSave.Text=rm.GetString("btnSave.Text");
		}

		private void ImageProcessing_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// The width budget is the form width minus 10. The height budget is the form height
			// minus the toolbar, a 9-pixel gap, the bottom panel and 10 more pixels. For example,
			// an 800x600 form with a 25-pixel toolbar and a 40-pixel panel leaves 790x516.
			if(imageHandler.CurrentBitmap.Width > this.Width - 10 || imageHandler.CurrentBitmap.Height > this.Height - (toolStripEx2.Height + 9 + panel1.Height+10))
			{					
				//calculates the zoom factor so that the image will fit in the mdi window and does not have to be scrolled to be seen
				double zoom=0.9;
				// Steps down from 0.9 by 0.01 until both sides fit. A 1000x500 image in the
				// 790x516 budget stops at about 0.79 and is drawn at roughly 790x395.
				while(imageHandler.CurrentBitmap.Width * zoom > this.Width - 10 || imageHandler.CurrentBitmap.Height * zoom > this.Height - (toolStripEx2.Height + 9 + panel1.Height+10))
					zoom -= 0.01;
				zoomFactor = zoom;
				// Drawn 7 pixels from the left and just under the toolbar. Adding
				// AutoScrollPosition, which is zero or negative, moves the picture when the form
				// is scrolled.
				g.DrawImage(imageHandler.CurrentBitmap, new Rectangle(	this.AutoScrollPosition.X+7, 
																		  this.AutoScrollPosition.Y+(toolStripEx2.Height + 9), 
																		  Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoom), 
																		  Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoom)));
			}
			else
				g.DrawImage(imageHandler.CurrentBitmap, new Rectangle(	this.AutoScrollPosition.X+7, 
																		  this.AutoScrollPosition.Y+(toolStripEx2.Height + 9), 
																		  Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoomFactor), 
																		  Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoomFactor)));
				
		}

		private void menuItemSaveChanges_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it and returns OK from the caller's
			// ShowDialog.
			this.DialogResult = DialogResult.OK;
		}

		private void menuItemExit2_Click(object sender, System.EventArgs e)
		{
			// Closing without setting DialogResult makes ShowDialog return Cancel to the caller.
			this.Close();
		}

		private void menuItemUndo2_Click(object sender, System.EventArgs e)
		{
			// Calls no RestorePrevious, unlike every other edit handler here.
			imageHandler.Undo();
			this.Invalidate();
		}

		private void menuItemClearImage2_Click(object sender, System.EventArgs e)
		{
			imageHandler.RestorePrevious();
			imageHandler.ClearImage();
			this.Invalidate();
		}

		private void menuItemResize2_Click(object sender, System.EventArgs e)
		{
			// The dialog opens prefilled with the current size, so accepting it unchanged asks for
			// the same dimensions.
			ResizeForm frmResize=new ResizeForm();
			frmResize.NewWidth=imageHandler.CurrentBitmap.Width;
			frmResize.NewHeight=imageHandler.CurrentBitmap.Height;
			if(frmResize.ShowDialog()==DialogResult.OK)
			{
				Cursor=Cursors.WaitCursor;
				imageHandler.RestorePrevious();
				imageHandler.Resize(frmResize.NewWidth,frmResize.NewHeight);
				// The scroll range is the new size times the stored zoomFactor, so it matches the
				// size Paint will draw.
				this.AutoScrollMinSize=new Size(Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoomFactor), Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoomFactor));
				this.Invalidate();
				Cursor=Cursors.Default;
			}
		}

		private void menuItemRotate90__Click(object sender, System.EventArgs e)
		{
			imageHandler.RestorePrevious();
			imageHandler.RotateFlip(RotateFlipType.Rotate90FlipNone);
			// A 90 or 270 degree turn swaps width and height, so the scroll range is recomputed
			// after the turn, not before it.
			this.AutoScroll = true;
			this.AutoScrollMinSize = new Size(Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoomFactor), Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoomFactor));
			this.Invalidate();
		}

		private void menuItemRotate180__Click(object sender, System.EventArgs e)
		{
			imageHandler.RestorePrevious();
			imageHandler.RotateFlip(RotateFlipType.Rotate180FlipNone);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new Size(Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoomFactor), Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoomFactor));
			this.Invalidate();
		}

		private void menuItemRotate270__Click(object sender, System.EventArgs e)
		{
			imageHandler.RestorePrevious();
			imageHandler.RotateFlip(RotateFlipType.Rotate270FlipNone);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new Size(Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoomFactor), Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoomFactor));
			this.Invalidate();
		}

		private void menuItemFlipH2_Click(object sender, System.EventArgs e)
		{
			imageHandler.RestorePrevious();
			imageHandler.RotateFlip(RotateFlipType.RotateNoneFlipX);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new Size(Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoomFactor), Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoomFactor));
			this.Invalidate();
		}

		private void menuItemFlipV2_Click(object sender, System.EventArgs e)
		{
			imageHandler.RestorePrevious();
			// Rotate180FlipX gives the same result as RotateNoneFlipY, a top-to-bottom mirror.
			imageHandler.RotateFlip(RotateFlipType.Rotate180FlipX);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new Size(Convert.ToInt32(imageHandler.CurrentBitmap.Width * zoomFactor), Convert.ToInt32(imageHandler.CurrentBitmap.Height * zoomFactor));
			this.Invalidate();
		}
		
		private void menuItemCrop2_Click(object sender, System.EventArgs e)
		{	
			// The crop dialog defaults to the whole image, starting at the origin.
			CropForm frmCrop=new CropForm();
			frmCrop.CropXPosition=0;
			frmCrop.CropYPosition=0;
			frmCrop.CropWidth=imageHandler.CurrentBitmap.Width;
			frmCrop.CropHeight=imageHandler.CurrentBitmap.Height;
			if(frmCrop.ShowDialog()==DialogResult.OK)
			{
				Cursor=Cursors.WaitCursor;
				imageHandler.RestorePrevious();
				// The outline is drawn and a repaint is queued before the message box opens. The
				// message box's modal loop handles that paint, so the marked area is visible while
				// the user decides.
				imageHandler.DrawOutCropArea(frmCrop.CropXPosition,frmCrop.CropYPosition,frmCrop.CropWidth,frmCrop.CropHeight);
                this.Invalidate();
				if(MessageBox.Show("Do u want to crop this area?","ImageProcessing",MessageBoxButtons.OKCancel,MessageBoxIcon.Question)==DialogResult.OK)
				{
					// OK cuts the image to the rectangle, while Cancel asks the handler to take
					// the outline back off.
					imageHandler.Crop(frmCrop.CropXPosition,frmCrop.CropYPosition,frmCrop.CropWidth,frmCrop.CropHeight);
				}
				else
				{
					imageHandler.RemoveCropAreaDraw();
				}
				this.Invalidate();
				Cursor=Cursors.Default;
			}
		}

		private void menuItemInsertText2_Click(object sender, System.EventArgs e)
		{ 
			InsertTextForm frmInsertText=new InsertTextForm();
			// The inserted text defaults to the top-left corner.
			frmInsertText.XPosition=frmInsertText.YPosition=0;
			if(frmInsertText.ShowDialog()==DialogResult.OK)
			{				
				imageHandler.RestorePrevious();
				imageHandler.InsertText(frmInsertText.DisplayText,frmInsertText.XPosition,frmInsertText.YPosition,frmInsertText.DisplayTextFont,frmInsertText.DisplayTextFontSize,frmInsertText.DisplayTextFontStyle,frmInsertText.DisplayTextForeColor1,frmInsertText.DisplayTextForeColor2);
				this.Invalidate();
			}
		}

		private void menuItemInsertImage2_Click(object sender, System.EventArgs e)
		{
			InsertImageForm frmInsertImage=new InsertImageForm();
			frmInsertImage.XPosition=frmInsertImage.YPosition=0;
			if(frmInsertImage.ShowDialog()==DialogResult.OK)
			{
				imageHandler.RestorePrevious();
				imageHandler.InsertImage(frmInsertImage.DisplayImagePath,frmInsertImage.XPosition,frmInsertImage.YPosition);
				this.Invalidate();
			}
		}

		private void menuItemInsertShape2_Click(object sender, System.EventArgs e)
		{
			InsertShapeForm frmInsertShape=new InsertShapeForm();
			frmInsertShape.XPosition=frmInsertShape.YPosition=0;
			if(frmInsertShape.ShowDialog()==DialogResult.OK)
			{
				imageHandler.RestorePrevious();
				imageHandler.InsertShape(frmInsertShape.ShapeType,frmInsertShape.XPosition,frmInsertShape.YPosition,frmInsertShape.ShapeWidth,frmInsertShape.ShapeHeight,frmInsertShape.ShapeColor);
				this.Invalidate();
			}
		}

		private void btnAccept_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();	
		}
		
		/// <summary>
		/// Passed as the abort delegate that GetThumbnailImage requires as an argument.
		/// </summary>
		public bool ThumbnailCallback()
		{
			return true;
		}

		private void btnBrightnessContrast_Click(object sender, System.EventArgs e)
		{
			// The dialog starts at zero brightness and zero contrast, and gets a preview 150
			// pixels wide. For a 1000x500 image the aspect ratio is 2, so the thumbnail is 150x75.
			BrightnessForm frmBrightness=new BrightnessForm();
			frmBrightness.BrightnessValue=0;
			frmBrightness.ContrastValue=0;
			//gets the proportionate width and height
			float aspect=(float)imageHandler.CurrentBitmap.Width/(float)imageHandler.CurrentBitmap.Height;

			//generates the thumbnail image
			frmBrightness.bitmapImage=(Bitmap)imageHandler.CurrentBitmap.GetThumbnailImage(150,Convert.ToInt32(150/aspect), new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);				
			if(frmBrightness.ShowDialog()==DialogResult.OK)
			{
				Cursor=Cursors.WaitCursor;
				imageHandler.RestorePrevious();
				// The values come straight from the dialog's track bars. Brightness is applied
				// before contrast, so contrast works on the already brightened image.
				imageHandler.SetBrightness(frmBrightness.trackBarBrightness.Value);
				imageHandler.SetContrast(frmBrightness.trackBarContrast.Value);
				this.Invalidate();
				Cursor=Cursors.Default;
			}
			// Both run whether the dialog was accepted or cancelled, which frees the thumbnail
			// made for the preview.
			frmBrightness.Dispose();
			frmBrightness.bitmapImage.Dispose();
		}

		private void btnGamma_Click(object sender, System.EventArgs e)
		{
			GammaForm frmGamma=new GammaForm();
			// Red, green and blue start at 1, and the dialog gets the same 150-pixel-wide preview
			// as the brightness dialog.
			frmGamma.RedComponent=frmGamma.BlueComponent=frmGamma.GreenComponent=1;
			//gets the proportionate width and height
			float aspect=(float)imageHandler.CurrentBitmap.Width/(float)imageHandler.CurrentBitmap.Height;

			//generates the thumbnail image
			frmGamma.bitmapImage=(Bitmap)imageHandler.CurrentBitmap.GetThumbnailImage(150,Convert.ToInt32(150/aspect), new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);				
			if(frmGamma.ShowDialog()==DialogResult.OK)
			{
				Cursor=Cursors.WaitCursor;
				imageHandler.RestorePrevious();
				imageHandler.SetGamma(frmGamma.RedComponent,frmGamma.GreenComponent,frmGamma.BlueComponent);
				this.Invalidate();
				Cursor=Cursors.Default;
			}
			frmGamma.Dispose();
			frmGamma.bitmapImage.Dispose();
		}

		private void btnGrayscale_Click(object sender, System.EventArgs e)
		{
			// Every one-click effect follows this order: wait cursor, RestorePrevious, the effect,
			// a queued repaint, then the default cursor.
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetGrayscale();
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnCharpen_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			// Passes the fixed argument 11 to SetSharpen, with no dialog to change it.
			imageHandler.SetSharpen(11);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnSmooth_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetSmooth(1);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnInvert_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetInvert();
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnRed_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			// The ten color items differ only in the ColorFilterTypes value they pass.
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Red);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnGreen_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Green);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnBlue_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Blue);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnYellow_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Yellow);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnBrown_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Brown);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnPink_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Pink);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnOrange_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Orange);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnViolet_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.Violet);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnSkyBlue_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.LightSkyBlue);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnForestGreen_Click(object sender, System.EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
			imageHandler.RestorePrevious();
			imageHandler.SetColorFilter(ImageHandler.ColorFilterTypes.ForestGreen);
			this.Invalidate();
			Cursor=Cursors.Default;
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			DialogResult dlgResult;
			dlgResult = sDlg.ShowDialog();													
			// Both OK and Yes count as acceptance, and any other result leaves the image unsaved.
			if (dlgResult == DialogResult.OK || dlgResult == DialogResult.Yes)				
			{
				// The image is written only when the handler and its bitmap exist. The target path
				// is exactly what the user chose in the dialog.
				if (imageHandler != null && imageHandler.CurrentBitmap != null)
				{
					imageHandler.SaveBitmap(sDlg.FileName);
				}
			}
		}		 
	}
}

/*
 * Tests the ImageProcessing dialog by showing it modally over a small bitmap. Edit ties the pieces
 * together: it hands the bitmap to the dialog's imageHandler, arms OnTimer to run the test's
 * action once the loop starts and then press the closing control, rethrows any failure from the
 * action, and returns the bitmap the handler ends with. Controls are reached by reflection on the
 * dialog's private fields. Forms the action opens are answered by WhenOpen timers armed before
 * Edit runs. Most pictures are 3 pixels high with one color per column, so AssertPixel reads row 1
 * of a column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using global::ImageProcessing;
using Xunit;
using Dialog = global::ImageProcessing.ImageProcessing;

namespace Tests.ImageProcessing
{
    // The dialog is shown as a caller shows it; a WinForms timer, run by its message loop, presses
    // its buttons and fills and closes the dialogs they open.
    public class ImageProcessingTests
    {
        /// <summary>
        /// One column per color, each 3 pixels high, e.g. Picture(Orange, Orange) is 2x3.
        /// </summary>
        static Bitmap Picture(params Color[] columns)
        {
            var b = new Bitmap(columns.Length, 3);
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++)
                    b.SetPixel(x, y, columns[x]);
            return b;
        }

        /// <summary>A white picture drawn through a Graphics, as the dialog's edits leave it.</summary>
        static Bitmap Blank(int width, int height)
        {
            var b = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(Color.White);
            return b;
        }

        /// <summary>
        /// Expected values below follow from these channels, e.g. invert gives 255-200 = 55, 155
        /// and 205.
        /// </summary>
        static readonly Color Orange = Color.FromArgb(200, 100, 50);

        static object Field(object o, string name)
        {
            // Controls and menu items are private fields of the dialog, reached by name.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static IEnumerable<Control> Controls(Control c)
        {
            // Every control under c at any depth, each parent listed before its children.
            return c.Controls.Cast<Control>().SelectMany(k => Controls(k).Prepend(k));
        }

        static void Click(Dialog d, string item)
        {
            object o = Field(d, item);
            // Buttons and ToolStrip items share no click method, so each type uses its own
            // PerformClick.
            if (o is Button button)
                button.PerformClick();
            else
                ((ToolStripItem)o).PerformClick();
        }

        /// <summary>Runs act once from the message loop, after ShowDialog has started.</summary>
        static void OnTimer(Action act)
        {
            var t = new Timer { Interval = 50 };
            // Stops and disposes itself on the first tick, so act runs once.
            t.Tick += (s, e) => { t.Stop(); t.Dispose(); act(); };
            t.Start();
        }

        /// <summary>When a form matching is shown, act runs on it once.</summary>
        internal static void WhenOpen(Func<Form, bool> matching, Action<Form> act)
        {
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                // Only visible forms count, so a form not yet shown is skipped and looked for
                // again 50 ms later.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && matching(f));
                if (form == null)
                    return;
                t.Stop();
                t.Dispose();
                // The timer is stopped before act, since act may show a modal form whose loop
                // would keep raising ticks.
                act(form);
            };
            t.Start();
        }

        /// <summary>When a T opens, fill runs on it and it closes with answer.</summary>
        internal static void WhenOpen<T>(Action<T> fill, DialogResult answer = DialogResult.OK) where T : Form
        {
            // Setting DialogResult on a modal form closes it and ends its ShowDialog with answer.
            WhenOpen(f => f is T, f => { fill((T)f); f.DialogResult = answer; });
        }

        /// <summary>Shows the dialog on picture, runs act from its loop, then presses closeWith.</summary>
        internal static Bitmap Edit(Bitmap picture, Action<Dialog> act, string closeWith = "btnAccept", DialogResult expected = DialogResult.OK)
        {
            using (var dlg = new Dialog())
            {
                // The dialog edits the handler's CurrentBitmap, and the same property is read back
                // after it closes.
                dlg.imageHandler.CurrentBitmap = picture;
                ExceptionDispatchInfo error = null;
                OnTimer(() =>
                {
                    // An exception here would reach the message loop, so it is kept, and the close
                    // control is pressed anyway so ShowDialog returns.
                    try { act(dlg); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    Click(dlg, closeWith);
                });
                DialogResult result = dlg.ShowDialog();
                // Rethrown with its original stack trace once the loop has ended.
                error?.Throw();
                Assert.Equal(expected, result);
                // Read before the using block disposes the dialog.
                return dlg.imageHandler.CurrentBitmap;
            }
        }

        internal static void AssertPixel(Bitmap b, int x, int r, int g, int bl)
        {
            // Row 1 is the middle row of the 3-pixel-high pictures.
            Color c = b.GetPixel(x, 1);
            Assert.Equal((r, g, bl), (c.R, c.G, c.B));
        }

        [Theory]
        [InlineData("btnGrayscale", 124, 124, 124)]
        [InlineData("btnInvert", 55, 155, 205)]
        [InlineData("btnOrange", 200, 64, 0)]
        public void ToolbarButtonChangesEveryPixel(string button, int r, int g, int b)
        {
            // Both columns must change the same way, e.g. btnInvert turns (200, 100, 50) into (55,
            // 155, 205).
            Bitmap result = Edit(Picture(Orange, Orange), d => Click(d, button));
            AssertPixel(result, 0, r, g, b);
            AssertPixel(result, 1, r, g, b);
        }

        [Theory]
        [InlineData("btnCharpen", 0, 255)]
        [InlineData("btnSmooth", 100, 150)]
        public void SharpenAndSmoothChangeTheEdgeBetweenDarkAndLight(string button, int dark, int light)
        {
            Color d = Color.FromArgb(50, 50, 50), l = Color.FromArgb(200, 200, 200);
            // Columns 2 and 3 sit on the edge and change; column 0, further from it, stays at 50.
            Bitmap result = Edit(Picture(d, d, d, l, l, l), dlg => Click(dlg, button));
            AssertPixel(result, 0, 50, 50, 50);
            AssertPixel(result, 2, dark, dark, dark);
            AssertPixel(result, 3, light, light, light);
        }

        [Fact]
        public void BrightnessThenContrastFromTheirDialog()
        {
            // Armed before Edit, so the trackbars are set once the button shows BrightnessForm.
            WhenOpen<BrightnessForm>(f => { f.trackBarBrightness.Value = 50; f.trackBarContrast.Value = 50; });
            AssertPixel(Edit(Picture(Orange), d => Click(d, "btnBrightnessContrast")), 0, 255, 178, 66);
        }

        [Fact]
        public void GammaOfTwoLightensOnlyRed()
        {
            WhenOpen<GammaForm>(f => f.RedComponent = 2);
            AssertPixel(Edit(Picture(Orange), d => Click(d, "btnGamma")), 0, 226, 100, 50);
        }

        [Theory]
        [InlineData("btnAccept", "btnCancel")]
        [InlineData("menuItemSaveChanges", "menuItemExit2")]
        public void AcceptReturnsTheEditedBitmapAndCancelLeavesTheCallersOne(string accept, string cancel)
        {
            Bitmap picture = Picture(Orange);
            // Accepting returns a new bitmap, not the one passed in.
            Assert.NotSame(picture, Edit(picture, d => Click(d, "btnInvert"), accept));
            Edit(picture, d => Click(d, "btnInvert"), cancel, DialogResult.Cancel);
            // Both edits inverted, yet the caller's picture keeps its orange, so neither Accept
            // nor Cancel changed it in place.
            AssertPixel(picture, 0, 200, 100, 50);
        }

        [Fact]
        public void SaveWritesTheFormatOfTheExtensionWithTheSamePixels()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bmp");
            // Mono's file dialog is a form holding the file name and a Save button, which hangs if
            // pressed while the dialog still fills its file list: press it half a second after it shows.
            int ticks = 0;
            // ticks grows only on ticks that find the file dialog, so with a 50 ms timer Save is
            // pressed on the eleventh of them.
            WhenOpen(f => f.GetType().Name == "DialogForm" && ++ticks > 10, f => Controls(f).OfType<Button>().First(b => b.Text == "Save").PerformClick());
            Bitmap edited = Edit(Picture(Orange), d =>
            {
                Click(d, "btnInvert");
                ((SaveFileDialog)Field(d, "sDlg")).FileName = path;
                Click(d, "btnSave");
            });
            using (var saved = new Bitmap(path))
            {
                // The .bmp extension decides the saved format.
                Assert.Equal(ImageFormat.Bmp, saved.RawFormat);
                AssertPixel(saved, 0, 55, 155, 205);
                // The saved pixel equals the one in the returned bitmap.
                Assert.Equal(edited.GetPixel(0, 1), saved.GetPixel(0, 1));
            }
            File.Delete(path);
        }
    
        // The context menu's items.

        [Theory]
        [InlineData("menuItemRotate90_", 3, 2, 2, 0)]
        [InlineData("menuItemRotate180_", 2, 3, 1, 2)]
        [InlineData("menuItemRotate270_", 3, 2, 0, 1)]
        [InlineData("menuItemFlipH2", 2, 3, 1, 0)]
        [InlineData("menuItemFlipV2", 2, 3, 0, 2)]
        public void RotateAndFlipMoveTheCorner(string item, int width, int height, int x, int y)
        {
            // A white 2x3 picture with a red top-left pixel; each case gives the new size and
            // where the red pixel goes, e.g. a 90 degree turn gives 3x2 with it at (2, 0).
            Bitmap picture = Blank(2, 3);
            picture.SetPixel(0, 0, Color.Red);
            Bitmap result = Edit(picture, d => Click(d, item));
            Assert.Equal(new Size(width, height), result.Size);
            Assert.Equal(Color.Red.ToArgb(), result.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void ResizeTakesTheSizeFromItsDialog()
        {
            // The size comes from ResizeForm, whatever the 2x3 source.
            WhenOpen<ResizeForm>(f => { f.NewWidth = 5; f.NewHeight = 7; });
            Assert.Equal(new Size(5, 7), Edit(Picture(Orange, Orange), d => Click(d, "menuItemResize2")).Size);
        }

        [Theory]
        [InlineData(DialogResult.OK)]
        [InlineData(DialogResult.Cancel)]
        public void CropCutsTheImageWithoutItsOutlineOnlyWhenConfirmed(DialogResult answer)
        {
            // Crops 2x1 from (1, 1), which holds the Blue and Green columns.
            WhenOpen<CropForm>(f => { f.CropXPosition = 1; f.CropYPosition = 1; f.CropWidth = 2; f.CropHeight = 1; });
            // The crop asks for confirmation in a message box, answered OK or Cancel by the
            // theory.
            WhenOpen(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = answer);
            Color[] columns = { Color.White, Color.Blue, Color.Green, Color.Black };
            Bitmap result = Edit(Picture(columns), d => Click(d, "menuItemCrop2"));
            // Confirmed, the result is 2x1 starting at column 1; refused, the 4x3 picture comes
            // back whole, with every pixel its column's color, so no outline is left on it.
            int width = answer == DialogResult.OK ? 2 : 4, height = answer == DialogResult.OK ? 1 : 3, first = answer == DialogResult.OK ? 1 : 0;
            Assert.Equal(new Size(width, height), result.Size);
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    Assert.Equal(columns[first + x].ToArgb(), result.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void InsertTextImageAndShapeDrawWhereTheirDialogsSay()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            // A 4x3 blue PNG for the image insert.
            Picture(Color.Blue, Color.Blue, Color.Blue, Color.Blue).Save(path, ImageFormat.Png);
            // Both text colors are red, so a red pixel in the text's area shows the text was
            // drawn.
            WhenOpen<InsertTextForm>(f => { f.DisplayText = "MMMM"; f.XPosition = 10; f.YPosition = 30; f.DisplayTextForeColor1 = f.DisplayTextForeColor2 = Color.Red; });
            WhenOpen<InsertImageForm>(f => { f.DisplayImagePath = path; f.XPosition = 3; f.YPosition = 2; });
            WhenOpen<InsertShapeForm>(f => { f.ShapeType = ImageHandler.ShapeTypes.Rectangle; f.XPosition = 2; f.YPosition = 10; f.ShapeWidth = 4; f.ShapeHeight = 5; f.ShapeColor = Color.Green; });
            Bitmap result = Edit(Blank(80, 80), d =>
            {
                Click(d, "menuItemInsertText2");
                Click(d, "menuItemInsertImage2");
                Click(d, "menuItemInsertShape2");
            });
            File.Delete(path);
            Func<int, int, int> at = (x, y) => result.GetPixel(x, y).ToArgb();
            // Searches a 70x50 area from (10, 30), row by row, for a red pixel of the text.
            Assert.Contains(Enumerable.Range(0, 70 * 50), i => at(10 + i % 70, 30 + i / 70) == Color.Red.ToArgb());
            // (40, 25) lies above the text and beside both inserts, so it stays white.
            Assert.Equal(Color.White.ToArgb(), at(40, 25));
            // The 4x3 image sits at (3, 2): (3, 2) and (6, 4) are its corners, while (7, 4) and
            // (3, 5) lie just outside.
            Assert.Equal(Color.Blue.ToArgb(), at(3, 2));
            Assert.Equal(Color.Blue.ToArgb(), at(6, 4));
            Assert.Equal(Color.White.ToArgb(), at(7, 4));
            Assert.Equal(Color.White.ToArgb(), at(3, 5));
            // The 4x5 green rectangle at (2, 10) covers up to (5, 14); (6, 14) is outside.
            Assert.Equal(Color.Green.ToArgb(), at(2, 10));
            Assert.Equal(Color.Green.ToArgb(), at(5, 14));
            Assert.Equal(Color.White.ToArgb(), at(6, 14));
        }

        [Fact]
        public void ClearPaintsWhiteAndUndoBringsBackWhatTheLastEditChanged()
        {
            // Snapshots taken inside the action, since the handler's bitmap changes with each
            // click.
            Bitmap cleared = null, turned = null;
            Bitmap result = Edit(Picture(Orange, Orange), d =>
            {
                Click(d, "menuItemClearImage2");
                cleared = d.imageHandler.CurrentBitmap;
                // Undo after Clear restores the orange picture, which the rotate then turns.
                Click(d, "menuItemUndo2");
                Click(d, "menuItemRotate90_");
                turned = d.imageHandler.CurrentBitmap;
                Click(d, "menuItemUndo2");
            });
            AssertPixel(cleared, 0, 255, 255, 255);
            // The rotate made 2x3 into 3x2, and the second Undo brings back 2x3 with the orange
            // pixel.
            Assert.Equal(new Size(3, 2), turned.Size);
            Assert.Equal(new Size(2, 3), result.Size);
            AssertPixel(result, 1, 200, 100, 50);
        }
    }
}

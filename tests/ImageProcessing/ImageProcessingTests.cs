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
        static Bitmap Picture(params Color[] columns)
        {
            var b = new Bitmap(columns.Length, 3);
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++)
                    b.SetPixel(x, y, columns[x]);
            return b;
        }

        static readonly Color Orange = Color.FromArgb(200, 100, 50);

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static IEnumerable<Control> Controls(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(k => Controls(k).Prepend(k));
        }

        static void Click(Dialog d, string item)
        {
            ((ToolStripItem)Field(d, item)).PerformClick();
        }

        /// <summary>Runs act once from the message loop, after ShowDialog has started.</summary>
        static void OnTimer(Action act)
        {
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) => { t.Stop(); t.Dispose(); act(); };
            t.Start();
        }

        /// <summary>When a form matching is shown, act runs on it once.</summary>
        internal static void WhenOpen(Func<Form, bool> matching, Action<Form> act)
        {
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && matching(f));
                if (form == null)
                    return;
                t.Stop();
                t.Dispose();
                act(form);
            };
            t.Start();
        }

        /// <summary>When a T opens, fill runs on it and it closes with answer.</summary>
        internal static void WhenOpen<T>(Action<T> fill, DialogResult answer = DialogResult.OK) where T : Form
        {
            WhenOpen(f => f is T, f => { fill((T)f); f.DialogResult = answer; });
        }

        /// <summary>Shows the dialog on picture, runs act from its loop, then presses closeWith.</summary>
        internal static Bitmap Edit(Bitmap picture, Action<Dialog> act, string closeWith = "btnAccept", DialogResult expected = DialogResult.OK)
        {
            using (var dlg = new Dialog())
            {
                dlg.imageHandler.CurrentBitmap = picture;
                ExceptionDispatchInfo error = null;
                OnTimer(() =>
                {
                    try { act(dlg); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    ((Button)Field(dlg, closeWith)).PerformClick();
                });
                DialogResult result = dlg.ShowDialog();
                error?.Throw();
                Assert.Equal(expected, result);
                return dlg.imageHandler.CurrentBitmap;
            }
        }

        internal static void AssertPixel(Bitmap b, int x, int r, int g, int bl)
        {
            Color c = b.GetPixel(x, 1);
            Assert.Equal((r, g, bl), (c.R, c.G, c.B));
        }

        [Theory]
        [InlineData("btnGrayscale", 124, 124, 124)]
        [InlineData("btnInvert", 55, 155, 205)]
        [InlineData("btnOrange", 200, 64, 0)]
        public void ToolbarButtonChangesEveryPixel(string button, int r, int g, int b)
        {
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
            Bitmap result = Edit(Picture(d, d, d, l, l, l), dlg => Click(dlg, button));
            AssertPixel(result, 0, 50, 50, 50);
            AssertPixel(result, 2, dark, dark, dark);
            AssertPixel(result, 3, light, light, light);
        }

        [Fact]
        public void BrightnessThenContrastFromTheirDialog()
        {
            WhenOpen<BrightnessForm>(f => { f.trackBarBrightness.Value = 50; f.trackBarContrast.Value = 50; });
            AssertPixel(Edit(Picture(Orange), d => Click(d, "btnBrightnessContrast")), 0, 255, 178, 66);
        }

        [Fact]
        public void GammaOfTwoLightensOnlyRed()
        {
            WhenOpen<GammaForm>(f => f.RedComponent = 2);
            AssertPixel(Edit(Picture(Orange), d => Click(d, "btnGamma")), 0, 226, 100, 50);
        }

        [Fact]
        public void AcceptReturnsTheEditedBitmapAndCancelLeavesTheCallersOne()
        {
            Bitmap picture = Picture(Orange);
            Assert.NotSame(picture, Edit(picture, d => Click(d, "btnInvert")));
            Edit(picture, d => Click(d, "btnInvert"), "btnCancel", DialogResult.Cancel);
            AssertPixel(picture, 0, 200, 100, 50);
        }

        [Fact]
        public void SaveWritesTheFormatOfTheExtensionWithTheSamePixels()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bmp");
            // Mono's file dialog is a form holding the file name and a Save button, which hangs if
            // pressed while the dialog still fills its file list: press it half a second after it shows.
            int ticks = 0;
            WhenOpen(f => f.GetType().Name == "DialogForm" && ++ticks > 10, f => Controls(f).OfType<Button>().First(b => b.Text == "Save").PerformClick());
            Bitmap edited = Edit(Picture(Orange), d =>
            {
                Click(d, "btnInvert");
                ((SaveFileDialog)Field(d, "sDlg")).FileName = path;
                Click(d, "btnSave");
            });
            using (var saved = new Bitmap(path))
            {
                Assert.Equal(ImageFormat.Bmp, saved.RawFormat);
                AssertPixel(saved, 0, 55, 155, 205);
                Assert.Equal(edited.GetPixel(0, 1), saved.GetPixel(0, 1));
            }
            File.Delete(path);
        }
    }
}

/*
 * Drives IxreTix's Mifare1KEditor window by invoking its private handlers through reflection, with
 * the target as sender, against a card image in a temporary file named by MIFARE_CARD. Click arms
 * a timer before the handler runs, so that any modal dialog the handler opens gets answered from
 * that dialog's own message loop. Results are checked through the editor's private Mifare1K object
 * (Data), its per-sector rows (Row), and the card file read back with Blocks. Dispose closes the
 * editor if a test opened one and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CardLibrary.Cards;
using CardLibrary.GenericReaders;
using IxreTix;
using IxreTix.cardData;
using IxreTix.code;
using Xunit;

namespace Tests.IxreTix
{
    /// <summary>
    /// Drives Mifare1KEditor as its buttons and menus would, on a card image the test writes; a timer
    /// closes the editor's message boxes (keeping their texts) and fills the sector key dialog.
    /// </summary>
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// Handlers and fields are private and some may be static, so each lookup uses all four
        /// flags.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        readonly string card = Path.GetTempFileName();
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// The key Click gives to any sectorPassword dialog; null until a test sets it.
        /// </summary>
        byte[] sectorKey;
        /// <summary>
        /// Created by Open; null if a test never opened it, hence the null check in Dispose.
        /// </summary>
        Mifare1KEditor ed;

        public EditorTests()
        {
            // Blank card: UID A1 B2 C3 D4, every trailer FF x6, FF 07 80 69, FF x6; "Hola" in block 4.
            var img = new byte[1024];
            new byte[] { 0xA1, 0xB2, 0xC3, 0xD4 }.CopyTo(img, 0);
            for (int s = 0; s < 16; s++)
            {
                // The whole trailer is set to FF first, then its bytes 6 to 9 get the access
                // bytes.
                for (int i = 0; i < 16; i++) img[s * 64 + 48 + i] = 0xFF;
                new byte[] { 0xFF, 0x07, 0x80, 0x69 }.CopyTo(img, s * 64 + 54);
            }
            // Block 4 is the first of sector 1, at offset 64.
            Encoding.ASCII.GetBytes("Hola").CopyTo(img, 64);
            File.WriteAllBytes(card, img);
            Environment.SetEnvironmentVariable("MIFARE_CARD", card);
            Environment.SetEnvironmentVariable("PCSC_READERS", "Lector PCSC");
        }

        public void Dispose()
        {
            ed?.Dispose();
            File.Delete(card);
        }

        /// <summary>
        /// Reads a field of any visibility and casts it to T.
        /// </summary>
        static T F<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        byte[] Blocks(int first, int count) => File.ReadAllBytes(card).Skip(first * 16).Take(count * 16).ToArray();

        /// <summary>
        /// Rewrites bytes of the card file, e.g. Patch(5 * 64 + 48, key) sets key A of sector 5 at
        /// offset 368.
        /// </summary>
        void Patch(int offset, params byte[] bytes)
        {
            var img = File.ReadAllBytes(card);
            bytes.CopyTo(img, offset);
            File.WriteAllBytes(card, img);
        }

        Mifare1K Data => F<Mifare1K>(ed, "mifare1KData");
        /// <summary>
        /// The row control for sector s, from the data object's sectores array.
        /// </summary>
        dataSector Row(int s) => F<dataSector[]>(Data, "sectores")[s];

        void Open(Mifare1KReader.ReaderInterface ri = Mifare1KReader.ReaderInterface.LGM2200)
        {
            // SpringCardPCSC is also given a reader name, the one PCSC_READERS lists; the other
            // interfaces get none.
            ed = ri == Mifare1KReader.ReaderInterface.SpringCardPCSC ? new Mifare1KEditor("es", ri, "Lector PCSC") : new Mifare1KEditor("es", ri);
            ed.Show();
        }

        /// <summary>Calls a control's handler as its click would, answering any dialog it opens.</summary>
        void Click(object target, string handler)
        {
            // Ticks run only inside the loop of a modal dialog the handler shows; if it shows
            // none, the timer does nothing and is stopped on return.
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Other forms are message boxes: their text is kept and they are closed, while
                    // the key dialog is answered OK with sectorKey.
                    if (f is sectorPassword p) { p.Password = sectorKey; p.DialogResult = DialogResult.OK; }
                    else if (f != ed) { messages.Add(F<string>(f, "msgbox_text")); f.Close(); }
                }
            };
            t.Start();
            // The handler runs synchronously, with the target as sender.
            target.GetType().GetMethod(handler, Any).Invoke(target, new object[] { target, EventArgs.Empty });
            t.Stop();
        }

        /// <summary>
        /// Raises the editor's handler for a row's show request; callers pass block -1 for the
        /// whole sector and a block number for one block.
        /// </summary>
        void Show(byte sector, int block) => ed.GetType().GetMethod("mifare1KData_RequestShowData", Any).Invoke(ed, new object[] { ed, new RequestedShowDataEvent(sector, block) });

        /// <summary>
        /// A sector's data as held in the editor's Mifare1K, with its read state in estado.
        /// </summary>
        byte[] Read(int sector, out dataSector.EstadoSector estado) => Data.GetData(sector, out estado);

        [Theory]
        [InlineData(Mifare1KReader.ReaderInterface.LGM2200)]
        [InlineData(Mifare1KReader.ReaderInterface.SpringCardPCSC)]
        public void ReadsCardMarksSectorWithOtherKeyAndRereadsItWithItsOwnKey(Mifare1KReader.ReaderInterface ri)
        {
            sectorKey = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 };
            Patch(5 * 64 + 48, sectorKey);
            // The new key becomes key A (offset 368) and key B (offset 378) of sector 5, so the FF
            // key fails there.
            Patch(5 * 64 + 58, sectorKey);
            Open(ri);
            // Reads the whole card with the key in the editor's key box.
            Click(ed, "button1_Click");

            Assert.Empty(messages);
            Assert.Contains("A1B2C3D4", F<RichTextBox>(F<object>(Data, "cardInfo"), "display").Text);
            Assert.Equal(Blocks(4, 3), Read(1, out var estado));
            Assert.Equal(dataSector.EstadoSector.Leido, estado);
            Assert.Equal(Blocks(1, 2), Read(0, out estado));
            // Sector 5 gives no data and the Erroneo state.
            Assert.Null(Read(5, out estado));
            Assert.Equal(dataSector.EstadoSector.Erroneo, estado);

            // The row's key menu opens sectorPassword, which Click fills with sectorKey.
            Click(Row(5), "menuPassword_Click");
            Assert.Equal(sectorKey, Data.GetSectorPassword(5));
            // The second read uses sector 5's own key for that sector.
            Click(ed, "button1_Click");
            Assert.Equal(Blocks(20, 3), Read(5, out estado));
            Assert.Equal(dataSector.EstadoSector.Leido, estado);
        }

        [Fact]
        public void ShowsMifarePlusDetailsWithTheCardsAts()
        {
            Open();
            // SetInfo with SpringCard details writes the card description into the same display a
            // read fills.
            Data.SetInfo(new SpringCardInfo
            {
                ID = new byte[] { 0x04, 0x1A, 0x2B, 0x3C }, IDLen = 4, CardType = "MIFARE Plus", UIField = "UID",
                MIFAREType = SpringCardInfo.SpringCardMIFAREType.Mifare_Plus, IsTCL = true,
                ATQString = "00 44", FullATQString = "00 44 08", ATSString = "75 77 81 02 80"
            });
            var texto = F<RichTextBox>(F<object>(Data, "cardInfo"), "display").Text;
            Assert.Contains("UID: 041A2B3C", texto);
            Assert.EndsWith("ATS: 75 77 81 02 80", texto);
        }

        [Fact]
        public void ShowsSectorAsTextAndHexInEditorAndItsRow()
        {
            Open();
            Click(ed, "button1_Click");
            // Clicking sector 1's row label loads that sector into the editor's block boxes.
            Click(Row(1), "dataLabel_Click");
            var sectorData = F<RichTextBox>(ed, "sectorData");
            Assert.StartsWith("Hola ", sectorData.Text);
            Assert.Equal(Blocks(4, 1), F<blockData>(ed, "sectorBloque1").Datos);

            F<RadioButton>(ed, "radioHex").Checked = true;
            // The same bytes in hex: "Hola" is 48 6F 6C 61, then a zero byte.
            Assert.StartsWith("48 6F 6C 61 00 ", sectorData.Text);

            F<ToolStripMenuItem>(Row(1), "menuHex").PerformClick();
            Assert.StartsWith("48 6F 6C 61 00 ", F<Label>(Row(1), "dataLabel").Text);
        }

        [Fact]
        public void WritesTypedTextToTheSelectedBlock()
        {
            Open();
            Click(ed, "button1_Click");
            // Block 1 of sector 2 is absolute block 9.
            Show(2, 1);
            F<Control>(F<blockData>(ed, "bloqueIndividualEscribir"), "textdata").Text = "Nuevo";
            Click(ed, "btnEscribirBloque_Click");

            // The success text is the only message.
            Assert.Equal(new[] { global::IxreTix.localization.strings.DatosEscritos }, messages);
            var esperado = new byte[16];
            Encoding.ASCII.GetBytes("Nuevo").CopyTo(esperado, 0);
            Assert.Equal(esperado, Blocks(9, 1));
            // The text is written padded with zeros to 16 bytes, and the editor's copy of sector 2
            // holds it as its second block.
            Assert.Equal(esperado, Read(2, out _).Skip(16).Take(16));
        }

        [Fact]
        public void WritesSectorDataBlocksAndInSector0LeavesBlock0()
        {
            Open();
            Click(ed, "button1_Click");
            var uid = Blocks(0, 1);
            // 16 bytes from text padded with zero characters.
            byte[] b(string texto) => Encoding.ASCII.GetBytes(texto.PadRight(16, '\0'));
            // Typed at the end of each box, as after a click in it: an empty block's box holds no text.
            void Type(string box, string texto) => F<Control>(F<blockData>(ed, box), "textdata").Text += texto;

            Show(3, -1);
            Type("sectorBloque1", "Uno");
            Type("sectorBloque2", "Dos");
            Type("sectorBloque3", "Tres");
            Click(ed, "btnEscribirSector_Click");
            Assert.Equal(b("Uno").Concat(b("Dos")).Concat(b("Tres")), Blocks(12, 3));

            Show(0, -1);
            // Sector 0's boxes are filled with bytes directly; block 0 is left alone.
            F<blockData>(ed, "sectorBloque2").Datos = b("X");
            F<blockData>(ed, "sectorBloque3").Datos = b("Y");
            Click(ed, "btnEscribirSector_Click");
            // Block 0 keeps the UID although the sector was written.
            Assert.Equal(uid.Concat(b("X")).Concat(b("Y")), Blocks(0, 3));
            Assert.Equal(2, messages.Count(m => m == global::IxreTix.localization.strings.DatosEscritos));
        }

        [Fact]
        public void ChangesSectorKeysKeepingItsAccessBytes()
        {
            // Changes sector 4's access bytes at offset 310, so the check below shows the key
            // change keeps them.
            Patch(4 * 64 + 54, 0x78, 0x77, 0x88, 0x00);
            Open();
            Click(ed, "button1_Click");
            Show(4, -1);
            F<MaskedHexBox>(ed, "txtKeyA").Text = "A0 A1 A2 A3 A4 A5";
            F<MaskedHexBox>(ed, "txtKeyB").Text = "B0 B1 B2 B3 B4 B5";
            Click(ed, "btnCambiarPassword_Click");

            // Block 19 is sector 4's trailer: new key A, the patched access bytes, new key B.
            Assert.Equal(new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0x78, 0x77, 0x88, 0x00, 0xB0, 0xB1, 0xB2, 0xB3, 0xB4, 0xB5 }, Blocks(19, 1));
            // After the change the key A box shows FF bytes again.
            Assert.Equal("FF FF FF FF FF FF", F<MaskedHexBox>(ed, "txtKeyA").Text);
        }

        [Fact]
        public void KeyOfWrongLengthIsRefused()
        {
            Open();
            // Three bytes where a key needs six.
            F<MaskedHexBox>(Data, "txtPassword").Text = "FF FF FF";
            Click(ed, "button1_Click");
            Assert.Null(Read(1, out var estado));
            // The read stops before touching the card: sector 1 stays Vacio and the cursor is back
            // to the default.
            Assert.Equal(dataSector.EstadoSector.Vacio, estado);
            Assert.Equal(Cursors.Default, ed.Cursor);

            F<MaskedHexBox>(Data, "txtPassword").Text = "FF FF FF FF FF FF";
            Click(ed, "button1_Click");
            var trailer = Blocks(7, 1);
            F<MaskedHexBox>(ed, "txtKeyB").Text = "B0 B1";
            Click(ed, "btnCambiarPassword_Click");
            // A two-byte key B is refused, so the trailer in block 7 stays as it was.
            Assert.Equal(trailer, Blocks(7, 1));

            var largo = global::IxreTix.localization.strings.longitudPasswordErronea;
            // Each refusal gives one message, the key B one with a prefix.
            Assert.Equal(new[] { largo, "KEY B: " + largo }, messages);
        }

        [Fact]
        public void WithNoInterfaceProgramListsTheNames()
        {
            var salida = new StringWriter();
            var consola = Console.Out;
            // Console output is captured for the check, and restored even if Main throws.
            Console.SetOut(salida);
            try { typeof(Mifare1KEditor).Assembly.GetType("IxreTix.Program").GetMethod("Main", Any).Invoke(null, new object[] { new string[0] }); }
            finally { Console.SetOut(consola); }
            // With no arguments Main prints every reader interface name.
            foreach (var n in Enum.GetNames(typeof(Mifare1KReader.ReaderInterface))) Assert.Contains(n, salida.ToString());
        }
    }
}

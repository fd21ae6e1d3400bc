/*
 * Reads and edits a 1K card through a reader: it loads all 16 sectors into the Mifare1K view,
 * shows the selected sector as hex or text, and writes back one sector, one block, or a new key
 * pair. Sector bytes go from reader.ReadSector into mifare1KData.SetData. They come back out
 * through GetData into the datosTemporales and estadoDatos fields, which MostrarDatosSector splits
 * into 16-byte block editors. Each card action first gets the default key from
 * mifare1KData.ReadPassword, then opens the reader, calls ReadInfo, does its work and closes the
 * reader; writes use the sector's own key when mifare1KData has one, else the default key. After a
 * write, the new bytes are stored as Leido and the view is refreshed through
 * mifare1KData_RequestShowData. Sector 0 is handled as blocks 1 and 2 only, so its buffer is 32
 * bytes rather than 48.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using IxreTix.cardData;
using IxreTix.code;
using CardLibrary;
using CardLibrary.GenericReaders;

namespace IxreTix {
  public class Mifare1KEditor : Form {

    private Mifare1KReader reader;

    private CardInfo cardInfo;

    private Mifare1KReader.ReaderInterface readerInterface;
    /// <summary>
    /// Buffer for the selected sector, as returned by mifare1KData.GetData: 32 bytes for sector 0
    /// and 48 for the others. It is null when nothing has been read.
    /// </summary>
    private byte[] datosTemporales;
    /// <summary>
    /// State of datosTemporales; when it is Erroneo, MostrarDatosSector disables the write and
    /// key-change buttons.
    /// </summary>
    private dataSector.EstadoSector estadoDatos;

    private System.ComponentModel.IContainer components = null;
    private Button btnEscribirBloque;
    private Mifare1K mifare1KData;
    private Panel panel1;
    private GroupBox groupBox1;
    private NumericUpDown selectorSector;
    private Label label1;
    private Panel panel2;
    private GroupBox groupBox2;
    private NumericUpDown selectorBloque;
    private Label label2;
    private blockData bloqueIndividualLeer;
    private blockData bloqueIndividualEscribir;
    private GroupBox groupBox3;
    private MaskedHexBox txtKeyA;
    private GroupBox groupBox4;
    private RichTextBox sectorData;
    private RadioButton radioTexto;
    private RadioButton radioHex;
    private TabControl tabEscribir;
    private TabPage tabSector;
    private TabPage tabBloque;
    private Panel panelBloque1;
    private Panel panel7;
    private Panel panelBloque3;
    private blockData sectorBloque3;
    private Panel panelBloque2;
    private blockData sectorBloque2;
    private blockData sectorBloque1;
    private GroupBox groupBox5;
    private GroupBox groupBox7;
    private GroupBox groupBox6;
    public Button button1;
    public Button btnEscribirSector;
    private Label label4;
    private Label label3;
    private MaskedHexBox txtKeyB;
    public Button btnChangePassword;

    public Mifare1KEditor(string language, Mifare1KReader.ReaderInterface readerInterface) {
      this.readerInterface = readerInterface;
      reader = new Mifare1KReader(readerInterface);
      InitializeComponent();
    }

    /// <summary>
    /// Same as the other constructor, but also sets ReaderName, which Mifare1KEditor_Load appends
    /// to the window title.
    /// </summary>
    public Mifare1KEditor(string language, Mifare1KReader.ReaderInterface readerInterface, string readerName) {
      this.readerInterface = readerInterface;
      this.reader = new Mifare1KReader(readerInterface);
      reader.ReaderName = readerName;
      InitializeComponent();
    }

    /// <summary>
    /// Resetting both selectors and clearing datosTemporales before reading stops stale data from
    /// an earlier card from being shown. If the default key cannot be read, the method shows the
    /// error and returns before the reader is touched.
    /// </summary>
    private void leerTarjeta() {
      this.Cursor = Cursors.WaitCursor;

      selectorSector.Value = selectorSector.Minimum;
      selectorBloque.Value = selectorBloque.Minimum;
      datosTemporales = null;

      byte[] password;
      try {
        password = mifare1KData.ReadPassword;
      }
      catch (Exception ex) {
        MessageBox.Show(ex.Message);
        this.Cursor = Cursors.Default;
        return;
      }

      if (reader == null) return;
      if (reader.Open()) {
        try {
          cardInfo = reader.ReadInfo();
          if (cardInfo != null) {
            mifare1KData.SetInfo(cardInfo);
            // Lets the grid repaint with the card info before the sector reads begin.
            Application.DoEvents();
            if (cardInfo != null) {
              // Reads sectors 0 to 15; a failure in one sector is recorded by leerSector and does
              // not stop the loop.
              for (byte s = 0; s < 16; s++) {
                leerSector(cardInfo, s, password);
              }
            }
            else {
              MessageBox.Show(IxreTix.localization.strings.TarjetaNoEncontrada);
            }
          }
          else {
            MessageBox.Show(IxreTix.localization.strings.TarjetaNoEncontrada);
          }
        }
        catch (Exception ex) {
          // Exceptions whose message contains this exact text are shown as the localized
          // DeviceNotFound message; all others show their own message.
          if (ex.Message.Contains("No se pudo comunicar con el dispositivo")) {
            MessageBox.Show(IxreTix.localization.strings.DeviceNotFound);
          }
          else {
            MessageBox.Show(ex.Message);
          }
        }
      }
      // Close runs whether or not Open succeeded.
      reader.Close();
      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Tries the default key first. If that throws, it retries with the sector's own key from
    /// mifare1KData. A sector ends as Erroneo with null data when both attempts fail, when no
    /// sector key exists, or when a read returns null.
    /// </summary>
    private void leerSector(CardInfo info, byte sector, byte[] key) {
      try {
        byte[] r;

        r = reader.ReadSector(cardInfo, sector, key);
        if (r != null) {
          mifare1KData.SetData(dataSector.EstadoSector.Leido, sector, r);
        }
        else {
          mifare1KData.SetData(dataSector.EstadoSector.Erroneo, sector, null);
        }
      }
      catch {
        byte[] currentKey = mifare1KData.GetSectorPassword(sector);
        if (currentKey != null) {
          byte[] r;
          try {
            r = reader.ReadSector(cardInfo, sector, currentKey);
            if (r != null) {
              mifare1KData.SetData(dataSector.EstadoSector.Leido, sector, r);
            }
            else {
              mifare1KData.SetData(dataSector.EstadoSector.Erroneo, sector, null);
            }
          }
          catch {
            mifare1KData.SetData(dataSector.EstadoSector.Erroneo, sector, null);
          }
        }
        else {
          mifare1KData.SetData(dataSector.EstadoSector.Erroneo, sector, null);
        }
      }
    }

    private void button1_Click(object sender, EventArgs e) {
      leerTarjeta();
    }

    /// <summary>
    /// Writes the block selected by selectorSector and selectorBloque with the bytes in
    /// bloqueIndividualEscribir, then updates the sector copy held by mifare1KData to match.
    /// </summary>
    private void btnEscribirBloque_Click(object sender, EventArgs e) {
      byte[] password;

      try {
        password = mifare1KData.ReadPassword;
      }
      catch (Exception ex) {
        MessageBox.Show(ex.Message);
        return;
      }

      this.Cursor = Cursors.WaitCursor;
      if (reader.Open()) {
        try {
          cardInfo = reader.ReadInfo();

          Application.DoEvents();
          if (cardInfo != null) {
            byte[] datos = bloqueIndividualEscribir.Datos;
            byte[] sectorKey = mifare1KData.GetSectorPassword((int)selectorSector.Value);

            if (sectorKey != null) {
              reader.WriteBlock(cardInfo, (byte)selectorSector.Value, (byte)selectorBloque.Value, sectorKey, datos);
            }
            else {
              reader.WriteBlock(cardInfo, (byte)selectorSector.Value, (byte)selectorBloque.Value, password, datos);
            }

            // Block numbers map to editors just as in MostrarDatosSector: block 0 goes to
            // sectorBloque1, block 1 to sectorBloque2, and block 2 to sectorBloque3.
            if (selectorBloque.Value == 0) {
              sectorBloque1.Datos = datos;
            }
            if (selectorBloque.Value == 1) {
              sectorBloque2.Datos = datos;
            }
            if (selectorBloque.Value == 2) {
              sectorBloque3.Datos = datos;
            }

            // Rebuilds the sector buffer from the editors, so the stored copy includes the block
            // just written. Sector 0 gives 32 bytes (blocks 1 and 2); any other sector gives 48
            // bytes.
            if (selectorSector.Value == 0) {
              datos = new byte[16 * 2];
              Array.Copy(sectorBloque2.Datos, 0, datos, 0, 16);
              Array.Copy(sectorBloque3.Datos, 0, datos, 16, 16);
            }
            else {
              datos = new byte[16 * 3];
              Array.Copy(sectorBloque1.Datos, 0, datos, 0, 16);
              Array.Copy(sectorBloque2.Datos, 0, datos, 16, 16);
              Array.Copy(sectorBloque3.Datos, 0, datos, 32, 16);
            }
            mifare1KData.SetData(dataSector.EstadoSector.Leido, (int)selectorSector.Value, datos);
            mifare1KData_RequestShowData(this, new RequestedShowDataEvent((byte)selectorSector.Value, (byte)selectorBloque.Value));
            MessageBox.Show(IxreTix.localization.strings.DatosEscritos);
          }
          else {
            MessageBox.Show(IxreTix.localization.strings.TarjetaNoEncontrada);
          }
        }
        catch (Exception ex) {
          if (ex.Message.Contains("No se pudo comunicar con el dispositivo")) {
            MessageBox.Show(IxreTix.localization.strings.DeviceNotFound);
          }
          else {
            MessageBox.Show(ex.Message);
          }
        }
      }
      this.Cursor = Cursors.Default;
      reader.Close();
    }

    /// <summary>
    /// Selects the requested sector and block, and refreshes the display even when a selector
    /// already has that value. Assigning a NumericUpDown its current value does not raise
    /// ValueChanged, so the handler is called by hand in that case. Bloque −1 means show the
    /// whole-sector tab and reset the block selector; any other value opens the single-block tab.
    /// </summary>
    void mifare1KData_RequestShowData(object sender, code.RequestedShowDataEvent e) {
      int last = (int)selectorSector.Value;

      selectorSector.Value = e.Sector;
      if (last == e.Sector) selectorSector_ValueChanged(this, EventArgs.Empty);

      if (e.Bloque != -1) {
        last = (int)selectorBloque.Value;
        selectorBloque.Value = e.Bloque;
        tabEscribir.SelectedTab = tabBloque;
        if (e.Bloque == last) {
          selectorSector_ValueChanged(this, EventArgs.Empty);
        }
      }
      else {
        tabEscribir.SelectedTab = tabSector;
        selectorBloque.Value = selectorBloque.Minimum;
      }
    }

    /// <summary>
    /// Sector 0 starts its block range at 1, so block 0 of that sector cannot be chosen.
    /// estadoDatos and datosTemporales must be loaded before MostrarDatosSector runs, because it
    /// reads both.
    /// </summary>
    private void selectorSector_ValueChanged(object sender, EventArgs e) {
      if (selectorSector.Value == 0) {
        selectorBloque.Minimum = 1;
      }
      else {
        selectorBloque.Minimum = 0;
      }

      datosTemporales = mifare1KData.GetData((int)selectorSector.Value, out estadoDatos);

      if (estadoDatos == dataSector.EstadoSector.Erroneo) {
        sectorData.BackColor = Color.Red;
        sectorData.ForeColor = Color.White;
      }
      else {
        sectorData.BackColor = SystemColors.Window;
        sectorData.ForeColor = SystemColors.ControlText;
      }

      MostrarDatosSector();
    }

    /// <summary>
    /// Redraws every view from datosTemporales. All editors are cleared first, so a null buffer
    /// leaves them empty. The buffer is cut into 16-byte slices. In sector 0, slice 0 goes to
    /// sectorBloque2 and slice 1 to sectorBloque3; in other sectors, slices 0 to 2 fill
    /// sectorBloque1 to sectorBloque3. The selected block also gets its own copy in
    /// bloqueIndividualLeer.
    /// </summary>
    private void MostrarDatosSector() {
      btnEscribirSector.Enabled = !(estadoDatos == dataSector.EstadoSector.Erroneo);
      btnEscribirBloque.Enabled = !(estadoDatos == dataSector.EstadoSector.Erroneo);
      btnChangePassword.Enabled = !(estadoDatos == dataSector.EstadoSector.Erroneo);
      this.sectorData.Clear();
      sectorBloque1.Datos = null;
      sectorBloque2.Datos = null;
      sectorBloque3.Datos = null;
      this.bloqueIndividualLeer.Datos = null;
      this.bloqueIndividualEscribir.Datos = null;

      panelBloque1.Visible = selectorSector.Value != 0;

      if (datosTemporales == null) return;
      byte[] temporal = new byte[16];
      Array.Copy(datosTemporales, 0, temporal, 0, 16);

      if ((selectorBloque.Value == 0 && selectorSector.Value != 0) || (selectorBloque.Value == 1 && selectorSector.Value == 0)) {
        // A clone, so bloqueIndividualLeer and the sector editor never share the same array.
        bloqueIndividualLeer.Datos = (byte[])temporal.Clone();
      }
      if (selectorSector.Value != 0) {
        sectorBloque1.Datos = temporal;
      }
      else {
        sectorBloque2.Datos = temporal;
      }
      temporal = new byte[16];
      Array.Copy(datosTemporales, 16, temporal, 0, 16);

      if (selectorSector.Value != 0) {
        sectorBloque2.Datos = temporal;
      }
      else {
        sectorBloque3.Datos = temporal;
      }
      if ((selectorBloque.Value == 1 && selectorSector.Value != 0) || (selectorBloque.Value == 2 && selectorSector.Value == 0)) {
        bloqueIndividualLeer.Datos = (byte[])temporal.Clone();
      }
      if (selectorSector.Value != 0) {
        temporal = new byte[16];
        Array.Copy(datosTemporales, 32, temporal, 0, 16);
        sectorBloque3.Datos = temporal;
        if (selectorBloque.Value == 2) {
          bloqueIndividualLeer.Datos = (byte[])temporal.Clone();
        }
      }

      // Hex view: each byte is written as two digits and a space, with a line break after every 16
      // bytes. For example, 48 bytes give three lines.
      if (radioHex.Checked) {
        for (int i = 0; i < datosTemporales.Length; i++) {
          string hex = String.Format("{0:X02} ", datosTemporales[i]);
          sectorData.AppendText(hex);
          if ((i + 1) % 16 == 0) {
            sectorData.AppendText(Environment.NewLine);
          }
        }
      }
      else {
        // Text view: decodes 16 bytes at a time as ASCII and turns zero bytes into spaces. A
        // 32-byte sector 0 buffer gives two lines; a 48-byte buffer gives three. A shorter final
        // chunk is cut to the bytes that remain.
        int index = 0, length = 16;

        while (index < datosTemporales.Length && length != 0) {
          if ((index + length) >= datosTemporales.Length) length = datosTemporales.Length - index;
          string s = Encoding.ASCII.GetString(datosTemporales, index, length);
          sectorData.AppendText(s.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), " "));
          index += length;
          if (index < datosTemporales.Length) sectorData.AppendText(Environment.NewLine);
        }
      }
    }

    /// <summary>
    /// Only radioTexto is wired; because the two radio buttons share a group box, checking radioHex
    /// also unchecks radioTexto, which raises this event.
    /// </summary>
    private void radioTexto_CheckedChanged(object sender, EventArgs e) {
      MostrarDatosSector();
    }

    private void selectorBloque_ValueChanged(object sender, EventArgs e) {
      MostrarDatosSector();
    }

    /// <summary>
    /// Writes the whole sector as it stands in the three block editors (two for sector 0), using
    /// the same key choice and refresh as the single-block write.
    /// </summary>
    private void btnEscribirSector_Click(object sender, EventArgs e) {
      byte[] password;

      try {
        password = mifare1KData.ReadPassword;
      }
      catch (Exception ex) {
        MessageBox.Show(ex.Message);
        return;
      }

      this.Cursor = Cursors.WaitCursor;
      if (reader.Open()) {
        try {
          cardInfo = reader.ReadInfo();

          Application.DoEvents();
          if (cardInfo != null) {
            byte[] datos;
            if (selectorSector.Value == 0) {
              datos = new byte[16 * 2];
              Array.Copy(sectorBloque2.Datos, 0, datos, 0, 16);
              Array.Copy(sectorBloque3.Datos, 0, datos, 16, 16);
            }
            else {
              datos = new byte[16 * 3];
              Array.Copy(sectorBloque1.Datos, 0, datos, 0, 16);
              Array.Copy(sectorBloque2.Datos, 0, datos, 16, 16);
              Array.Copy(sectorBloque3.Datos, 0, datos, 32, 16);
            }
            byte[] sectorKey = mifare1KData.GetSectorPassword((int)selectorSector.Value);

            if (sectorKey != null) {
              reader.WriteSector(cardInfo, (byte)selectorSector.Value, sectorKey, datos);
            }
            else {
              reader.WriteSector(cardInfo, (byte)selectorSector.Value, password, datos);
            }

            mifare1KData.SetData(dataSector.EstadoSector.Leido, (int)selectorSector.Value, datos);
            mifare1KData_RequestShowData(this, new RequestedShowDataEvent((byte)selectorSector.Value, -1));
            MessageBox.Show(IxreTix.localization.strings.DatosEscritos);
          }
          else {
            MessageBox.Show(IxreTix.localization.strings.TarjetaNoEncontrada);
          }
        }
        catch (Exception ex) {
          if (ex.Message.Contains("No se pudo comunicar con el dispositivo")) {
            MessageBox.Show(IxreTix.localization.strings.DeviceNotFound);
          }
          else {
            MessageBox.Show(ex.Message);
          }
        }
      }
      reader.Close();
      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Builds a 16-byte trailer: key A in bytes 0–5, key B in bytes 10–15, and the card's current
    /// access bytes in 6–9. The key boxes are parsed before the reader opens, so bad input aborts
    /// with no card access.
    /// </summary>
    private void btnCambiarPassword_Click(object sender, EventArgs e) {
      byte[] password;
      byte[] trailer = new byte[16];

      try {
        password = mifare1KData.ReadPassword;
        Array.Copy(getKeyA, 0, trailer, 0, 6);
        Array.Copy(getKeyB, 0, trailer, 10, 6);
      }
      catch (Exception ex) {
        MessageBox.Show(ex.Message);
        return;
      }

      this.Cursor = Cursors.WaitCursor;
      if (reader == null) return;
      if (reader.Open()) {
        try {
          cardInfo = reader.ReadInfo();
          if (cardInfo != null) {
            byte[] currentKey = mifare1KData.GetSectorPassword(Convert.ToInt32(selectorSector.Value));
            if (currentKey != null) {
              // Offset 54 is 3 × 16 + 6, meaning bytes 6–9 of the sector's fourth block. Copying
              // them keeps the existing access bytes.
              Array.Copy(reader.ReadSectorComplete(cardInfo, (byte)selectorSector.Value, currentKey), 54, trailer, 6, 4);
              reader.WriteBlock(cardInfo, (byte)selectorSector.Value, 3, currentKey, trailer);
            }
            else {
              Array.Copy(reader.ReadSectorComplete(cardInfo, (byte)selectorSector.Value, password), 54, trailer, 6, 4);
              reader.WriteBlock(cardInfo, (byte)selectorSector.Value, 3, password, trailer);
            }
            // Afterwards the view shows the sector's first editable block: 0 in general, 1 for
            // sector 0.
            byte changeDisplayBlock = 0;
            if (selectorSector.Value == 0) {
              changeDisplayBlock = 1;
            }
            mifare1KData_RequestShowData(this, new RequestedShowDataEvent((byte)selectorSector.Value, changeDisplayBlock));
            MessageBox.Show(IxreTix.localization.strings.DatosEscritos);
          }
          else {
            MessageBox.Show(IxreTix.localization.strings.TarjetaNoEncontrada);
            this.Cursor = Cursors.Arrow;
            reader.Close();
            return;
          }

          // Both key boxes go back to all-FF only after a successful write; an exception skips
          // this.
          txtKeyA.Text = "FF FF FF FF FF FF";
          txtKeyB.Text = "FF FF FF FF FF FF";
        }
        catch (Exception ex) {
          if (ex.Message.Contains("No se pudo comunicar con el dispositivo")) {
            MessageBox.Show(IxreTix.localization.strings.DeviceNotFound);
          }
          else {
            MessageBox.Show(ex.Message);
          }
        }
      }
      this.Cursor = Cursors.Arrow;
      reader.Close();
    }

    /// <summary>
    /// Parses txtKeyA into 6 bytes. Spaces are removed, and exactly 12 hex digits must remain. For
    /// example, "01 23 45 67 89 AB" becomes {0x01, 0x23, 0x45, 0x67, 0x89, 0xAB}. A wrong length
    /// throws with a localized message; a non-hex pair makes Convert.ToByte throw.
    /// </summary>
    public byte[] getKeyA {
      get {
        try {
          byte[] temp = new byte[6];
          String str = txtKeyA.Text.Replace(" ", string.Empty);
          if (str.Length != 12) throw new Exception("KEY A: " + IxreTix.localization.strings.longitudPasswordErronea);

          for (int i = 0; i < str.Length; i += 2) {
            temp[i / 2] = Convert.ToByte(str.Substring(i, 2), 16);
          }
          return temp;
        }
        catch (Exception ex) {
          throw ex;
        }
      }
    }

    /// <summary>
    /// Same parsing as getKeyA, but for txtKeyB and with a "KEY B: " message prefix.
    /// </summary>
    public byte[] getKeyB {
      get {
        try {
          byte[] temp = new byte[6];
          String str = txtKeyB.Text.Replace(" ", string.Empty);
          if (str.Length != 12) throw new Exception("KEY B: " + IxreTix.localization.strings.longitudPasswordErronea);

          for (int i = 0; i < str.Length; i += 2) {
            temp[i / 2] = Convert.ToByte(str.Substring(i, 2), 16);
          }
          return temp;
        }
        catch (Exception ex) {
          throw ex;
        }
      }
    }


    /// <summary>
    /// Shows the reader name in the title only when the second constructor set a non-empty name.
    /// </summary>
    private void Mifare1KEditor_Load(object sender, EventArgs e) {
      if (reader.ReaderName != null && reader.ReaderName != "") {
        this.Text = this.Text + " [" + reader.ReaderName + "]";
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// selectorSector allows 0 to 15, one value for each sector read by leerTarjeta. selectorBloque
    /// starts with the range 1–2, which fits sector 0; selectorSector_ValueChanged later moves its
    /// minimum between 0 and 1.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mifare1KEditor));
      this.button1 = new Button();
      this.panel1 = new Panel();
      this.mifare1KData = new Mifare1K();
      this.selectorSector = new NumericUpDown();
      this.label1 = new Label();
      this.panel2 = new Panel();
      this.groupBox3 = new GroupBox();
      this.label4 = new Label();
      this.label3 = new Label();
      this.txtKeyB = new MaskedHexBox();
      this.btnChangePassword = new Button();
      this.txtKeyA = new MaskedHexBox();
      this.groupBox4 = new GroupBox();
      this.radioTexto = new RadioButton();
      this.radioHex = new RadioButton();
      this.sectorData = new RichTextBox();
      this.tabEscribir = new TabControl();
      this.tabSector = new TabPage();
      this.panel7 = new Panel();
      this.btnEscribirSector = new Button();
      this.panelBloque3 = new Panel();
      this.groupBox7 = new GroupBox();
      this.sectorBloque3 = new blockData();
      this.panelBloque2 = new Panel();
      this.groupBox6 = new GroupBox();
      this.sectorBloque2 = new blockData();
      this.panelBloque1 = new Panel();
      this.groupBox5 = new GroupBox();
      this.sectorBloque1 = new blockData();
      this.tabBloque = new TabPage();
      this.groupBox2 = new GroupBox();
      this.bloqueIndividualEscribir = new blockData();
      this.btnEscribirBloque = new Button();
      this.groupBox1 = new GroupBox();
      this.bloqueIndividualLeer = new blockData();
      this.label2 = new Label();
      this.selectorBloque = new NumericUpDown();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.selectorSector)).BeginInit();
      this.groupBox3.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.tabEscribir.SuspendLayout();
      this.tabSector.SuspendLayout();
      this.panel7.SuspendLayout();
      this.panelBloque3.SuspendLayout();
      this.groupBox7.SuspendLayout();
      this.panelBloque2.SuspendLayout();
      this.groupBox6.SuspendLayout();
      this.panelBloque1.SuspendLayout();
      this.groupBox5.SuspendLayout();
      this.tabBloque.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.selectorBloque)).BeginInit();
      this.SuspendLayout();
      // 
      // button1
      // 
      resources.ApplyResources(this.button1, "button1");
      this.button1.Name = "button1";
      this.button1.UseVisualStyleBackColor = true;
      this.button1.Click += new EventHandler(this.button1_Click);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.mifare1KData);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // mifare1KData
      // 
      resources.ApplyResources(this.mifare1KData, "mifare1KData");
      this.mifare1KData.Name = "mifare1KData";
      this.mifare1KData.RequestShowData += new EventHandler<RequestedShowDataEvent>(this.mifare1KData_RequestShowData);
      // 
      // selectorSector
      // 
      this.selectorSector.BorderStyle = BorderStyle.FixedSingle;
      resources.ApplyResources(this.selectorSector, "selectorSector");
      this.selectorSector.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
      this.selectorSector.Name = "selectorSector";
      this.selectorSector.ValueChanged += new EventHandler(this.selectorSector_ValueChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // panel2
      // 
      this.panel2.BackColor = Color.Black;
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.label4);
      this.groupBox3.Controls.Add(this.label3);
      this.groupBox3.Controls.Add(this.txtKeyB);
      this.groupBox3.Controls.Add(this.btnChangePassword);
      this.groupBox3.Controls.Add(this.txtKeyA);
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // txtKeyB
      // 
      resources.ApplyResources(this.txtKeyB, "txtKeyB");
      this.txtKeyB.Name = "txtKeyB";
      // 
      // btnChangePassword
      // 
      resources.ApplyResources(this.btnChangePassword, "btnChangePassword");
      this.btnChangePassword.Name = "btnChangePassword";
      this.btnChangePassword.UseVisualStyleBackColor = true;
      this.btnChangePassword.Click += new EventHandler(this.btnCambiarPassword_Click);
      // 
      // txtKeyA
      // 
      resources.ApplyResources(this.txtKeyA, "txtKeyA");
      this.txtKeyA.Name = "txtKeyA";
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.radioTexto);
      this.groupBox4.Controls.Add(this.radioHex);
      this.groupBox4.Controls.Add(this.sectorData);
      resources.ApplyResources(this.groupBox4, "groupBox4");
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.TabStop = false;
      // 
      // radioTexto
      // 
      resources.ApplyResources(this.radioTexto, "radioTexto");
      this.radioTexto.Checked = true;
      this.radioTexto.Name = "radioTexto";
      this.radioTexto.TabStop = true;
      this.radioTexto.UseVisualStyleBackColor = true;
      this.radioTexto.CheckedChanged += new EventHandler(this.radioTexto_CheckedChanged);
      // 
      // radioHex
      // 
      resources.ApplyResources(this.radioHex, "radioHex");
      this.radioHex.Name = "radioHex";
      this.radioHex.UseVisualStyleBackColor = true;
      // 
      // sectorData
      // 
      this.sectorData.BackColor = SystemColors.Window;
      this.sectorData.BorderStyle = BorderStyle.None;
      resources.ApplyResources(this.sectorData, "sectorData");
      this.sectorData.Name = "sectorData";
      this.sectorData.ReadOnly = true;
      // 
      // tabEscribir
      // 
      this.tabEscribir.Controls.Add(this.tabSector);
      this.tabEscribir.Controls.Add(this.tabBloque);
      this.tabEscribir.HotTrack = true;
      resources.ApplyResources(this.tabEscribir, "tabEscribir");
      this.tabEscribir.Name = "tabEscribir";
      this.tabEscribir.SelectedIndex = 0;
      // 
      // tabSector
      // 
      this.tabSector.Controls.Add(this.panel7);
      this.tabSector.Controls.Add(this.panelBloque3);
      this.tabSector.Controls.Add(this.panelBloque2);
      this.tabSector.Controls.Add(this.panelBloque1);
      resources.ApplyResources(this.tabSector, "tabSector");
      this.tabSector.Name = "tabSector";
      this.tabSector.UseVisualStyleBackColor = true;
      // 
      // panel7
      // 
      this.panel7.Controls.Add(this.btnEscribirSector);
      resources.ApplyResources(this.panel7, "panel7");
      this.panel7.Name = "panel7";
      // 
      // btnEscribirSector
      // 
      resources.ApplyResources(this.btnEscribirSector, "btnEscribirSector");
      this.btnEscribirSector.Name = "btnEscribirSector";
      this.btnEscribirSector.UseVisualStyleBackColor = true;
      this.btnEscribirSector.Click += new EventHandler(this.btnEscribirSector_Click);
      // 
      // panelBloque3
      // 
      this.panelBloque3.Controls.Add(this.groupBox7);
      resources.ApplyResources(this.panelBloque3, "panelBloque3");
      this.panelBloque3.Name = "panelBloque3";
      // 
      // groupBox7
      // 
      this.groupBox7.Controls.Add(this.sectorBloque3);
      resources.ApplyResources(this.groupBox7, "groupBox7");
      this.groupBox7.Name = "groupBox7";
      this.groupBox7.TabStop = false;
      // 
      // sectorBloque3
      // 
      this.sectorBloque3.Datos = new byte[16];
      resources.ApplyResources(this.sectorBloque3, "sectorBloque3");
      this.sectorBloque3.Name = "sectorBloque3";
      this.sectorBloque3.ReadOnly = false;
      // 
      // panelBloque2
      // 
      this.panelBloque2.Controls.Add(this.groupBox6);
      resources.ApplyResources(this.panelBloque2, "panelBloque2");
      this.panelBloque2.Name = "panelBloque2";
      // 
      // groupBox6
      // 
      this.groupBox6.Controls.Add(this.sectorBloque2);
      resources.ApplyResources(this.groupBox6, "groupBox6");
      this.groupBox6.Name = "groupBox6";
      this.groupBox6.TabStop = false;
      // 
      // sectorBloque2
      // 
      this.sectorBloque2.Datos = new byte[16];
      resources.ApplyResources(this.sectorBloque2, "sectorBloque2");
      this.sectorBloque2.Name = "sectorBloque2";
      this.sectorBloque2.ReadOnly = false;
      // 
      // panelBloque1
      // 
      this.panelBloque1.Controls.Add(this.groupBox5);
      resources.ApplyResources(this.panelBloque1, "panelBloque1");
      this.panelBloque1.Name = "panelBloque1";
      // 
      // groupBox5
      // 
      this.groupBox5.Controls.Add(this.sectorBloque1);
      resources.ApplyResources(this.groupBox5, "groupBox5");
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.TabStop = false;
      // 
      // sectorBloque1
      // 
      this.sectorBloque1.Datos = new byte[16];
      resources.ApplyResources(this.sectorBloque1, "sectorBloque1");
      this.sectorBloque1.Name = "sectorBloque1";
      this.sectorBloque1.ReadOnly = false;
      // 
      // tabBloque
      // 
      this.tabBloque.Controls.Add(this.groupBox2);
      this.tabBloque.Controls.Add(this.groupBox1);
      this.tabBloque.Controls.Add(this.label2);
      this.tabBloque.Controls.Add(this.selectorBloque);
      resources.ApplyResources(this.tabBloque, "tabBloque");
      this.tabBloque.Name = "tabBloque";
      this.tabBloque.UseVisualStyleBackColor = true;
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.bloqueIndividualEscribir);
      this.groupBox2.Controls.Add(this.btnEscribirBloque);
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // bloqueIndividualEscribir
      // 
      this.bloqueIndividualEscribir.Datos = new byte[16];
      resources.ApplyResources(this.bloqueIndividualEscribir, "bloqueIndividualEscribir");
      this.bloqueIndividualEscribir.Name = "bloqueIndividualEscribir";
      this.bloqueIndividualEscribir.ReadOnly = false;
      // 
      // btnEscribirBloque
      // 
      resources.ApplyResources(this.btnEscribirBloque, "btnEscribirBloque");
      this.btnEscribirBloque.Name = "btnEscribirBloque";
      this.btnEscribirBloque.UseVisualStyleBackColor = true;
      this.btnEscribirBloque.Click += new EventHandler(this.btnEscribirBloque_Click);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.bloqueIndividualLeer);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // bloqueIndividualLeer
      // 
      this.bloqueIndividualLeer.Datos = new byte[16];
      resources.ApplyResources(this.bloqueIndividualLeer, "bloqueIndividualLeer");
      this.bloqueIndividualLeer.Name = "bloqueIndividualLeer";
      this.bloqueIndividualLeer.ReadOnly = true;
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // selectorBloque
      // 
      resources.ApplyResources(this.selectorBloque, "selectorBloque");
      this.selectorBloque.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
      this.selectorBloque.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.selectorBloque.Name = "selectorBloque";
      this.selectorBloque.Value = new decimal(new int[] { 1, 0, 0, 0 });
      this.selectorBloque.ValueChanged += new EventHandler(this.selectorBloque_ValueChanged);
      // 
      // Mifare1KEditor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = Color.FromArgb(229, 238, 254);
      this.Controls.Add(this.tabEscribir);
      this.Controls.Add(this.groupBox4);
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.selectorSector);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.button1);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "Mifare1KEditor";
      this.Load += new EventHandler(this.Mifare1KEditor_Load);
      this.panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.selectorSector)).EndInit();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.groupBox4.ResumeLayout(false);
      this.groupBox4.PerformLayout();
      this.tabEscribir.ResumeLayout(false);
      this.tabSector.ResumeLayout(false);
      this.panel7.ResumeLayout(false);
      this.panelBloque3.ResumeLayout(false);
      this.groupBox7.ResumeLayout(false);
      this.panelBloque2.ResumeLayout(false);
      this.groupBox6.ResumeLayout(false);
      this.panelBloque1.ResumeLayout(false);
      this.groupBox5.ResumeLayout(false);
      this.tabBloque.ResumeLayout(false);
      this.tabBloque.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.selectorBloque)).EndInit();
      this.ResumeLayout(false);
    }
  }
}

/*
 * A 16-byte block editor control that shows the same bytes either as spaced hex pairs in hexdata
 * or as ASCII in textdata, switched by the two radio buttons. `datos` holds the bytes: UpdateText
 * renders it into both boxes, and updateData parses whichever box is visible back into it. Zero
 * bytes are drawn as spaces in the text view. To keep them zero, `stringData` keeps the last
 * rendered text so unedited text is not reparsed, and `espacio` marks positions where a space was
 * really typed. Reading Datos commits pending edits first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TextBoxUtils;

namespace IxreTix.cardData
{
    class blockData : UserControl
    {
        private byte[] datos = new byte[16];
        private bool readOnly = false;
        /// <summary>
        /// One flag per byte position, set when the space key is typed there and cleared whenever
        /// the text baseline is rebuilt.
        /// </summary>
        private bool[] espacio = new bool[16];
        /// <summary>
        /// Text last rendered from datos into textdata; updateData reparses the text view only when
        /// the current text differs from it.
        /// </summary>
        private string stringData;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton radioText;
        private System.Windows.Forms.RadioButton radioHex;
        private MaskedHexBox hexdata;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private TextBoxUtils.ExtMaskedTextBox textdata;

        public blockData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Also fires when radioHex is checked, since both buttons sit in panel1 and only this one
        /// has a handler. updateData runs before the visibility swap, so it parses the box being
        /// left.
        /// </summary>
        private void radioText_CheckedChanged(object sender, EventArgs e)
        {
            updateData();
            this.textdata.Visible = this.radioText.Checked;
            this.hexdata.Visible = this.radioHex.Checked;
        }

        public bool ReadOnly
        {
            get {return readOnly;}
            set {
                readOnly = value;
                if (readOnly)
                {
                    this.hexdata.ReadOnly = true;
                    this.textdata.ReadOnly = true;
                } 
                else {
                    this.hexdata.ReadOnly = false;
                    this.textdata.ReadOnly = false;
                }
            }
            
        }

        public byte[] Datos
        {
            get {
                updateData();
                return this.datos;
            }

            // Clearing both boxes, rendering, then recording stringData makes the fresh text the
            // baseline, so a later read does not treat it as an edit.
            set { 
                datos = value;
                this.hexdata.Text = string.Empty;
                this.textdata.Text = string.Empty;
                UpdateText();
                stringData = this.textdata.Text;
                Array.Clear(espacio, 0, espacio.Length);
            }
        }

        /// <summary>
        /// Any exception, such as an odd-length hex string (Substring past the end) or more than 32
        /// hex digits (index 16), is shown in a message box instead of propagating.
        /// </summary>
        private void updateData()
        {
            try
            {
                if (textdata.Visible)
                {
                    if (textdata.Text != stringData)
                    {
                        byte[] temporal = System.Text.Encoding.ASCII.GetBytes(textdata.Text);
                        Array.Resize(ref temporal, 16);

                        if (datos == null)
                        {
                            datos = new byte[16];
                        }

                        for (int x = 0; x < 16; x++)
                        {
                            // An unflagged space over a zero byte keeps the zero. With
                            // datos[3]=0x00 and temporal[3]=0x20, the byte stays 0x00 unless
                            // espacio[3] was set by typing a space there.
                            if (datos[x] == 0x00)
                            {
                                if (temporal[x] == 0x20 && espacio[x] == false)
                                {
                                    datos[x] = 0x00;
                                }
                                else
                                {
                                    datos[x] = temporal[x];
                                }
                            }
                            else
                            {
                                datos[x] = temporal[x];
                            }
                        }
                    }
                }
                else
                {
                    // Pairs map to bytes in order: "41 42 " becomes "4142", setting datos[0]=0x41
                    // and datos[1]=0x42 and leaving later bytes unchanged.
                    string texto = hexdata.Text.Replace(" ", string.Empty);

                    if (datos == null)
                    {
                        datos = new byte[16];
                    }
                    for (int x = 0; x < texto.Length; x = x + 2)
                    {
                        datos[x / 2] = Convert.ToByte(texto.Substring(x, 2), 16);
                    }
                    
                }

                UpdateText();
                if (hexdata.Visible)
                {
                    stringData = this.textdata.Text;
                    Array.Clear(espacio, 0, espacio.Length);
                }
            }
            catch(Exception e) { 
                MessageBox.Show("Error en funcion UpdateData. " + e.Message);
            }
            
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits plus a space, so {0x0A,0xFF} gives "0A FF ".
        /// The ASCII view shows bytes above 0x7F as '?' and zeros as spaces, and is empty when
        /// every byte is zero or space.
        /// </summary>
        private void UpdateText()
        {
            if (this.datos == null)
            {
                hexdata.Text = string.Empty;
                textdata.Text = string.Empty;
                return;
            }

            string mascara=string.Empty;
            for (int x = 0; x < datos.Length; x++)
            {   
               mascara += string.Format("{0:X02} ",datos[x]);
            }
            hexdata.Text = mascara;

            mascara = System.Text.Encoding.ASCII.GetString(datos);
            if (mascara.Replace('\0', ' ').Trim() == string.Empty)
            {
                textdata.Text = string.Empty;
            } else {
                textdata.Text = System.Text.Encoding.ASCII.GetString(datos).Replace('\0',' ');
            }
        }

        private void textdata_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A caret beyond the last byte makes the index fail, and the empty catch ignores it.
            if (e.KeyChar == 32)
            {
                TextBoxUtils.CharPoint caret = this.textdata.GetCaretLCPosition;
                try
                {
                    espacio[caret.CharPosition] = true;
                }
                catch
                {
                }
            }
        }

        private void textdata_KeyDown(object sender, KeyEventArgs e)
        {
            // Replacing a selection, Back and Delete shift characters, so pending text is
            // committed first and the per-position space flags are dropped rather than left
            // misaligned.
            if (this.textdata.SelectionLength > 0)
            {
                updateData();
                Array.Clear(espacio, 0, espacio.Length);
            }
            else
            {
                if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
                {
                    updateData();
                    Array.Clear(espacio, 0, espacio.Length);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(blockData));
            this.radioText = new System.Windows.Forms.RadioButton();
            this.radioHex = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textdata = new TextBoxUtils.ExtMaskedTextBox();
            this.hexdata = new MaskedHexBox();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioText
            // 
            this.radioText.AccessibleDescription = null;
            this.radioText.AccessibleName = null;
            resources.ApplyResources(this.radioText, "radioText");
            this.radioText.BackgroundImage = null;
            this.radioText.Checked = true;
            this.radioText.Name = "radioText";
            this.radioText.TabStop = true;
            this.radioText.UseVisualStyleBackColor = true;
            this.radioText.CheckedChanged += new System.EventHandler(this.radioText_CheckedChanged);
            // 
            // radioHex
            // 
            this.radioHex.AccessibleDescription = null;
            this.radioHex.AccessibleName = null;
            resources.ApplyResources(this.radioHex, "radioHex");
            this.radioHex.BackgroundImage = null;
            this.radioHex.Name = "radioHex";
            this.radioHex.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.radioHex);
            this.panel1.Controls.Add(this.radioText);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.AccessibleDescription = null;
            this.panel2.AccessibleName = null;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackgroundImage = null;
            this.panel2.Controls.Add(this.textdata);
            this.panel2.Controls.Add(this.hexdata);
            this.panel2.Font = null;
            this.panel2.Name = "panel2";
            // 
            // textdata
            // 
            this.textdata.AccessibleDescription = null;
            this.textdata.AccessibleName = null;
            resources.ApplyResources(this.textdata, "textdata");
            this.textdata.AsciiOnly = true;
            this.textdata.BackgroundImage = null;
            this.textdata.Name = "textdata";
            this.textdata.ShortcutsEnabled = false;
            this.textdata.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textdata_KeyDown);
            this.textdata.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textdata_KeyPress);
            // 
            // hexdata
            // 
            this.hexdata.AccessibleDescription = null;
            this.hexdata.AccessibleName = null;
            resources.ApplyResources(this.hexdata, "hexdata");
            this.hexdata.BackColor = System.Drawing.SystemColors.Window;
            this.hexdata.BackgroundImage = null;
            this.hexdata.Name = "hexdata";
            // 
            // blockData
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = null;
            this.Name = "blockData";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

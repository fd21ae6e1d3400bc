/*
 * Dialog that collects a sector key as six hex bytes. Password converts between bytes and the
 * spaced text of the masked box, and LeerClave parses that text. Aceptar and Cancelar close the
 * dialog through their DialogResult values, and the caller positions it by setting Location.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxreTix.cardData
{
    /// <summary>
    /// Dialog asking for a sector's own key as 6 hex bytes. It opens where its caller sets Location.
    /// </summary>
    class sectorPassword : Form
    {
        private Label label1;
        private MaskedHexBox txtPassword;
        private Button btnAceptar;
        private Button btnCancelar;

        public sectorPassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting shows the key as spaced hex (null leaves the box empty); reading gives its 6 bytes
        /// or throws.
        /// </summary>
        public byte[] Password
        {
            get { return LeerClave(txtPassword); }
            // BitConverter gives "A0-01-…"; swapping dashes for spaces matches the ">AA AA …"
            // mask, so {0xA0, 0x01} shows as "A0 01".
            set { txtPassword.Text = value == null ? string.Empty : BitConverter.ToString(value).Replace('-', ' '); }
        }

        /// <summary>
        /// 12 hex digits once spaces are removed give 6 bytes; any other length throws.
        /// </summary>
        internal static byte[] LeerClave(MaskedHexBox caja)
        {
            string str = caja.Text.Replace(" ", string.Empty);
            if (str.Length != 12) throw new Exception(IxreTix.localization.strings.longitudPasswordErronea);
            byte[] clave = new byte[6];
            for (int i = 0; i < str.Length; i += 2)
            {
                // Each character pair is parsed as base 16, so "A0" becomes 160; a non-hex pair
                // makes Convert.ToByte throw.
                clave[i / 2] = Convert.ToByte(str.Substring(i, 2), 16);
            }
            return clave;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.txtPassword = new MaskedHexBox();
            this.btnAceptar = new Button();
            this.btnCancelar = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Clave:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(60, 12);
            this.txtPassword.Mask = ">AA AA AA AA AA AA";
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(150, 20);
            // 
            // btnAceptar
            // 
            this.btnAceptar.DialogResult = DialogResult.OK;
            this.btnAceptar.Location = new Point(54, 45);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new Size(75, 23);
            this.btnAceptar.Text = "Aceptar";
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(135, 45);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(75, 23);
            this.btnCancelar.Text = "Cancelar";
            // 
            // sectorPassword
            // 
            this.AcceptButton = this.btnAceptar;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(224, 80);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnAceptar);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "sectorPassword";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Clave del sector";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

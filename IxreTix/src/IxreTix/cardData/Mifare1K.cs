using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IxreTix.code;

namespace IxreTix.cardData
{
    /// <summary>
    /// The whole card: its details, the key entered for reading it and one dataSector row per
    /// sector, 0 to 15, holding the bytes last read or written there and their state.
    /// </summary>
    class Mifare1K : UserControl
    {
        private byte[][] datos = new byte[16][];
        private dataSector.EstadoSector[] estados = Enumerable.Repeat(dataSector.EstadoSector.Vacio, 16).ToArray();

        private IxreTix.controls.CardInfo cardInfo;
        private Label label1;
        private MaskedHexBox txtPassword;
        private dataSector[] sectores = new dataSector[16];

        /// <summary>
        /// Raised when a sector's row is clicked, with that sector and block -1 (the whole sector).
        /// </summary>
        public event EventHandler<RequestedShowDataEvent> RequestShowData;

        public Mifare1K()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The entered key's 6 bytes; throws when it is not 12 hex digits.
        /// </summary>
        public byte[] ReadPassword
        {
            get { return sectorPassword.LeerClave(txtPassword); }
        }

        public void SetInfo(CardLibrary.CardInfo info)
        {
            cardInfo.SetInfo(info);
        }

        /// <summary>
        /// Keeps the sector's bytes and state and shows them on its row.
        /// </summary>
        public void SetData(dataSector.EstadoSector estado, int sector, byte[] data)
        {
            datos[sector] = data;
            estados[sector] = estado;
            sectores[sector].Estado = estado;
            sectores[sector].Datos = data;
        }

        public byte[] GetData(int sector, out dataSector.EstadoSector estado)
        {
            estado = estados[sector];
            return datos[sector];
        }

        /// <summary>
        /// The key set from the sector's row menu, or null when none was set.
        /// </summary>
        public byte[] GetSectorPassword(int sector)
        {
            return sectores[sector].Password;
        }

        private void sector_Clicked(object sender, RequestedShowDataEvent e)
        {
            if (this.RequestShowData != null)
            {
                this.RequestShowData(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.cardInfo = new IxreTix.controls.CardInfo();
            this.label1 = new Label();
            this.txtPassword = new MaskedHexBox();
            this.SuspendLayout();
            // 
            // cardInfo
            // 
            this.cardInfo.Location = new Point(0, 0);
            this.cardInfo.Name = "cardInfo";
            this.cardInfo.Size = new Size(310, 90);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0, 99);
            this.label1.Name = "label1";
            this.label1.Text = "Clave de lectura:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(110, 96);
            this.txtPassword.Mask = ">AA AA AA AA AA AA";
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(150, 20);
            this.txtPassword.Text = "FF FF FF FF FF FF";
            // 
            // sectores
            // 
            for (byte i = 0; i < 16; i++)
            {
                this.sectores[i] = new dataSector();
                this.sectores[i].Location = new Point(0, 125 + i * 24);
                this.sectores[i].Name = "sector" + i;
                this.sectores[i].NumeroSector = i;
                this.sectores[i].Clicked += new EventHandler<RequestedShowDataEvent>(this.sector_Clicked);
                this.Controls.Add(this.sectores[i]);
            }
            // 
            // Mifare1K
            // 
            this.Controls.Add(this.cardInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtPassword);
            this.Name = "Mifare1K";
            this.Size = new Size(310, 510);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

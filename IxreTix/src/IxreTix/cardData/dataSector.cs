/*
 * A WinForms user control that shows one sector of card data: its number in a colored status box,
 * plus the sector bytes as ASCII text or hex. The owner sets NumeroSector, Estado and Datos, and
 * setting Datos redraws the label and may reset the state to empty. An options button opens a
 * context menu that toggles hex view or opens a sectorPassword dialog, whose result is kept in
 * Password. Clicking the data text raises Clicked with the sector number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using IxreTix.code;


namespace IxreTix.cardData
{
    class dataSector : UserControl
    {
        
        #region Variables
        private byte numeroSector;
        private byte[] datos;
        private byte[] password;
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private Label sector;
        private Panel fondo;
        private Button Opciones;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuPassword;
        private Panel panel1;
        private Label dataLabel;
        private ToolStripMenuItem menuHex;
        private ToolTip toolTip;
        #endregion

        #region Constructor
        public dataSector()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Events Methods
        private void Opciones_Click(object sender, EventArgs e)
        {
            this.contextMenuStrip1.Show(this.Opciones, new Point(0, this.Opciones.Height));
        }
        #endregion

        #region Public Methods
        public enum EstadoSector
        {
            Leido,
            Erroneo,
            Vacio,
        }

        /// <summary>
        /// Starts as Vacio, which matches the white background and black number set in
        /// InitializeComponent.
        /// </summary>
        private EstadoSector estado = EstadoSector.Vacio;
        public EstadoSector Estado
        {
            // Setting the state also recolors the box: red with white text for Erroneo, green with
            // white for Leido, white with black for Vacio.
            set
            {
                this.estado = value;
                switch (this.estado)
                {
                    case EstadoSector.Erroneo:
                        this.fondo.BackColor = Color.Red;
                        this.sector.ForeColor = Color.White;
                        break;
                    case EstadoSector.Leido:
                        this.fondo.BackColor = Color.Green;
                        this.sector.ForeColor = Color.White;
                        break;
                    case EstadoSector.Vacio:
                        this.fondo.BackColor = Color.White;
                        this.sector.ForeColor = Color.Black;
                        break;
                    default:
                        break;
                }
            }
            get { return this.estado; }
        }
        
        public byte NumeroSector {
            set {
                this.numeroSector = value;
                this.sector.Text = value.ToString();
            }
            get { return this.numeroSector; }
        }
        
        /// <summary>
        /// Write-only; the array reference is stored as given and rendered at once, so the current
        /// state must already be set if it should survive an empty result.
        /// </summary>
        public byte[] Datos {
            set { 
                this.datos = value;
                showData();
            }
        }

        public byte[] Password
        {
            get{ return this.password; }
        }

        #endregion
        
        #region Manage Data Representation
        private void showData() {
            if (this.datos == null) {
                this.dataLabel.Text = String.Empty;
                // Null data clears the text but keeps an Erroneo state, so a failed sector stays
                // red; any other state drops to Vacio.
                if (this.estado != EstadoSector.Erroneo)
                {
                    this.Estado = EstadoSector.Vacio;
                }
            } else {
                bool vacio = true;
                // A sector whose bytes are all zero counts as empty: it shows no text and forces
                // Vacio, even over Leido or Erroneo.
                for (int i = 0; i < this.datos.Length; i++) {
                    if (this.datos[i] != 0) vacio = false;
                }
                if (!vacio) {
                    if (!this.menuHex.Checked)
                    {
                        // NUL bytes become spaces, so bytes 41 00 42 display as "A B".
                        this.dataLabel.Text = Encoding.ASCII.GetString(this.datos).Replace('\0', ' ');
                    }
                    else
                    {
                        this.dataLabel.Text = String.Empty;
                        for (int i = 0; i < this.datos.Length; i++)
                        {
                            // Each byte becomes two uppercase hex digits and a space, so {0x0A,
                            // 0xFF} gives "0A FF " with a trailing space.
                            this.dataLabel.Text += string.Format("{0:X02}", this.datos[i]) + " ";
                        }
                    }
                } else {
                    this.dataLabel.Text = String.Empty;
                    this.Estado = EstadoSector.Vacio;
                }
            }
        
            // The label truncates with an ellipsis, so the tooltip repeats the full text.
            this.toolTip.SetToolTip(this.dataLabel, this.dataLabel.Text);
        }

        /// <summary>
        /// CheckOnClick flips Checked before Click is raised, so showData sees the newly chosen
        /// mode.
        /// </summary>
        private void menuHex_Click(object sender, EventArgs e)
        {
            this.showData();
        }
        #endregion

        #region Password
        private void menuPassword_Click(object sender, EventArgs e)
        {
            sectorPassword pass = new sectorPassword();
            
            // Places the dialog at this control's top-left corner on screen.
            pass.Location = this.PointToScreen(Point.Empty);
            
            pass.Password = this.password;
            if (pass.ShowDialog(this) == DialogResult.OK)
            {
                // If reading the dialog's password throws, the stored password is cleared and the
                // error message shown; Cancel leaves it unchanged.
                try
                {
                    this.password = pass.Password;
                }
                catch (Exception ex)
                {
                    this.password = null;
                    MessageBox.Show(ex.Message);
                }
            }
            pass.Dispose();
        }
        #endregion

        #region Auto Read
        public event EventHandler<RequestedShowDataEvent> Clicked;
        private void dataLabel_Click(object sender, EventArgs e)
        {
            if (this.Clicked != null)
            {
                // Raised only when a handler is attached.
                this.Clicked(this, new RequestedShowDataEvent(this.numeroSector, -1));
            }
        }
        #endregion

        #region Component Designer
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the context menu and tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dataSector));
            this.sector = new Label();
            this.fondo = new Panel();
            this.Opciones = new Button();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.menuHex = new ToolStripMenuItem();
            this.menuPassword = new ToolStripMenuItem();
            this.panel1 = new Panel();
            this.dataLabel = new Label();
            this.toolTip = new ToolTip(this.components);
            this.fondo.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sector
            // 
            this.sector.AccessibleDescription = null;
            this.sector.AccessibleName = null;
            resources.ApplyResources(this.sector, "sector");
            this.sector.ForeColor = Color.Black;
            this.sector.Name = "sector";
            this.toolTip.SetToolTip(this.sector, resources.GetString("sector.ToolTip"));
            // 
            // fondo
            // 
            this.fondo.AccessibleDescription = null;
            this.fondo.AccessibleName = null;
            resources.ApplyResources(this.fondo, "fondo");
            this.fondo.BackColor = Color.White;
            this.fondo.BackgroundImage = null;
            this.fondo.BorderStyle = BorderStyle.FixedSingle;
            this.fondo.Controls.Add(this.sector);
            this.fondo.Font = null;
            this.fondo.Name = "fondo";
            this.toolTip.SetToolTip(this.fondo, resources.GetString("fondo.ToolTip"));
            // 
            // Opciones
            // 
            this.Opciones.AccessibleDescription = null;
            this.Opciones.AccessibleName = null;
            resources.ApplyResources(this.Opciones, "Opciones");
            this.Opciones.BackgroundImage = null;
            this.Opciones.FlatAppearance.BorderSize = 0;
            this.Opciones.Name = "Opciones";
            this.toolTip.SetToolTip(this.Opciones, resources.GetString("Opciones.ToolTip"));
            this.Opciones.UseVisualStyleBackColor = false;
            this.Opciones.Click += new EventHandler(this.Opciones_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.AccessibleDescription = null;
            this.contextMenuStrip1.AccessibleName = null;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.BackgroundImage = null;
            this.contextMenuStrip1.Font = null;
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.menuHex,
                this.menuPassword});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowCheckMargin = true;
            this.contextMenuStrip1.ShowImageMargin = false;
            this.toolTip.SetToolTip(this.contextMenuStrip1, resources.GetString("contextMenuStrip1.ToolTip"));
            // 
            // menuHex
            // 
            this.menuHex.AccessibleDescription = null;
            this.menuHex.AccessibleName = null;
            resources.ApplyResources(this.menuHex, "menuHex");
            this.menuHex.BackgroundImage = null;
            this.menuHex.CheckOnClick = true;
            this.menuHex.Name = "menuHex";
            this.menuHex.ShortcutKeyDisplayString = null;
            this.menuHex.Click += new EventHandler(this.menuHex_Click);
            // 
            // menuPassword
            // 
            this.menuPassword.AccessibleDescription = null;
            this.menuPassword.AccessibleName = null;
            resources.ApplyResources(this.menuPassword, "menuPassword");
            this.menuPassword.BackgroundImage = null;
            this.menuPassword.Name = "menuPassword";
            this.menuPassword.ShortcutKeyDisplayString = null;
            this.menuPassword.Click += new EventHandler(this.menuPassword_Click);
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = SystemColors.Window;
            this.panel1.BackgroundImage = null;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.dataLabel);
            this.panel1.Cursor = Cursors.Hand;
            this.panel1.Font = null;
            this.panel1.ForeColor = SystemColors.ControlText;
            this.panel1.Name = "panel1";
            this.toolTip.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
            // 
            // dataLabel
            // 
            this.dataLabel.AccessibleDescription = null;
            this.dataLabel.AccessibleName = null;
            resources.ApplyResources(this.dataLabel, "dataLabel");
            this.dataLabel.AutoEllipsis = true;
            this.dataLabel.Font = null;
            this.dataLabel.Name = "dataLabel";
            this.toolTip.SetToolTip(this.dataLabel, resources.GetString("dataLabel.ToolTip"));
            this.dataLabel.UseCompatibleTextRendering = true;
            this.dataLabel.UseMnemonic = false;
            this.dataLabel.Click += new EventHandler(this.dataLabel_Click);
            // 
            // dataSector
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.Opciones);
            this.Controls.Add(this.fondo);
            this.Font = null;
            this.Name = "dataSector";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.fondo.ResumeLayout(false);
            this.fondo.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

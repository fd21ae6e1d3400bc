using Syncfusion.Windows.Forms.Tools;
namespace ImageProcessing
{
    partial class ImageProcessing
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageProcessing));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAccept = new Syncfusion.Windows.Forms.ButtonAdv();
            this.btnCancel = new Syncfusion.Windows.Forms.ButtonAdv();
            this.toolStripEx2 = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.toolStripPanelItem1 = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.lblSeparator = new System.Windows.Forms.Label();
            this.btnBrightnessContrast = new System.Windows.Forms.ToolStripButton();
            this.btnGamma = new System.Windows.Forms.ToolStripButton();
            this.btnGrayscale = new System.Windows.Forms.ToolStripButton();
            this.btnCharpen = new System.Windows.Forms.ToolStripButton();
            this.btnSmooth = new System.Windows.Forms.ToolStripButton();
            this.btnInvert = new System.Windows.Forms.ToolStripButton();
            this.btnFilter = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnRed = new System.Windows.Forms.ToolStripMenuItem();
            this.btnGreen = new System.Windows.Forms.ToolStripMenuItem();
            this.btnBlue = new System.Windows.Forms.ToolStripMenuItem();
            this.btnYellow = new System.Windows.Forms.ToolStripMenuItem();
            this.btnBrown = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPink = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOrange = new System.Windows.Forms.ToolStripMenuItem();
            this.btnViolet = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSkyBlue = new System.Windows.Forms.ToolStripMenuItem();
            this.btnForestGreen = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemUndo2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemClearImage2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemResize2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRotate2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRotate90_ = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRotate180_ = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRotate270_ = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFlip2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFlipH2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFlipV2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCrop2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemInsert2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemInsertText2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemInsertImage2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemInsertShape2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSaveChanges = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExit2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStripEx2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblSeparator);
            this.panel1.Controls.Add(this.btnAccept);
            this.panel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnAccept
            // 
            resources.ApplyResources(this.btnAccept, "btnAccept");
            this.btnAccept.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.btnAccept.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(165)))), ((int)(((byte)(220)))));
            this.btnAccept.BeforeTouchSize = new System.Drawing.Size(75, 23);
            this.btnAccept.ForeColor = System.Drawing.Color.White;
            this.btnAccept.IsBackStageButton = false;
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.UseVisualStyle = true;
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(165)))), ((int)(((byte)(220)))));
            this.btnCancel.BeforeTouchSize = new System.Drawing.Size(75, 23);
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.IsBackStageButton = false;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyle = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // toolStripEx2
            // 
            this.toolStripEx2.BorderStyle = Syncfusion.Windows.Forms.Tools.ToolStripBorderStyle.RoundedRectangle;
            this.toolStripEx2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripEx2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripEx2.Image = null;
            this.toolStripEx2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnBrightnessContrast,
            this.btnGamma,
            this.toolStripSeparator3,
            this.btnInvert,
            this.btnGrayscale,
            this.btnFilter,
            this.toolStripSeparator1,
            this.toolStripPanelItem1,
            this.toolStripSeparator2,
            this.btnSave});
            resources.ApplyResources(this.toolStripEx2, "toolStripEx2");
            this.toolStripEx2.Name = "toolStripEx2";
            this.toolStripEx2.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Black;
            this.toolStripEx2.ShowLauncher = false;
            // 
            // toolStripPanelItem1
            // 
            this.toolStripPanelItem1.CausesValidation = false;
            this.toolStripPanelItem1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripPanelItem1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnCharpen,
            this.btnSmooth});
            this.toolStripPanelItem1.Name = "toolStripPanelItem1";
            resources.ApplyResources(this.toolStripPanelItem1, "toolStripPanelItem1");
            this.toolStripPanelItem1.Transparent = true;
            // 
            // lblSeparator
            // 
            this.lblSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblSeparator, "lblSeparator");
            this.lblSeparator.Name = "lblSeparator";
            // 
            // btnBrightnessContrast
            // 
            this.btnBrightnessContrast.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnBrightnessContrast.Image = global::ImageProcessing.Properties.Resources.contrast;
            resources.ApplyResources(this.btnBrightnessContrast, "btnBrightnessContrast");
            this.btnBrightnessContrast.Name = "btnBrightnessContrast";
            this.btnBrightnessContrast.Click += new System.EventHandler(this.btnBrightnessContrast_Click);
            // 
            // btnGamma
            // 
            this.btnGamma.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnGamma.Image = global::ImageProcessing.Properties.Resources.color_adjustment_red;
            resources.ApplyResources(this.btnGamma, "btnGamma");
            this.btnGamma.Name = "btnGamma";
            this.btnGamma.Click += new System.EventHandler(this.btnGamma_Click);
            // 
            // btnGrayscale
            // 
            this.btnGrayscale.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnGrayscale.Image = global::ImageProcessing.Properties.Resources.convert_color_to_gray;
            resources.ApplyResources(this.btnGrayscale, "btnGrayscale");
            this.btnGrayscale.Name = "btnGrayscale";
            this.btnGrayscale.Click += new System.EventHandler(this.btnGrayscale_Click);
            // 
            // btnCharpen
            // 
            this.btnCharpen.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCharpen.Image = global::ImageProcessing.Properties.Resources.sharpen;
            resources.ApplyResources(this.btnCharpen, "btnCharpen");
            this.btnCharpen.Name = "btnCharpen";
            this.btnCharpen.Click += new System.EventHandler(this.btnCharpen_Click);
            // 
            // btnSmooth
            // 
            this.btnSmooth.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSmooth.Image = global::ImageProcessing.Properties.Resources.blur;
            resources.ApplyResources(this.btnSmooth, "btnSmooth");
            this.btnSmooth.Name = "btnSmooth";
            this.btnSmooth.Click += new System.EventHandler(this.btnSmooth_Click);
            // 
            // btnInvert
            // 
            this.btnInvert.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnInvert.Image = global::ImageProcessing.Properties.Resources.invert;
            resources.ApplyResources(this.btnInvert, "btnInvert");
            this.btnInvert.Name = "btnInvert";
            this.btnInvert.Click += new System.EventHandler(this.btnInvert_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnRed,
            this.btnGreen,
            this.btnBlue,
            this.btnYellow,
            this.btnBrown,
            this.btnPink,
            this.btnOrange,
            this.btnViolet,
            this.btnSkyBlue,
            this.btnForestGreen});
            this.btnFilter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnFilter.Image = global::ImageProcessing.Properties.Resources.color_pick;
            resources.ApplyResources(this.btnFilter, "btnFilter");
            this.btnFilter.Name = "btnFilter";
            // 
            // btnRed
            // 
            this.btnRed.BackColor = System.Drawing.SystemColors.Control;
            this.btnRed.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnRed.Image = global::ImageProcessing.Properties.Resources.red;
            this.btnRed.Name = "btnRed";
            resources.ApplyResources(this.btnRed, "btnRed");
            this.btnRed.Click += new System.EventHandler(this.btnRed_Click);
            // 
            // btnGreen
            // 
            this.btnGreen.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnGreen.Image = global::ImageProcessing.Properties.Resources.green;
            this.btnGreen.Name = "btnGreen";
            resources.ApplyResources(this.btnGreen, "btnGreen");
            this.btnGreen.Click += new System.EventHandler(this.btnGreen_Click);
            // 
            // btnBlue
            // 
            this.btnBlue.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnBlue.Image = global::ImageProcessing.Properties.Resources.blue;
            this.btnBlue.Name = "btnBlue";
            resources.ApplyResources(this.btnBlue, "btnBlue");
            this.btnBlue.Click += new System.EventHandler(this.btnBlue_Click);
            // 
            // btnYellow
            // 
            this.btnYellow.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnYellow.Image = global::ImageProcessing.Properties.Resources.yellow;
            this.btnYellow.Name = "btnYellow";
            resources.ApplyResources(this.btnYellow, "btnYellow");
            this.btnYellow.Click += new System.EventHandler(this.btnYellow_Click);
            // 
            // btnBrown
            // 
            this.btnBrown.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnBrown.Image = global::ImageProcessing.Properties.Resources.brown;
            this.btnBrown.Name = "btnBrown";
            resources.ApplyResources(this.btnBrown, "btnBrown");
            this.btnBrown.Click += new System.EventHandler(this.btnBrown_Click);
            // 
            // btnPink
            // 
            this.btnPink.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnPink.Image = global::ImageProcessing.Properties.Resources.pink;
            this.btnPink.Name = "btnPink";
            resources.ApplyResources(this.btnPink, "btnPink");
            this.btnPink.Click += new System.EventHandler(this.btnPink_Click);
            // 
            // btnOrange
            // 
            this.btnOrange.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnOrange.Image = global::ImageProcessing.Properties.Resources.orange;
            this.btnOrange.Name = "btnOrange";
            resources.ApplyResources(this.btnOrange, "btnOrange");
            this.btnOrange.Click += new System.EventHandler(this.btnOrange_Click);
            // 
            // btnViolet
            // 
            this.btnViolet.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnViolet.Image = global::ImageProcessing.Properties.Resources.violet;
            this.btnViolet.Name = "btnViolet";
            resources.ApplyResources(this.btnViolet, "btnViolet");
            this.btnViolet.Click += new System.EventHandler(this.btnViolet_Click);
            // 
            // btnSkyBlue
            // 
            this.btnSkyBlue.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnSkyBlue.Image = global::ImageProcessing.Properties.Resources.LightSkyBlue;
            this.btnSkyBlue.Name = "btnSkyBlue";
            resources.ApplyResources(this.btnSkyBlue, "btnSkyBlue");
            this.btnSkyBlue.Click += new System.EventHandler(this.btnSkyBlue_Click);
            // 
            // btnForestGreen
            // 
            this.btnForestGreen.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnForestGreen.Image = global::ImageProcessing.Properties.Resources.ForestGreen;
            this.btnForestGreen.Name = "btnForestGreen";
            resources.ApplyResources(this.btnForestGreen, "btnForestGreen");
            this.btnForestGreen.Click += new System.EventHandler(this.btnForestGreen_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(238)))), ((int)(((byte)(254)))));
            this.btnSave.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSave.Image = global::ImageProcessing.Properties.Resources.diskette;
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemUndo2,
            this.toolStripSeparator4,
            this.menuItemClearImage2,
            this.menuItemResize2,
            this.menuItemRotate2,
            this.menuItemFlip2,
            this.menuItemCrop2,
            this.menuItemInsert2,
            this.toolStripSeparator5,
            this.menuItemSaveChanges,
            this.menuItemExit2});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // menuItemUndo2
            // 
            this.menuItemUndo2.Name = "menuItemUndo2";
            resources.ApplyResources(this.menuItemUndo2, "menuItemUndo2");
            this.menuItemUndo2.Click += new System.EventHandler(this.menuItemUndo2_Click);
            // 
            // menuItemClearImage2
            // 
            this.menuItemClearImage2.Name = "menuItemClearImage2";
            resources.ApplyResources(this.menuItemClearImage2, "menuItemClearImage2");
            this.menuItemClearImage2.Click += new System.EventHandler(this.menuItemClearImage2_Click);
            // 
            // menuItemResize2
            // 
            this.menuItemResize2.Name = "menuItemResize2";
            resources.ApplyResources(this.menuItemResize2, "menuItemResize2");
            this.menuItemResize2.Click += new System.EventHandler(this.menuItemResize2_Click);
            // 
            // menuItemRotate2
            // 
            this.menuItemRotate2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRotate90_,
            this.menuItemRotate180_,
            this.menuItemRotate270_});
            this.menuItemRotate2.Name = "menuItemRotate2";
            resources.ApplyResources(this.menuItemRotate2, "menuItemRotate2");
            // 
            // menuItemRotate90_
            // 
            this.menuItemRotate90_.Name = "menuItemRotate90_";
            resources.ApplyResources(this.menuItemRotate90_, "menuItemRotate90_");
            this.menuItemRotate90_.Click += new System.EventHandler(this.menuItemRotate90__Click);
            // 
            // menuItemRotate180_
            // 
            this.menuItemRotate180_.Name = "menuItemRotate180_";
            resources.ApplyResources(this.menuItemRotate180_, "menuItemRotate180_");
            this.menuItemRotate180_.Click += new System.EventHandler(this.menuItemRotate180__Click);
            // 
            // menuItemRotate270_
            // 
            this.menuItemRotate270_.Name = "menuItemRotate270_";
            resources.ApplyResources(this.menuItemRotate270_, "menuItemRotate270_");
            this.menuItemRotate270_.Click += new System.EventHandler(this.menuItemRotate270__Click);
            // 
            // menuItemFlip2
            // 
            this.menuItemFlip2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFlipH2,
            this.menuItemFlipV2});
            this.menuItemFlip2.Name = "menuItemFlip2";
            resources.ApplyResources(this.menuItemFlip2, "menuItemFlip2");
            // 
            // menuItemFlipH2
            // 
            this.menuItemFlipH2.Name = "menuItemFlipH2";
            resources.ApplyResources(this.menuItemFlipH2, "menuItemFlipH2");
            this.menuItemFlipH2.Click += new System.EventHandler(this.menuItemFlipH2_Click);
            // 
            // menuItemFlipV2
            // 
            this.menuItemFlipV2.Name = "menuItemFlipV2";
            resources.ApplyResources(this.menuItemFlipV2, "menuItemFlipV2");
            this.menuItemFlipV2.Click += new System.EventHandler(this.menuItemFlipV2_Click);
            // 
            // menuItemCrop2
            // 
            this.menuItemCrop2.Name = "menuItemCrop2";
            resources.ApplyResources(this.menuItemCrop2, "menuItemCrop2");
            this.menuItemCrop2.Click += new System.EventHandler(this.menuItemCrop2_Click);
            // 
            // menuItemInsert2
            // 
            this.menuItemInsert2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemInsertText2,
            this.menuItemInsertImage2,
            this.menuItemInsertShape2});
            this.menuItemInsert2.Name = "menuItemInsert2";
            resources.ApplyResources(this.menuItemInsert2, "menuItemInsert2");
            // 
            // menuItemInsertText2
            // 
            this.menuItemInsertText2.Name = "menuItemInsertText2";
            resources.ApplyResources(this.menuItemInsertText2, "menuItemInsertText2");
            this.menuItemInsertText2.Click += new System.EventHandler(this.menuItemInsertText2_Click);
            // 
            // menuItemInsertImage2
            // 
            this.menuItemInsertImage2.Name = "menuItemInsertImage2";
            resources.ApplyResources(this.menuItemInsertImage2, "menuItemInsertImage2");
            this.menuItemInsertImage2.Click += new System.EventHandler(this.menuItemInsertImage2_Click);
            // 
            // menuItemInsertShape2
            // 
            this.menuItemInsertShape2.Name = "menuItemInsertShape2";
            resources.ApplyResources(this.menuItemInsertShape2, "menuItemInsertShape2");
            this.menuItemInsertShape2.Click += new System.EventHandler(this.menuItemInsertShape2_Click);
            // 
            // menuItemSaveChanges
            // 
            this.menuItemSaveChanges.Name = "menuItemSaveChanges";
            resources.ApplyResources(this.menuItemSaveChanges, "menuItemSaveChanges");
            this.menuItemSaveChanges.Click += new System.EventHandler(this.menuItemSaveChanges_Click);
            // 
            // menuItemExit2
            // 
            this.menuItemExit2.Name = "menuItemExit2";
            resources.ApplyResources(this.menuItemExit2, "menuItemExit2");
            this.menuItemExit2.Click += new System.EventHandler(this.menuItemExit2_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // ImageProcessing
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.toolStripEx2);
            this.Controls.Add(this.panel1);
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "ImageProcessing";
            this.Load += new System.EventHandler(this.ImageProcessing_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ImageProcessing_Paint);
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.toolStripEx2.ResumeLayout(false);
            this.toolStripEx2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripButton btnBrightnessContrast;
        private ToolStripEx toolStripEx2;
        private System.Windows.Forms.ToolStripButton btnGamma;
        private System.Windows.Forms.ToolStripButton btnGrayscale;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem toolStripPanelItem1;
        private System.Windows.Forms.ToolStripButton btnCharpen;
        private System.Windows.Forms.ToolStripButton btnSmooth;
        private System.Windows.Forms.ToolStripButton btnInvert;
        private System.Windows.Forms.ToolStripDropDownButton btnFilter;
        private System.Windows.Forms.ToolStripMenuItem btnRed;
        private System.Windows.Forms.ToolStripMenuItem btnGreen;
        private System.Windows.Forms.ToolStripMenuItem btnBlue;
        private System.Windows.Forms.ToolStripMenuItem btnYellow;
        private System.Windows.Forms.ToolStripMenuItem btnBrown;
        private System.Windows.Forms.ToolStripMenuItem btnPink;
        private System.Windows.Forms.ToolStripMenuItem btnOrange;
        private System.Windows.Forms.ToolStripMenuItem btnViolet;
        private System.Windows.Forms.ToolStripMenuItem btnSkyBlue;
        private System.Windows.Forms.ToolStripMenuItem btnForestGreen;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.Label lblSeparator;
        private Syncfusion.Windows.Forms.ButtonAdv btnAccept;
        private Syncfusion.Windows.Forms.ButtonAdv btnCancel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemUndo2;
        private System.Windows.Forms.ToolStripMenuItem menuItemClearImage2;
        private System.Windows.Forms.ToolStripMenuItem menuItemResize2;
        private System.Windows.Forms.ToolStripMenuItem menuItemRotate2;
        private System.Windows.Forms.ToolStripMenuItem menuItemRotate90_;
        private System.Windows.Forms.ToolStripMenuItem menuItemRotate180_;
        private System.Windows.Forms.ToolStripMenuItem menuItemRotate270_;
        private System.Windows.Forms.ToolStripMenuItem menuItemFlip2;
        private System.Windows.Forms.ToolStripMenuItem menuItemFlipH2;
        private System.Windows.Forms.ToolStripMenuItem menuItemFlipV2;
        private System.Windows.Forms.ToolStripMenuItem menuItemCrop2;
        private System.Windows.Forms.ToolStripMenuItem menuItemInsert2;
        private System.Windows.Forms.ToolStripMenuItem menuItemInsertText2;
        private System.Windows.Forms.ToolStripMenuItem menuItemInsertImage2;
        private System.Windows.Forms.ToolStripMenuItem menuItemInsertShape2;
        private System.Windows.Forms.ToolStripMenuItem menuItemSaveChanges;
        private System.Windows.Forms.ToolStripMenuItem menuItemExit2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    }
}

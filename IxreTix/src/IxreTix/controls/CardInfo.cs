/*
 * A read-only rich-text panel that describes one detected card. SetInfo clears the display and
 * picks a formatter by the exact runtime type of the CardLibrary.CardInfo it receives. Each
 * formatter appends labelled lines, switching SelectionFont between bold labels and regular text.
 * Each formatter renders the UID through getFormattedUSN, using the USNBaseFormat and
 * USNReverseMode values read from Settings.Default. No state is kept between calls other than the
 * display's text.
 */
using CardLibrary;
using CardLibrary.Cards;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxreTix.controls
{
    class CardInfo : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox display;
        private System.Windows.Forms.Panel panel1;

        public CardInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matching compares exact types, so a subclass of any listed type matches none and falls
        /// through to the dashed placeholder. Clearing first makes each call replace the previous
        /// description rather than append to it. A null info throws at the first GetType call.
        /// </summary>
        public void SetInfo(CardLibrary.CardInfo info)
        {
            display.Clear();
            if (info.GetType() == typeof(SpringCardInfo))
            {
                SetSpringCardInfo((SpringCardInfo)info);
                return;
            }
            if (info.GetType() == typeof(LGM6600CardInfo))
            {
                SetLGM6600Info((LGM6600CardInfo)info);
                return;
            }
            if (info.GetType() == typeof(LGM4200CardInfo))
            {
                SetLGM4200Info((LGM4200CardInfo)info);
                return;
            }
            if (info.GetType() == typeof(LGM2200CardInfo))
            {
                SetLGM2200Info((LGM2200CardInfo)info);
                return;
            }
            if (info.GetType() == typeof(GenericPCSCardInfo))
            {
                SetGenericPCSCInfo((GenericPCSCardInfo)info);
                return;
            }
            if (info.GetType() == typeof(SpringCardspecificPCSCInfo))
            {
                SetSpringCardPCSCInfo((SpringCardspecificPCSCInfo)info);
                return;
            }
            if (info.GetType() == typeof(EWTJ680CardInfo))
            {
                SetEWTJ680Info((EWTJ680CardInfo)info);
                return;
            }
            display.AppendText("---------");
        }

        /// <summary>
        /// Layout shared by the EWTJ680, LGM2200, LGM4200 and both PCSC formatters. A non-empty
        /// CardType goes on its own line in regular weight, followed by a bold "UID: " label.
        /// Unlike SetLGM6600Info, this pattern does not switch the font back before appending the
        /// UID value.
        /// </summary>
        private void SetEWTJ680Info(EWTJ680CardInfo eWTJ680CardInfo)
        {
            Font boldFont = new Font(display.Font, FontStyle.Bold);
            Font selectionFont = new Font(display.Font, FontStyle.Regular);
            display.SelectionFont = selectionFont;
            if (eWTJ680CardInfo.CardType != null && eWTJ680CardInfo.CardType != "")
            {
                display.AppendText("Info:" + eWTJ680CardInfo.CardType);
                display.AppendText(Environment.NewLine);
            }
            display.SelectionFont = boldFont;
            display.AppendText("UID: ");
            // The settings are application-scoped, defaulting to "HEX" and false, and the same two
            // values plus a final argument of 0 are passed by every formatter here.
            string formattedUSN = eWTJ680CardInfo.getFormattedUSN(IxreTix.Properties.Settings.Default.USNBaseFormat, IxreTix.Properties.Settings.Default.USNReverseMode, 0);
            display.AppendText(formattedUSN);
        }

        /// <summary>
        /// Same layout as SetEWTJ680Info, applied to LGM2200 results.
        /// </summary>
        private void SetLGM2200Info(LGM2200CardInfo lGM2200CardInfo)
        {
            Font boldFont = new Font(display.Font, FontStyle.Bold);
            Font selectionFont = new Font(display.Font, FontStyle.Regular);
            display.SelectionFont = selectionFont;
            if (lGM2200CardInfo.CardType != null && lGM2200CardInfo.CardType != "")
            {
                display.AppendText("Info:" + lGM2200CardInfo.CardType);
                display.AppendText(Environment.NewLine);
            }
            display.SelectionFont = boldFont;
            display.AppendText("UID: ");
            string formattedUSN = lGM2200CardInfo.getFormattedUSN(IxreTix.Properties.Settings.Default.USNBaseFormat, IxreTix.Properties.Settings.Default.USNReverseMode, 0);
            display.AppendText(formattedUSN);
        }

        /// <summary>
        /// Same layout as SetEWTJ680Info, applied to LGM4200 results.
        /// </summary>
        private void SetLGM4200Info(LGM4200CardInfo lGM4200CardInfo)
        {
            Font boldFont = new Font(display.Font, FontStyle.Bold);
            Font selectionFont = new Font(display.Font, FontStyle.Regular);
            display.SelectionFont = selectionFont;
            if (lGM4200CardInfo.CardType != null && lGM4200CardInfo.CardType != "")
            {
                display.AppendText("Info:" + lGM4200CardInfo.CardType);
                display.AppendText(Environment.NewLine);
            }
            display.SelectionFont = boldFont;
            display.AppendText("UID: ");
            string formattedUSN = lGM4200CardInfo.getFormattedUSN(IxreTix.Properties.Settings.Default.USNBaseFormat, IxreTix.Properties.Settings.Default.USNReverseMode, 0);
            display.AppendText(formattedUSN);
        }

        /// <summary>
        /// Writes only the UID line: a bold label, then the value in the control's original font.
        /// CardType is not shown.
        /// </summary>
        private void SetLGM6600Info(LGM6600CardInfo info)
        {
            Font font = display.Font;
            Font boldFont = new Font(display.Font, FontStyle.Bold);
            display.SelectionFont = boldFont;
            display.AppendText("UID: ");
            display.SelectionFont = font;
            string formattedUSN = info.getFormattedUSN(IxreTix.Properties.Settings.Default.USNBaseFormat, IxreTix.Properties.Settings.Default.USNReverseMode, 0);
            display.AppendText(formattedUSN);
        }

        /// <summary>
        /// The most detailed layout: a localized card-type label, then a UID line whose label text
        /// comes from info.UIField, then extra lines chosen by MIFAREType. Mifare_Classic adds ATQ
        /// and SAK lines, plus ATS when IsTCL. Mifare_Plus adds a localized full-ATQ line, plus ATS
        /// when IsTCL. Any other type stops after the UID.
        /// </summary>
        private void SetSpringCardInfo(SpringCardInfo info)
        {
            Font font = display.Font;
            Font boldFont = new Font(display.Font, System.Drawing.FontStyle.Bold);
            display.SelectionFont = boldFont;
            display.AppendText(IxreTix.localization.strings.InfoTipoTarjeta + " ");
            display.SelectionFont = font;
            display.AppendText(info.CardType);
            display.AppendText(Environment.NewLine);
            display.SelectionFont = boldFont;
            display.AppendText(info.UIField + ": ");
            display.SelectionFont = font;
            string formattedUSN = info.getFormattedUSN(IxreTix.Properties.Settings.Default.USNBaseFormat, IxreTix.Properties.Settings.Default.USNReverseMode, 0);
            display.AppendText(formattedUSN);
            if (info.MIFAREType == SpringCardInfo.SpringCardMIFAREType.Mifare_Classic)
            {
                display.AppendText(Environment.NewLine);
                display.SelectionFont = boldFont;
                display.AppendText("ATQ: ");
                display.SelectionFont = font;
                display.AppendText(info.ATQString);
                display.AppendText(Environment.NewLine);
                display.SelectionFont = boldFont;
                display.AppendText("SAK : ");
                display.SelectionFont = font;
                display.AppendText(info.SAKString);
                if (info.IsTCL)
                {
                    display.AppendText(Environment.NewLine);
                    display.SelectionFont = boldFont;
                    display.AppendText("ATS: ");
                    display.SelectionFont = font;
                    display.AppendText(info.ATSString);
                    return;
                }
            }
            else if (info.MIFAREType == SpringCardInfo.SpringCardMIFAREType.Mifare_Plus)
            {
                display.AppendText(Environment.NewLine);
                display.SelectionFont = boldFont;
                display.AppendText(IxreTix.localization.strings.InfoFullAtq + " ");
                display.SelectionFont = font;
                display.AppendText(info.ATQString);
                if (info.IsTCL)
                {
                    display.AppendText(Environment.NewLine);
                    display.SelectionFont = boldFont;
                    display.AppendText("ATS: ");
                    display.SelectionFont = font;
                    display.AppendText(info.ATSString);
                }
            }
        }

        /// <summary>
        /// Same Info-plus-UID layout as SetEWTJ680Info, for SpringCard-specific PC/SC results.
        /// </summary>
        private void SetSpringCardPCSCInfo(SpringCardspecificPCSCInfo info)
        {
            Font boldFont = new Font(display.Font, System.Drawing.FontStyle.Bold);
            Font selectionFont = new Font(display.Font, System.Drawing.FontStyle.Regular);
            display.SelectionFont = selectionFont;
            if (info.CardType != null && info.CardType != "")
            {
                display.AppendText("Info:" + info.CardType);
                display.AppendText(Environment.NewLine);
            }
            display.SelectionFont = boldFont;
            display.AppendText("UID: ");
            string formattedUSN = info.getFormattedUSN(IxreTix.Properties.Settings.Default.USNBaseFormat, IxreTix.Properties.Settings.Default.USNReverseMode, 0);
            display.AppendText(formattedUSN);
        }

        /// <summary>
        /// Same Info-plus-UID layout as SetEWTJ680Info, for generic PC/SC results.
        /// </summary>
        private void SetGenericPCSCInfo(GenericPCSCardInfo info)
        {
            Font boldFont = new Font(display.Font, FontStyle.Bold);
            Font selectionFont = new Font(display.Font, FontStyle.Regular);
            display.SelectionFont = selectionFont;
            if (info.CardType != null && info.CardType != "")
            {
                display.AppendText("Info:" + info.CardType);
                display.AppendText(Environment.NewLine);
            }
            display.SelectionFont = boldFont;
            display.AppendText("UID: ");
            string formattedUSN = info.getFormattedUSN(IxreTix.Properties.Settings.Default.USNBaseFormat, IxreTix.Properties.Settings.Default.USNReverseMode, 0);
            display.AppendText(formattedUSN);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The display is read-only, which blocks user typing but not the programmatic AppendText
        /// calls the formatters rely on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CardInfo));
            this.label1 = new System.Windows.Forms.Label();
            this.display = new System.Windows.Forms.RichTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // display
            // 
            this.display.AccessibleDescription = null;
            this.display.AccessibleName = null;
            resources.ApplyResources(this.display, "display");
            this.display.BackColor = System.Drawing.SystemColors.Window;
            this.display.BackgroundImage = null;
            this.display.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.display.Font = null;
            this.display.Name = "display";
            this.display.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // CardInfo
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.display);
            this.Controls.Add(this.panel1);
            this.Font = null;
            this.Name = "CardInfo";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

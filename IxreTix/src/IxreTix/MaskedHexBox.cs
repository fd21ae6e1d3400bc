/*
 * Restricts a MaskedTextBox to hexadecimal input. OnKeyDown lets through only hex digit keys,
 * editing and navigation keys, and copy and paste, and suppresses the character for every other
 * key. The Text setter applies the same rule to text set from code: it uppercases the text and
 * turns each character that is not a hex digit or a space into '0'.
 */
using System.Windows.Forms;

namespace IxreTix
{
    public class MaskedHexBox : System.Windows.Forms.MaskedTextBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            
            
            // Ctrl+C needs its own branch because the A–F branch below excludes Control, and C
            // lies inside that range.
            if ((e.Control == true) && (e.KeyCode == Keys.C))
            {
                e.SuppressKeyPress = false;
            }
            else if ((e.Control == true) && (e.KeyCode == Keys.V))
            {
                e.SuppressKeyPress = false;
            }
            else if (!e.Control && !e.Alt && (e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9))
            {
                e.SuppressKeyPress = false;
            }
            else if (!e.Control && !e.Alt && (e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.NumPad9))
            {
                e.SuppressKeyPress = false;
            }
            else if (!e.Control && !e.Alt && (e.KeyCode >= Keys.A) && (e.KeyCode <= Keys.F))
            {
                e.SuppressKeyPress = false;
            }
            else if ((e.KeyCode == Keys.Insert) ||
                (e.KeyCode == Keys.Home) ||
                (e.KeyCode == Keys.End) ||
                (e.KeyCode == Keys.Back) ||
                (e.KeyCode == Keys.Delete) 
                )
            {
                e.SuppressKeyPress = false;
            }
            else if ((e.KeyCode == Keys.Left) ||
                    (e.KeyCode == Keys.Down) ||
                    (e.KeyCode == Keys.Up) ||
                    (e.KeyCode == Keys.Right) ||
                    (e.KeyCode == Keys.Space)                
                    )
            {
                e.SuppressKeyPress = false;
            }
            else
            {
                // Suppressing the key press stops its character from being inserted, but KeyDown
                // itself still fires.
                e.SuppressKeyPress = true;
            }

            
            // The decision is made before the base call raises KeyDown, so subscribers see
            // SuppressKeyPress already set and can change it.
            base.OnKeyDown(e);
        
        }




        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                    // Null skips the filter and goes straight to the base control.
                    if (value == null)
                    {
                        base.Text = null;
                        return;
                    }

                    // Lowercase a–f are uppercased first so they survive the filter below; for
                    // example "1g z" becomes "1G Z" and then "10 0".
                    string val = value.ToUpper();
                    string newText = string.Empty;
                    for (int i = 0; i < val.Length; i++)
                    {
                        if ((val[i] >= 'A' && val[i] <= 'F') || val[i] == ' ' || val[i] >= '0' && val[i] <= '9')
                        {
                            newText += val[i];
                        }
                        else
                        {
                            newText += '0';
                        }
                    }

                    base.Text = newText.ToUpper();    
            }
        }




    }
}

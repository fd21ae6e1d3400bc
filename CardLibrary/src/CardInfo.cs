using System;
using System.Globalization;

namespace CardLibrary
{
    /// <summary>
    /// The card a reader found. Its identifier is the first IDLen bytes of ID; CardType is an
    /// optional description.
    /// </summary>
    public class CardInfo
    {
        public byte[] ID { get; set; }

        public byte IDLen { get; set; }

        public string CardType { get; set; }

        /// <summary>
        /// The identifier as text: "HEX" gives two hex digits a byte, "DEC" the bytes read as one
        /// decimal number. reverseMode takes the bytes last to first. The text is padded on the
        /// left with zeros to padding digits (0: no padding).
        /// </summary>
        public string getFormattedUSN(string baseFormat, bool reverseMode, int padding)
        {
            byte[] usn = new byte[IDLen];
            Array.Copy(ID, usn, IDLen);
            if (reverseMode) Array.Reverse(usn);

            string text;
            if (baseFormat == "DEC")
            {
                decimal value = 0;
                foreach (byte b in usn) value = value * 256 + b;
                text = value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                text = BitConverter.ToString(usn).Replace("-", "");
            }
            return text.PadLeft(padding, '0');
        }
    }
}

// Part of the stand-ins for the card readers' vendor SDKs (see README): the one simulated MIFARE
// Classic 1K card they all reach, a 1024-byte image in the file named by the environment variable
// MIFARE_CARD. The card is present while that file exists; writes go back to the file.
using System;
using System.IO;

namespace ReaderSdks
{
    /// <summary>
    /// One session with the card. A block is read or written only after its sector was
    /// authenticated with that sector's key A or key B (bytes 0-5 or 10-15 of the sector's last
    /// block). Of the access bits, only the write rule of the data blocks is kept. Block 0, the
    /// manufacturer block, is read-only.
    /// </summary>
    internal class SimulatedCard
    {
        /// <summary>ATR of a contactless MIFARE Classic 1K card as a PC/SC reader presents it.</summary>
        internal static readonly byte[] Atr =
            { 0x3B, 0x8F, 0x80, 0x01, 0x80, 0x4F, 0x0C, 0xA0, 0x00, 0x00, 0x03, 0x06, 0x03, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x6A };

        private int authSector = -1;
        private bool authKeyB;

        internal static string FilePath => Environment.GetEnvironmentVariable("MIFARE_CARD");

        internal static bool Present => !string.IsNullOrEmpty(FilePath) && File.Exists(FilePath);

        /// <summary>The card image, or null when there is no card (or the file is not a 1K image).</summary>
        private static byte[] Image()
        {
            try
            {
                byte[] image = Present ? File.ReadAllBytes(FilePath) : null;
                return image != null && image.Length == 1024 ? image : null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>The 4-byte UID at the start of block 0, or null when there is no card.</summary>
        internal static byte[] Uid()
        {
            byte[] image = Image();
            if (image == null) return null;
            byte[] uid = new byte[4];
            Array.Copy(image, uid, 4);
            return uid;
        }

        /// <summary>
        /// Authenticates the sector of the block with key A (keyB false) or key B. A failure drops any
        /// earlier authentication, as on the card.
        /// </summary>
        internal bool Authenticate(int block, bool keyB, byte[] key)
        {
            authSector = -1;
            byte[] image = Image();
            if (image == null || block < 0 || block > 63 || key == null || key.Length != 6) return false;
            int keyOffset = (block / 4 * 4 + 3) * 16 + (keyB ? 10 : 0);
            for (int i = 0; i < 6; i++)
                if (image[keyOffset + i] != key[i]) return false;
            authSector = block / 4;
            authKeyB = keyB;
            return true;
        }

        /// <summary>
        /// The write rule of a data block's access bits C1 C2 C3 (bytes 7 and 8 of the trailer):
        /// 000 lets either key write, 100, 110 and 011 key B only, the others no key.
        /// </summary>
        private bool WriteAllowed(byte[] image, int block)
        {
            int trailer = (block / 4 * 4 + 3) * 16, bit = block % 4;
            if (bit == 3) return true;
            int c = ((image[trailer + 7] >> (4 + bit)) & 1) << 2 | ((image[trailer + 8] >> bit) & 1) << 1 | ((image[trailer + 8] >> (4 + bit)) & 1);
            return c == 0 || (authKeyB && (c == 4 || c == 6 || c == 3));
        }

        private bool Authenticated(int block) => block >= 0 && block / 4 == authSector;

        /// <summary>The 16 bytes of the block, or null when not authenticated or there is no card.</summary>
        internal byte[] Read(int block)
        {
            byte[] image = Authenticated(block) ? Image() : null;
            if (image == null) return null;
            byte[] data = new byte[16];
            Array.Copy(image, block * 16, data, 0, 16);
            return data;
        }

        internal bool Write(int block, byte[] data)
        {
            byte[] image = block != 0 && data != null && data.Length == 16 && Authenticated(block) ? Image() : null;
            if (image == null || !WriteAllowed(image, block)) return false;
            Array.Copy(data, 0, image, block * 16, 16);
            File.WriteAllBytes(FilePath, image);
            return true;
        }
    }

    /// <summary>PC/SC status codes shared by the stand-ins that answer them.</summary>
    public class PcscErrors
    {
        public const uint SCARD_S_SUCCESS = 0;
        public const uint SCARD_E_INVALID_HANDLE = 0x80100003;
        public const uint SCARD_E_INSUFFICIENT_BUFFER = 0x80100008;
        public const uint SCARD_W_REMOVED_CARD = 0x80100069;
        public const uint SCARD_W_SECURITY_VIOLATION = 0x8010006A;

        public static string returnErrorStr(uint code)
        {
            switch (code)
            {
                case SCARD_S_SUCCESS: return "Success";
                case SCARD_E_INVALID_HANDLE: return "The supplied handle was invalid";
                case SCARD_E_INSUFFICIENT_BUFFER: return "The data buffer to receive returned data is too small";
                case SCARD_W_REMOVED_CARD: return "The smart card has been removed";
                case SCARD_W_SECURITY_VIOLATION: return "Access was denied because of a security violation";
                default: return "Error 0x" + code.ToString("X8");
            }
        }
    }
}

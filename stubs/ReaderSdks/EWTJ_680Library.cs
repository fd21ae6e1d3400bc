// Stand-in for the EWTJ-680 serial reader's SDK (namespace EWTJ_680Library), with only the members the
// card library calls, over the one simulated MIFARE Classic 1K card kept in the file named by the
// environment variable MIFARE_CARD (see SimulatedCard.cs). The simulated reader answers on any COM
// port; each call returns 1 on success and 0 on failure.
using System;
using System.Text;
using ReaderSdks;

namespace EWTJ_680Library
{
    public static class EWTJ_680LibraryClass
    {
        private static bool portOpen;
        private static readonly byte[][] keys = new byte[256][];
        private static readonly SimulatedCard card = new SimulatedCard();

        public static int E680_Open_ComPort(int port)
        {
            portOpen = true;
            return 1;
        }

        public static int E680_Close_ComPort()
        {
            bool wasOpen = portOpen;
            portOpen = false;
            return wasOpen ? 1 : 0;
        }

        public static int E680_Set_Readcard_Mode(byte mode) => portOpen ? 1 : 0;

        public static int E680_Set_Working_Mode(byte mode, byte option) => portOpen ? 1 : 0;

        /// <summary>Writes the card's serial as ASCII hex digits, zero-padded to the buffer's end.</summary>
        public static int E680_Request_CardSN(byte[] serial)
        {
            byte[] uid = portOpen ? SimulatedCard.Uid() : null;
            if (uid == null || serial.Length < uid.Length * 2) return 0;
            Array.Clear(serial, 0, serial.Length);
            Encoding.ASCII.GetBytes(BitConverter.ToString(uid).Replace("-", ""), 0, uid.Length * 2, serial, 0);
            return 1;
        }

        /// <summary>Keeps the 6-byte key under keyId for the reads and writes that name it.</summary>
        public static int E680_loadkey(byte keyId, byte[] key)
        {
            if (!portOpen || key == null || key.Length != 6) return 0;
            keys[keyId] = (byte[])key.Clone();
            return 1;
        }

        /// <summary>Key type 0 authenticates with the key as key A, any other type as key B.</summary>
        private static bool Authenticate(int block, byte keyType, byte keyId) =>
            portOpen && card.Authenticate(block, keyType != 0, keys[keyId]);

        public static int E680_block_read(byte block, byte keyType, byte keyId, byte[] buffer)
        {
            byte[] data = Authenticate(block, keyType, keyId) ? card.Read(block) : null;
            if (data == null) return 0;
            Array.Copy(data, buffer, 16);
            return 1;
        }

        /// <summary>Reads the sector's four blocks, trailer included, into 64 bytes.</summary>
        public static int E680_sector_read(byte sector, byte keyType, byte keyId, byte[] buffer)
        {
            if (!Authenticate(sector * 4, keyType, keyId)) return 0;
            for (int i = 0; i < 4; i++)
            {
                byte[] data = card.Read(sector * 4 + i);
                if (data == null) return 0;
                Array.Copy(data, 0, buffer, i * 16, 16);
            }
            return 1;
        }

        public static int E680_block_write(byte block, byte keyType, byte keyId, byte[] data) =>
            Authenticate(block, keyType, keyId) && card.Write(block, data) ? 1 : 0;
    }
}

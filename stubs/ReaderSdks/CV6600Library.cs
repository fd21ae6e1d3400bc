// Stand-in for the LGM6600 USB reader's SDK (namespace CV6600Library), with only the members the card
// library calls, over the one simulated MIFARE Classic 1K card kept in the file named by the
// environment variable MIFARE_CARD (see SimulatedCard.cs). The reader keeps one key per sector; the
// high-level reads and writes authenticate each sector they reach with it. Calls return 0 on success,
// 0x11 when no card answers, 0x20 when the card refuses the key, 0x16 when the port is not open.
using System;
using ReaderSdks;

namespace CV6600Library
{
    public static class LGM6600
    {
        private const int NoCard = 0x11, KeyRefused = 0x20, NoCommunication = 0x16, BadParameter = 0x01;

        private static byte communicationType;
        private static bool portOpen;
        private static readonly byte[] keyTypes = new byte[16];
        private static readonly byte[][] keys = new byte[16][];
        private static readonly SimulatedCard card = new SimulatedCard();

        /// <summary>1 selects USB, the only link the simulated reader has.</summary>
        public static int CV_SetCommunicationType(byte type)
        {
            communicationType = type;
            return type == 1 ? 0 : BadParameter;
        }

        /// <summary>The number of USB ports opened: 1 when USB is selected, else 0.</summary>
        public static int SearchAndOpenUSBPorts()
        {
            portOpen = communicationType == 1;
            return portOpen ? 1 : 0;
        }

        public static int CloseComm()
        {
            portOpen = false;
            return 0;
        }

        /// <summary>Stores the key of a sector with its type (0x60 key A, any other key B).</summary>
        public static int MF_StoreKeyToEE(byte address, byte keyType, byte sector, byte[] key)
        {
            if (!portOpen) return NoCommunication;
            if (sector > 15 || key == null || key.Length != 6) return BadParameter;
            keyTypes[sector] = keyType;
            keys[sector] = (byte[])key.Clone();
            return 0;
        }

        /// <summary>length[0] holds uid's size on the way in and the UID's length on the way out.</summary>
        public static int MF_HLRequest(byte mode, byte address, byte[] length, byte[] uid)
        {
            if (!portOpen) return NoCommunication;
            byte[] cardUid = SimulatedCard.Uid();
            if (cardUid == null) return NoCard;
            if (length[0] < cardUid.Length) return BadParameter;
            Array.Copy(cardUid, uid, cardUid.Length);
            length[0] = (byte)cardUid.Length;
            return 0;
        }

        public static int MF_HLRead(byte mode, byte address, byte block, byte count, byte[] reply, byte[] data) =>
            Blocks(block, count, data, false);

        public static int MF_HLWrite(byte mode, byte address, byte block, byte count, byte[] reply, byte[] data) =>
            Blocks(block, count, data, true);

        /// <summary>Reads or writes count blocks from block on, 16 bytes of data each.</summary>
        private static int Blocks(int block, int count, byte[] data, bool write)
        {
            if (!portOpen) return NoCommunication;
            if (!SimulatedCard.Present) return NoCard;
            if (block + count > 64 || data.Length < count * 16) return BadParameter;
            for (int i = 0; i < count; i++)
            {
                int b = block + i, sector = b / 4;
                if ((i == 0 || b % 4 == 0) && !card.Authenticate(b, keyTypes[sector] != 0x60, keys[sector])) return KeyRefused;
                if (write)
                {
                    byte[] blockData = new byte[16];
                    Array.Copy(data, i * 16, blockData, 0, 16);
                    if (!card.Write(b, blockData)) return KeyRefused;
                }
                else
                {
                    byte[] blockData = card.Read(b);
                    if (blockData == null) return NoCard;
                    Array.Copy(blockData, 0, data, i * 16, 16);
                }
            }
            return 0;
        }
    }
}

// Stand-in for the LGM2200 (CASTLES EZ710BU) reader's SDK (namespace CV2200Library), with only the
// members the card library calls, over the one simulated MIFARE Classic 1K card kept in the file named
// by the environment variable MIFARE_CARD (see SimulatedCard.cs). Calls answer PC/SC status codes;
// CasConnectA answers SCARD_W_REMOVED_CARD (0x80100069) while no card is present.
using System;
using System.Collections.Generic;
using ReaderSdks;

namespace CV2200Library
{
    public class ERRORS : PcscErrors { }

    public static class CASCARD
    {
        public const uint SCARD_PROTOCOL_UNDEFINED = 0;
        public const uint SCARD_PROTOCOL_T1 = 2;
        public const uint SCARD_PROTOCOL_Tx = 3;
        public const uint SCARD_SHARE_SHARED = 2;
    }

    public static class LGM2200
    {
        private static uint lastHandle;
        private static readonly HashSet<uint> contexts = new HashSet<uint>();
        private static uint cardHandle;
        private static SimulatedCard card;

        public static uint CasEstablishContext(uint scope, uint reserved1, uint reserved2, ref uint context)
        {
            context = ++lastHandle;
            contexts.Add(context);
            return ERRORS.SCARD_S_SUCCESS;
        }

        public static uint CasReleaseContext(uint context) =>
            contexts.Remove(context) ? ERRORS.SCARD_S_SUCCESS : ERRORS.SCARD_E_INVALID_HANDLE;

        public static uint CasConnectA(uint context, string reader, uint shareMode, uint protocols, ref uint handle, ref uint activeProtocol)
        {
            if (!contexts.Contains(context)) return ERRORS.SCARD_E_INVALID_HANDLE;
            if (!SimulatedCard.Present) return ERRORS.SCARD_W_REMOVED_CARD;
            handle = cardHandle = ++lastHandle;
            activeProtocol = CASCARD.SCARD_PROTOCOL_T1;
            card = new SimulatedCard();
            return ERRORS.SCARD_S_SUCCESS;
        }

        public static uint CasDisconnect(uint handle, int disposition)
        {
            if (handle == 0 || handle != cardHandle) return ERRORS.SCARD_E_INVALID_HANDLE;
            cardHandle = 0;
            return ERRORS.SCARD_S_SUCCESS;
        }

        private static uint Check(uint handle) =>
            handle == 0 || handle != cardHandle ? ERRORS.SCARD_E_INVALID_HANDLE
            : SimulatedCard.Present ? ERRORS.SCARD_S_SUCCESS : ERRORS.SCARD_W_REMOVED_CARD;

        /// <summary>Copies the UID into serial and sets length to its byte count.</summary>
        public static uint CasCLGetSN(uint handle, byte[] serial, uint size, ref uint length)
        {
            uint status = Check(handle);
            if (status != ERRORS.SCARD_S_SUCCESS) return status;
            byte[] uid = SimulatedCard.Uid();
            if (uid == null) return ERRORS.SCARD_W_REMOVED_CARD;
            if (size < uid.Length) return ERRORS.SCARD_E_INSUFFICIENT_BUFFER;
            Array.Copy(uid, serial, uid.Length);
            length = (uint)uid.Length;
            return ERRORS.SCARD_S_SUCCESS;
        }

        /// <summary>Key type 0x60 authenticates the block's sector with key A, any other type with key B.</summary>
        public static uint CasMifareAuth(uint handle, byte keyType, byte block, byte[] key, byte[] serial)
        {
            uint status = Check(handle);
            if (status != ERRORS.SCARD_S_SUCCESS) return status;
            return card.Authenticate(block, keyType != 0x60, key) ? ERRORS.SCARD_S_SUCCESS : ERRORS.SCARD_W_SECURITY_VIOLATION;
        }

        public static uint CasMifareReadBlock(uint handle, byte block, byte[] buffer)
        {
            uint status = Check(handle);
            if (status != ERRORS.SCARD_S_SUCCESS) return status;
            byte[] data = card.Read(block);
            if (data == null) return ERRORS.SCARD_W_SECURITY_VIOLATION;
            Array.Copy(data, buffer, 16);
            return ERRORS.SCARD_S_SUCCESS;
        }

        public static uint CasMifareWriteBlock(uint handle, byte block, byte[] data)
        {
            uint status = Check(handle);
            if (status != ERRORS.SCARD_S_SUCCESS) return status;
            return card.Write(block, data) ? ERRORS.SCARD_S_SUCCESS : ERRORS.SCARD_W_SECURITY_VIOLATION;
        }
    }
}

/*
 * Connects to a contactless card through the CV2200Library reader API and reads and writes Mifare
 * sectors and blocks on it. Open establishes a context in hContext, and ReadInfo then connects to
 * the first reader name that does not return 0x80100069, storing CardHandle and the card serial in
 * Mifare_SN. ReadSector, ReadSectorComplete, WriteSector and WriteBlock use that handle and serial
 * to authenticate with KeyTypeA and then transfer 16-byte blocks. Close disconnects the card and
 * releases the context. Every API call stores its status in the shared result field, and any
 * status other than SCARD_S_SUCCESS is raised as an Exception that carries returnErrorStr text.
 */
using System;
using System.Threading;
using CV2200Library;

namespace CardLibrary.Readers
{
    class LGM2200CardReader : ICardReader
    {
        /// <summary>
        /// Every CasMifareAuth call in this class passes this one key type, so all authentication
        /// uses the same kind of key.
        /// </summary>
        byte KeyTypeA = 0x60;

        #region ICardReader
        public bool Open()
        {
            // Every Open call waits 400 ms before the context is established.
            Thread.Sleep(400);

            hContext = 0;
            // The scope is SCARD_SCOPE_USER (0), and lngNull is passed for both middle arguments;
            // it is never assigned, so it is always 0.
            result = CV2200Library.LGM2200.CasEstablishContext(SCARD_SCOPE_USER, lngNull, lngNull, ref hContext);
            if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                throw new Exception("CasEstablishContext ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));

            return true;
        }

        public void Close()
        {
            if (CardHandle != 0)
            {
                // CardHandle is set to 0 before the status is checked, so a later Close does not
                // try this disconnect again. A failing disconnect throws before the context
                // release below runs, which leaves hContext set.
                result = CV2200Library.LGM2200.CasDisconnect(CardHandle, SCARD_LEAVE_CARD);
                CardHandle = 0;
                if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                {
                    throw new Exception("CasDisconnect ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));
                }
            }
            // The context is released whether or not a card was connected, and only once.
            if (hContext != 0)
            {
                result = CV2200Library.LGM2200.CasReleaseContext(hContext);
                hContext = 0;
                if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                {
                    throw new Exception("SCardReleaseContext ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));
                }
            }
        }

        /// <summary>
        /// The card info comes from a new connection on each call, made with the context that Open
        /// established.
        /// </summary>
        public CardInfo ReadInfo()
        {
            return FindCard();
        }

        public CardInfo ReadInfo(string reader)
        {
            return null;
        }
        #endregion

        private Cards.LGM2200CardInfo FindCard()
        {
            // Protocol and handle are reset before the connect attempts, which pass both by ref.
            CurrentProtocol = CV2200Library.CASCARD.SCARD_PROTOCOL_UNDEFINED;
            CardHandle = 0;

            result = CV2200Library.LGM2200.CasConnectA(hContext,
                                      "CASTLES EZ710BU_CL 0",
                                      CASCARD.SCARD_SHARE_SHARED,
                                      CASCARD.SCARD_PROTOCOL_Tx,
                                      ref CardHandle,
                                      ref CurrentProtocol);
            // Only status 0x80100069 moves on to the next reader name, and the names run from
            // suffix 0 to suffix 4. Any other status, success included, stops the chain, and a
            // later step is then skipped because result no longer equals that code.
            if (result == 0x80100069)
            {
                result = CV2200Library.LGM2200.CasConnectA(hContext,
                                      "CASTLES EZ710BU_CL 1",
                                      CASCARD.SCARD_SHARE_SHARED,
                                      CASCARD.SCARD_PROTOCOL_Tx,
                                      ref CardHandle,
                                      ref CurrentProtocol);
            }
            if (result == 0x80100069)
            {
                result = CV2200Library.LGM2200.CasConnectA(hContext,
                                      "CASTLES EZ710BU_CL 2",
                                      CASCARD.SCARD_SHARE_SHARED,
                                      CASCARD.SCARD_PROTOCOL_Tx,
                                      ref CardHandle,
                                      ref CurrentProtocol);
            }
            if (result == 0x80100069)
            {
                result = CV2200Library.LGM2200.CasConnectA(hContext,
                                      "CASTLES EZ710BU_CL 3",
                                      CASCARD.SCARD_SHARE_SHARED,
                                      CASCARD.SCARD_PROTOCOL_Tx,
                                      ref CardHandle,
                                      ref CurrentProtocol);
            }
            if (result == 0x80100069)
            {
                result = CV2200Library.LGM2200.CasConnectA(hContext,
                                      "CASTLES EZ710BU_CL 4",
                                      CASCARD.SCARD_SHARE_SHARED,
                                      CASCARD.SCARD_PROTOCOL_Tx,
                                      ref CardHandle,
                                      ref CurrentProtocol);
            }

            // When the connect fails, the context is released and hContext is set to 0 before the
            // throw. Close then skips the release, and the next Open establishes a new context.
            if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
            {
                CV2200Library.LGM2200.CasReleaseContext(hContext);
                hContext = 0;
                throw new Exception("CasConnectA ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));
            }

            Cards.LGM2200CardInfo ci = new Cards.LGM2200CardInfo();
            // Mifare_SN holds at most 10 bytes. Mifare_Len reports how many of them the card
            // filled, and IDLen carries that count. The ID is a copy of those bytes, since the
            // next ReadInfo fills Mifare_SN again.
            result = CV2200Library.LGM2200.CasCLGetSN(CardHandle, Mifare_SN, (uint)Mifare_SN.Length, ref Mifare_Len);

            if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                throw new Exception("CasCLGetSN ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));

            ci.ID = new byte[Mifare_Len];
            Array.Copy(Mifare_SN, ci.ID, Mifare_Len);
            // The cast cannot lose data, because Mifare_Len is at most 10, the size of Mifare_SN.
            ci.IDLen = (byte)Mifare_Len;

            return ci;
        }

        /// <summary>
        /// The sector's first block is authenticated and its data blocks are returned: 48 bytes for
        /// any sector but 0, or 32 bytes for sector 0. CardHandle and Mifare_SN must already be set
        /// by ReadInfo.
        /// </summary>
        public byte[] ReadSector(Cards.LGM2200CardInfo info, byte sector, byte[] key)
        {
            return ReadMifare(info, sector, key);
        }

        /// <summary>
        /// All four blocks of the sector are returned as 64 bytes, trailer block included.
        /// </summary>
        public byte[] ReadSectorComplete(Cards.LGM2200CardInfo info, byte sector, byte[] key)
        {
            return ReadMifareComplete(info, sector, key);
        }

        private byte[] ReadMifare(Cards.LGM2200CardInfo info, byte sector, byte[] key)
        {

            // A new staging array is made on each call, and every block is copied out of it. The
            // returned buffer therefore holds no reference to the field.
            baRBufBlock = new byte[16];
            byte[] buffer = new byte[48];
            byte block;

            // Authentication targets the sector's first block. The block number is computed in int
            // and then cast to byte: sector 3 gives 12, and sector 64 gives 256, which wraps to 0.
            result = CV2200Library.LGM2200.CasMifareAuth(CardHandle, KeyTypeA, (byte)((sector * 4) + 0), key, Mifare_SN);
            if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                throw new Exception("CasMifareAuth ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));

            if (sector != 0)
            {
                // For sector 3, the loop reads blocks 12, 13 and 14 into buffer offsets 0, 16 and
                // 32. Trailer block 15 is not read.
                for (int i = 0; i < 3; i++)
                {
                    block = (byte)((sector * 4) + i);
                    result = CV2200Library.LGM2200.CasMifareReadBlock(CardHandle, block, baRBufBlock);
                    if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                        throw new Exception("CasMifareReadBlock ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));
                    switch (i)
                    {
                        case 0:
                            Array.Copy(baRBufBlock, 0, buffer, 0, 16);
                            break;
                        case 1:
                            Array.Copy(baRBufBlock, 0, buffer, 16, 16);
                            break;
                        case 2:
                            Array.Copy(baRBufBlock, 0, buffer, 32, 16);
                            break;
                    }
                }
            }
            else
            {
                // For sector 0, block 0 is skipped, and blocks 1 and 2 are read into a 32-byte
                // result.
                byte[] buffer2 = new byte[32];
                for (int i = 1; i < 3; i++)
                {
                    block = (byte)((sector * 4) + i);
                    result = CV2200Library.LGM2200.CasMifareReadBlock(CardHandle, block, baRBufBlock);
                    if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                        throw new Exception("CasMifareReadBlock ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));
                    switch (i)
                    {
                        case 1:
                            Array.Copy(baRBufBlock, 0, buffer2, 0, 16);
                            break;
                        case 2:
                            Array.Copy(baRBufBlock, 0, buffer2, 16, 16);
                            break;
                    }
                }
                return buffer2;
            }
            return buffer;
        }

        private byte[] ReadMifareComplete(Cards.LGM2200CardInfo info, byte sector, byte[] key)
        {
            baRBufBlock = new byte[16];
            byte[] buffer = new byte[64];
            byte block;

            result = CV2200Library.LGM2200.CasMifareAuth(CardHandle, KeyTypeA, (byte)((sector * 4) + 0), key, Mifare_SN);
            if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                throw new Exception("CasMifareAuth ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));

            // For sector 2, the loop reads blocks 8 to 11 into offsets 0, 16, 32 and 48. Block 11
            // is the sector's trailer block.
            for (int i = 0; i < 4; i++)
            {
                block = (byte)((sector * 4) + i);
                result = CV2200Library.LGM2200.CasMifareReadBlock(CardHandle, block, baRBufBlock);
                if (result != CV2200Library.ERRORS.SCARD_S_SUCCESS)
                    throw new Exception("CasMifareReadBlock ERROR: " + CV2200Library.ERRORS.returnErrorStr(result));
                switch (i)
                {
                    case 0:
                        Array.Copy(baRBufBlock, 0, buffer, 0, 16);
                        break;
                    case 1:
                        Array.Copy(baRBufBlock, 0, buffer, 16, 16);
                        break;
                    case 2:
                        Array.Copy(baRBufBlock, 0, buffer, 32, 16);
                        break;
                    case 3:
                        Array.Copy(baRBufBlock, 0, buffer, 48, 16);
                        break;
                }
            }

            return buffer;
        }

        /// <summary>
        /// The data is written over the sector's data blocks, after authentication with the given
        /// key.
        /// </summary>
        public void WriteSector(Cards.LGM2200CardInfo info, byte sector, byte[] key, byte[] data)
        {
            WriteMifare(info, sector, key, data);
        }

        /// <summary>
        /// The block argument is an offset within the sector, added to sector*4 as given. For
        /// example, sector 2 with block 1 writes block 9.
        /// </summary>
        public void WriteBlock(Cards.LGM2200CardInfo info, byte sector, byte block, byte[] key, byte[] data)
        {
            WriteMifare(info, sector, block, key, data);
        }

        private void WriteMifare(Cards.LGM2200CardInfo info, byte sector, byte[] key, byte[] data)
        {
            // A null data array returns before authentication, so nothing is sent to the card.
            if (data == null) return;
            result = CV2200Library.LGM2200.CasMifareAuth(CardHandle, KeyTypeA, (byte)((sector * 4)+0), key, Mifare_SN);
            if (result != ERRORS.SCARD_S_SUCCESS)
                throw new Exception("CasMifareAuth ERROR: " + ERRORS.returnErrorStr(result));

            if (sector != 0)
            {
                // A 240-byte array passes this check, but the loop copies only from offsets 0, 16
                // and 32. Bytes after the first 48 are not written.
                if (data.Length != 48 && data.Length != 48 * 5)
                    throw new Exception(CardLibrary.Localization.Strings.Longitud48);

                // baRBufBlock is the staging buffer for each 16-byte write. It is 16 bytes long
                // from its initializer or from the last read.
                for (int i = 0; i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                            Array.Copy(data, 0, baRBufBlock, 0, 16);
                            result = CV2200Library.LGM2200.CasMifareWriteBlock(CardHandle, (byte)((sector * 4) + i), baRBufBlock);
                            break;
                        case 1:
                            Array.Copy(data, 16, baRBufBlock, 0, 16);
                            result = CV2200Library.LGM2200.CasMifareWriteBlock(CardHandle, (byte)((sector * 4) + i), baRBufBlock);
                            break;
                        case 2:
                            Array.Copy(data, 32, baRBufBlock, 0, 16);
                            result = CV2200Library.LGM2200.CasMifareWriteBlock(CardHandle, (byte)((sector * 4) + i), baRBufBlock);
                            break;
                    }
                    // A failed block write throws at once. Blocks written earlier in the loop keep
                    // their new data.
                    if (result != ERRORS.SCARD_S_SUCCESS)
                        throw new Exception("CasMifareWriteBlock ERROR: " + ERRORS.returnErrorStr(result));
                }
            }
            else
            {
                // In sector 0 only blocks 1 and 2 are written, from data bytes 0 to 15 and 16 to
                // 31. Any bytes past 32 are ignored, and block 0 is never written here.
                if (data.Length < 32)
                    throw new Exception(CardLibrary.Localization.Strings.Longitud32);

                byte[] buffer = new byte[16];
                byte[] buffer2 = new byte[16];
                Array.Copy(data, 0, buffer, 0, 16);
                Array.Copy(data, 16, buffer2, 0, 16);
                result = CV2200Library.LGM2200.CasMifareWriteBlock(CardHandle, 1, buffer);
                // Block 2 is written only after block 1 has succeeded.
                if (result == ERRORS.SCARD_S_SUCCESS)
                {
                    result = CV2200Library.LGM2200.CasMifareWriteBlock(CardHandle, 2, buffer2);
                    if (result != ERRORS.SCARD_S_SUCCESS)
                        throw new Exception("CasMifareWriteBlock ERROR: " + ERRORS.returnErrorStr(result));
                }
                else
                {
                    throw new Exception("CasMifareWriteBlock ERROR: " + ERRORS.returnErrorStr(result));
                }
            }
        }

        private void WriteMifare(Cards.LGM2200CardInfo info, byte sector, byte block, byte[] key, byte[] data)
        {
            // A null data array raises NullReferenceException here, because no null check comes
            // before this line. Only an array of exactly 16 bytes is accepted.
            if (data.Length != 16)
                throw new Exception(CardLibrary.Localization.Strings.Longitud16);

            byte blockPos = (byte)((sector * 4) + block);
            // As in the other paths, authentication uses the sector's first block, not blockPos.
            result = CV2200Library.LGM2200.CasMifareAuth(CardHandle, KeyTypeA, (byte)((sector * 4)+0), key, Mifare_SN);
            if (result != ERRORS.SCARD_S_SUCCESS)
                throw new Exception("CasMifareAuth ERROR: " + ERRORS.returnErrorStr(result));
            result = CV2200Library.LGM2200.CasMifareWriteBlock(CardHandle, blockPos, data);
            if (result != ERRORS.SCARD_S_SUCCESS)
                throw new Exception("CasMifareWriteBlock ERROR: " + ERRORS.returnErrorStr(result));
        }

        #region const
        /// <summary>
        /// Only SCARD_SCOPE_USER, SCARD_PROTOCOL_Tx, SCARD_SHARE_SHARED and SCARD_LEAVE_CARD from
        /// this region are used in the class. The connect calls, however, take the protocol and
        /// share values from CASCARD, not from these fields.
        /// </summary>
        const int SCARD_SCOPE_USER = 0x0000;  // Scope in user space
        const int SCARD_SCOPE_TERMINAL = 0x0001;  // Scope in terminal
        const int SCARD_SCOPE_SYSTEM = 0x0002;  // Scope in system

        const int SCARD_AUTOALLOCATE = (-1);

        /*
         * These values are used to specify the desired context for data and
         *  attribute handling. These are verified by the SCARD API's during
         *  testing for validity.
         */
        const int SCARD_PROVIDER_PRIMARY = 0x00000001;  // Primary Provider context.
        const int SCARD_PROVIDER_CSP = 0x00000002;  // Cryptographic Service Provider context.

        /*
         * These values are used to specify the desired context for connecting
         *  to a smart card through the Smart Card Resource Manager.
         */
        const int SCARD_PROTOCOL_UNDEFINED = 0x00000000;  // protocol not set
        const int SCARD_PROTOCOL_T0 = 0x00000001;  // T=0 active protocol.
        const int SCARD_PROTOCOL_T1 = 0x00000002;  // T=1 active protocol.
        const int SCARD_PROTOCOL_RAW = 0x00010000;  // Raw active protocol.
        /// <summary>
        /// The combined value is 1 | 2 = 3, which allows either protocol.
        /// </summary>
        const int SCARD_PROTOCOL_Tx = (SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1);  //T=0 or T=1 active

        /*
         * These constants stand for sharing of the card between multiply readers.
         *  In another words, sharing of the card in a computer.
         */
        const int SCARD_SHARE_EXCLUSIVE = 1;
        const int SCARD_SHARE_SHARED = 2;
        const int SCARD_SHARE_DIRECT = 3;


        /// <summary>
        /// Close passes this value to CasDisconnect.
        /// </summary>
        const int SCARD_LEAVE_CARD = 0x0000;  // Don't do anything special on close
        const int SCARD_RESET_CARD = 0x0001;  // Reset the card on close
        const int SCARD_UNPOWER_CARD = 0x0002;  // Power down the card on close
        const int SCARD_EJECT_CARD = 0x0003;  // Eject the card on close



        const int MAXIMUM_ATTR_STRING_LENGTH = 32;

        const int MAXIMUM_SMARTCARD_READERS = 10;

        /*
         * Smart card states
         */

        const int SCARD_UNKNOWN = 0x0000;  // Unknown state
        const int SCARD_ABSENT = 0x0001;  // Card is absent.
        const int SCARD_PRESENT = 0x0002;  // Card is present.
        const int SCARD_SWALLOWED = 0x0003;  // Card is present and the reader is NOT powered.
        const int SCARD_POWERED = 0x0004;  /* Card is present, the reader is     */
        /* powered, but the protocol is */
        /* undefined.                   */
        const int SCARD_NEGOTIABLE = 0x0005;  /* The card has been reset and is     */
        /* awaiting PTS negotiation.          */
        const int SCARD_SPECIFIC = 0x0006;  /* The card has been reset and        */
        /* specific communication protocols   */
        /* have been established.             */

        /*
         * Smart card state power
         */

        /* Power Action to Take */
        const int SCARD_POWER_DOWN = 0;         /* Power down the card */
        const int SCARD_COLD_RESET = 1;         /* Cold reset the card */
        const int SCARD_WARM_RESET = 2;         /* Warm reset the card */
        public const int SCARD_PROTOCOL_SYNC = 16; // protocol Sync
        #endregion

        #region members
        /// <summary>
        /// These fields carry state from one call to the next: the context from Open, and the
        /// handle and serial from ReadInfo. An instance therefore holds one connection at a time.
        /// </summary>
        uint lngNull;
        uint hContext;
        /// <summary>
        /// Each API call overwrites this shared status, and the check that follows reads it.
        /// </summary>
        uint result;
        uint CurrentProtocol;
        /// <summary>
        /// The card serial goes into these 10 bytes. Every CasMifareAuth call passes this array, so
        /// authentication uses the serial from the most recent ReadInfo.
        /// </summary>
        byte[] Mifare_SN = new byte[10];
        uint Mifare_Len;
        uint CardHandle;
        /// <summary>
        /// The 16-byte staging buffer is used for block reads and for sector writes.
        /// </summary>
        byte[] baRBufBlock = new byte[16];
        #endregion
    }
}

/*
 * Talks to a contactless card through a PC/SC reader using the SpringCard wrapper, sending
 * pseudo-APDUs to load keys, authenticate, and read and write blocks. Open establishes a context.
 * ReadInfo, through FindCard, connects a shared channel and reads the UID. That channel, held in
 * scard, is what every later read, write and helper transmits on, so ReadInfo must run before
 * them. Each sector operation loads the key, authenticates the sector's first block, then reads or
 * writes blocks sector * 4 + n through ReadBinary and UpdateBinary, which retry with a second P1
 * layout. StartMonitor and StopMonitor run a status-change monitor on SCARD's static default
 * reader and forward its callbacks to onSCardStatusChange.
 */
using System;
using SpringCardPCSC;
using CardLibrary.Cards;
using CardLibrary.Localization;

namespace CardLibrary.Readers
{
    public class GenericPCSCardReader
    {
        /// <summary>
        /// Passed as both reserved pointer arguments of EstablishContext.
        /// </summary>
        private IntPtr lngNull = IntPtr.Zero;         //  A valid null value for any pointer
        /// <summary>
        /// Filled by Open and released by Close.
        /// </summary>
        private IntPtr hContext = IntPtr.Zero;        //  The context resource. Later this value will be changed
        /// <summary>
        /// Copied from the channel after each Connect; a nonzero value makes FindCard and Close
        /// disconnect the existing channel first.
        /// </summary>
        private IntPtr CardHandle = IntPtr.Zero;        //  The card/reader handle. Later, this value will be changed
        private byte[] Mifare_SN = new byte[10]; //  The serial number (UID) of the Smartcard and/or the PICC

        /// <summary>
        /// Raised from the monitor callback. The args object is a ScardStatusChangedEventArgs, so
        /// handlers cast EventArgs to reach the reader state and the card buffer.
        /// </summary>
        public event EventHandler onSCardStatusChange;
        
        /// <summary>
        /// Carries, as public fields, the reader state value and the card buffer received from the
        /// monitor callback.
        /// </summary>
        public class ScardStatusChangedEventArgs : EventArgs
        {
            public uint readerState;
            public CardBuffer cardBuffer;
            public ScardStatusChangedEventArgs(uint rState, CardBuffer cb)
            {
                readerState = rState;
                cardBuffer = cb;
            }
        }

        /// <summary>
        /// Shared receive buffer that ReadBinary replaces through its ref parameter, so it holds
        /// whatever array the last read returned.
        /// </summary>
        private byte[] baRBufBlock = new byte[16];

        /// <summary>
        /// Uses user scope. A failure throws with the PC/SC error text instead of returning false,
        /// so a completed call always returns true.
        /// </summary>
        public bool Open()
        {
            // Create a context
            uIntResult = SCARD.EstablishContext(
                                                    SCARD_SCOPE_USER,
                                                    lngNull,
                                                    lngNull,
                                                    ref hContext);

            if (uIntResult != ERRORS.SCARD_S_SUCCESS)
            {
                throw new Exception("PC/SC ERROR: " + ERRORS.returnErrorStr(uIntResult));
            }
            return true;
        }
        /// <summary>
        /// Disconnects if FindCard obtained a card handle, then releases the context Open
        /// established. A release failure throws before StopMonitor runs.
        /// </summary>
        public void Close()
        {
            if (CardHandle != IntPtr.Zero)
            {
                //  Disconnect the CONTACTLESS card and unpower it
                scard.DisconnectUnpower();
            }

            //  Release the context resource
            uIntResult = SCARD.ReleaseContext(hContext);
            if (uIntResult != ERRORS.SCARD_S_SUCCESS)
            {
                throw new Exception("PC/SC ERROR: " + ERRORS.returnErrorStr(uIntResult));
            }
            // Errors from StopMonitor are swallowed, so Close does not fail because of the
            // monitor.
            try
            {
                StopMonitor();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// The reader argument is the PC/SC reader name FindCard opens a channel on; a null result
        /// means the channel did not connect.
        /// </summary>
        public CardInfo ReadInfo(string reader)
        {
            return FindCard(reader);
        }

        /// <summary>
        /// Null until FindCard creates it; each read, write and helper method transmits on it.
        /// </summary>
        SCardChannel scard;

        /// <summary>
        /// Opens a new shared channel on each call, replacing the previous one, which it
        /// disconnects first. Returns null when no card connects.
        /// </summary>
        private GenericPCSCardInfo FindCard(string reader)
        {
            if (CardHandle != IntPtr.Zero)
            {
                scard.DisconnectUnpower();
            }
            //  Get the status of the IFD                  
            scard = new SpringCardPCSC.SCardChannel(reader);
            // Either T=0 or T=1 may be negotiated, and shared mode lets other applications use the
            // reader at the same time.
            scard.ProtocolAsString = "T=0|T=1";
            scard.ShareModeAsString = "SHARED";

            scard.Connect();
            CardHandle = scard._hCard;

            if (scard.Connected)
            {
                //get the serial number of the Smartcard and/or the PICC
                CAPDU txUID = new CAPDU(0xFF, 0xCA, 0x00, 0x00, 0x00);
                // FF CA 00 00 00 is the PC/SC get-data command for the card UID. Any status other
                // than success throws instead of returning null.
                RAPDU rxUID = scard.Transmit(txUID);
                if (rxUID.SWString != "Success")
                {
                    throw new Exception("PC/SC ERROR: " + rxUID.SWString);
                }

                GenericPCSCardInfo cardInfo = new GenericPCSCardInfo();
                cardInfo.ID = rxUID.data.GetBytes();
                // IDLen is the response data size cast to byte.
                cardInfo.IDLen = (byte)rxUID.data.Size;

                return cardInfo;
            }

            return null;
        }

        /// <summary>
        /// Requires ReadInfo first. Returns 48 bytes of blocks 0-2, or 32 bytes of blocks 1-2 for
        /// sector 0. A failed key load or a lost connection returns 48 zero bytes instead of
        /// throwing, while authentication and read failures throw.
        /// </summary>
        public byte[] ReadSector(GenericPCSCardInfo info, byte sector, byte[] key)
        {
            byte[] data = new byte[48];
            if (scard.Connected)
            {
                string result = LoadKeys(key);
                if (result == "Success")
                {
                    // Authentication targets the sector's first block (sector 3 authenticates
                    // block 12), and the block reads that follow rely on it.
                    result = GeneralAuthenticate((byte)(sector * 4));
                    if (result == "Success")
                    {
                        if (sector != 0)
                        {
                            for (int cont = 0; cont < 3; cont++)
                            {
                                result = ReadBinary((byte)((sector * 4) + cont), ref baRBufBlock);
                                if (result != "Success")
                                {
                                    throw new Exception("PCSCMifareReadBlock ERROR: " + result);
                                }

                                switch (cont)
                                {
                                    case 0:
                                        Array.Copy(baRBufBlock, 0, data, 0, 16);
                                        break;
                                    case 1:
                                        Array.Copy(baRBufBlock, 0, data, 16, 16);
                                        break;
                                    case 2:
                                        Array.Copy(baRBufBlock, 0, data, 32, 16);
                                        break;
                                }
                            }
                            return data;
                        }
                        else
                        {
                            // Sector 0 skips block 0, which on MIFARE Classic holds manufacturer
                            // data; this matches the 32-byte layout WriteMifare writes back to
                            // blocks 1 and 2.
                            byte[] temp = new byte[32];
                            for (int cont = 1; cont < 3; cont++)
                            {
                                result = ReadBinary((byte)((sector * 4) + cont), ref baRBufBlock);
                                if (result != "Success")
                                {
                                    throw new Exception("PCSCMifareReadBlock ERROR: " + result);
                                }

                                switch (cont)
                                {
                                    case 1:
                                        Array.Copy(baRBufBlock, 0, temp, 0, 16);
                                        break;
                                    case 2:
                                        Array.Copy(baRBufBlock, 0, temp, 16, 16);
                                        break;
                                }
                            }
                            return temp;
                        }
                    }
                }
            }

            return data;
        }

        public byte[] ReadSectorComplete(GenericPCSCardInfo info, byte sector, byte[] key)
        {
            return this.ReadMifareComplete(info, sector, key);
        }
        
        /// <summary>
        /// Reads all four blocks, including the trailer. Unlike ReadSector, key-load and
        /// authentication failures throw here, but a lost connection still returns 64 zero bytes.
        /// </summary>
        private byte[] ReadMifareComplete(GenericPCSCardInfo info, byte sector, byte[] key)
        {
            // Resets the shared buffer before the reads; ReadBinary then replaces it for each
            // block.
            baRBufBlock = new byte[16];

            byte[] data = new byte[64];
            string result = "";

            if (scard.Connected)
            {
                result = LoadKeys(key);
                if (result == "Success")
                {
                    result = GeneralAuthenticate((byte)((sector * 4) + 0));

                    if (result == "Success")
                    {
                        //   bytes: 0 - 15	        bytes: 16 - 31  bytes: 32 - 47      bytes: 48 - 63
                        // | block 0 | <DATA> |  | block 1 | <DATA> | block 2 | <DATA> |  | block 3 |    <KEYS>     |
                        for (int i = 0; i < 4; i++)
                        {
                            // Block numbers run from sector * 4 to sector * 4 + 3, such as 20 to
                            // 23 for sector 5; the cast wraps above 255.
                            byte block = (byte)((sector * 4) + i);
                            result = ReadBinary(block, ref baRBufBlock);
                            if (result != "Success")
                            {
                                throw new Exception("PCSCMifareReadBlock ERROR: " + result);
                            }

                            switch (i)
                            {
                                case 0:
                                    Array.Copy(baRBufBlock, 0, data, 0, 16);
                                    break;
                                case 1:
                                    Array.Copy(baRBufBlock, 0, data, 16, 16);
                                    break;
                                case 2:
                                    Array.Copy(baRBufBlock, 0, data, 32, 16);
                                    break;
                                case 3:
                                    Array.Copy(baRBufBlock, 0, data, 48, 16);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("PCSCMifareAuth ERROR: " + result);
                    }
                }
                else
                {
                    throw new Exception("PCSCMifareLoadKeys ERROR: " + result);
                }
            }

            return data;
        }

        public void WriteBlock(GenericPCSCardInfo info, byte sector, byte block, byte[] key, byte[] data)
        {
            WriteMifare(info, sector, block, key, data);
        }

        public void WriteSector(GenericPCSCardInfo info, byte sector, byte[] key, byte[] data)
        {
            WriteMifare(info, sector, key, data);
        }

        /// <summary>
        /// Writes one 16-byte block at sector * 4 + block, so sector 2 block 1 writes block 9. If
        /// the channel is not connected or the key does not load, nothing is written and no error
        /// is raised. The conditions short-circuit, so authentication runs only after a successful
        /// key load.
        /// </summary>
        private void WriteMifare(GenericPCSCardInfo info, byte sector, byte block, byte[] key, byte[] data)
        {
            if (data.Length != 16)
            {
                throw new Exception(Localization.Strings.Longitud16);
            }

            byte offSet = (byte)((sector * 4) + block);
            if (scard.Connected == true && LoadKeys(key) == "Success" && GeneralAuthenticate((byte)(sector * 4)) == "Success")
            {
                result = UpdateBinary(offSet, (byte)data.Length, data);
                if (result != "Success")
                {
                    throw new Exception("CasMifareWriteBlock ERROR: " + result);
                }
            }
        }
        /// <summary>
        /// Writes the three data blocks of a non-zero sector from the first 48 bytes, or blocks 1
        /// and 2 of sector 0 from the first 32 bytes. Null data returns at once. As in the block
        /// overload, a disconnected channel or a failed key load returns silently.
        /// </summary>
        private void WriteMifare(GenericPCSCardInfo info, byte sector, byte[] key, byte[] data)
        {
            byte[] temp = new byte[16];

            if (data == null) { return; }

            if (scard.Connected == true && LoadKeys(key) == "Success" && GeneralAuthenticate((byte)(sector * 4)) == "Success")
            {
                if (sector != 0)
                {
                    // Lengths 48 and 240 are accepted, but only bytes 0-47 are written. The length
                    // is checked only after authentication has already run.
                    if (data.Length != 48 && data.Length != 240)
                    {
                        throw new Exception(Localization.Strings.Longitud48);
                    }

                    // temp is reused for each block; a failure on the second or third block leaves
                    // the earlier blocks already written.
                    for (int cont = 0; cont < 3; cont++)
                    {
                        switch (cont)
                        {
                            case 0:
                                Array.Copy(data, 0, temp, 0, 16);
                                result = UpdateBinary((byte)((sector * 4) + cont), (byte)temp.Length, temp);
                                break;
                            case 1:
                                Array.Copy(data, 16, temp, 0, 16);
                                result = UpdateBinary((byte)((sector * 4) + cont), (byte)temp.Length, temp);
                                break;
                            case 2:
                                Array.Copy(data, 32, temp, 0, 16);
                                result = UpdateBinary((byte)((sector * 4) + cont), (byte)temp.Length, temp);
                                break;
                        }
                        if (result != "Success")
                        {
                            throw new Exception("CasMifareWriteBlock ERROR: " + result);
                        }
                    }
                }
                else
                {
                    if(data.Length < 32)
                    {
                        throw new Exception(Localization.Strings.Longitud32);
                    }

                    byte[] temp1 = new byte[16];
                    byte[] temp2 = new byte[16];

                    Array.Copy(data, 0, temp1, 0, 16);
                    Array.Copy(data, 16, temp2, 0, 16);

                    // Block 2 is written only after block 1 succeeds.
                    result = UpdateBinary(1, (byte)temp1.Length, temp1);
                    if (result == "Success")
                    {
                        result = UpdateBinary(2, (byte)temp2.Length, temp2);
                        if (result != "Success")
                        {
                            throw new Exception("CasMifareWriteBlock ERROR: " + result);
                        }
                    }
                    else
                    {
                        throw new Exception("CasMifareWriteBlock ERROR: " + result);
                    }
                }
            }
        }

        //	Reads 16 bytes of data from the Contactless Card.
        public string ReadBinary(byte block, ref byte[] baRBufBlock)
        {
            //  Using Generic ICC ISO7816-4 Cmd FF B0 <StartAddr MSB> <StartAddr LSB>
            string strSectorBlockOffset = block.ToString("X2");

            // The first form puts the block number in both P1 and P2, so block 5 sends FF B0 05 05
            // 00.
            CAPDU txBinary = new CAPDU("FF B0 " + strSectorBlockOffset + " " + strSectorBlockOffset + " 00");
            RAPDU rxBinary = scard.Transmit(txBinary);

            if (rxBinary.SWString == "Success")
            {
                // The response bytes replace the caller's array through ref rather than being
                // copied into it.
                baRBufBlock = rxBinary.Bytes;
                return ("Success");
            }
            else
            {
                // The fallback uses P1 = 00 and P2 = block, the MSB/LSB layout in the comment
                // above: FF B0 00 05 00. If this also fails it throws with the status text, so it
                // never returns a non-success string.
                txBinary = new CAPDU("FF B0 00 " + strSectorBlockOffset + " 00");
                rxBinary = scard.Transmit(txBinary);
                if (rxBinary.SWString == "Success")
                {
                    baRBufBlock = rxBinary.Bytes;
                    return ("Success");
                }
                else
                {
                    throw new Exception(rxBinary.SWString);
                }
            }

        }

        //Transmits the key to the card reader's memory. The loaded key can be used for authentication.
        public string LoadKeys(byte[] key)
        {
            // Each key byte becomes two hex digits and a space, so a six-byte key adds 18
            // characters after the header.
            string strKeys = "";
            for (int cont = 0; cont < key.Length; cont++)
            {
                strKeys = strKeys + key[cont].ToString("X2") + " ";
            }
            //Using Peripheral Cmd FF 82 <key structure> <key number> <Key length> <Key(6 Bytes)>
            CAPDU txMifareLoadKeys = new CAPDU("FF 82 00 03 06 " + strKeys);
            // Lc is fixed at 06, so the key is sent as six bytes. It goes to key number 03, which
            // GeneralAuthenticate tries first.
            RAPDU rxMifareLoadKeys = scard.Transmit(txMifareLoadKeys);

            if (rxMifareLoadKeys.SWString == "Success")
            {
                return ("Success");
            }
            else
            {
                // If the first load fails, it retries with key structure byte 20 instead of 00. On
                // a second failure the status text is returned, not thrown.
                txMifareLoadKeys = new CAPDU("FF 82 20 03 06 " + strKeys);
                rxMifareLoadKeys = scard.Transmit(txMifareLoadKeys);
                if (rxMifareLoadKeys.SWString == "Success")
                {
                    return ("Success");
                }
                else
                {
                    return rxMifareLoadKeys.SWString;
                }
            }
        }

        //Authenticates the block with the key loaded by the LoadKeys method (MIFARE, ISO14443-3).
        public string GeneralAuthenticate(byte block)
        {
            // A disconnected channel returns a fixed message instead of throwing; callers treat
            // any value other than Success as failure.
            if (scard.Connected)
            {
                string strSectorBlockOffset = block.ToString("X2");

                //Using Peripheral Cmd FF 86 00 00 05 <version> <MSB block> <LSB block> <Key type> <Key number>
                CAPDU txMifareAuth = new CAPDU("FF 86 00 00 05 01 00 " + strSectorBlockOffset + " 60 03");
                // Block 12 sends FF 86 00 00 05 01 00 0C 60 03, authenticating with the key in
                // slot 03 that LoadKeys fills.
                RAPDU rxMifareAuth = scard.Transmit(txMifareAuth);

                if (rxMifareAuth.SWString == "Success")
                {
                    return ("Success");
                }
                else
                {
                    // The retry uses key number 00. If both fail it throws the status text, so on
                    // a connected card this method returns only Success.
                    txMifareAuth = new CAPDU("FF 86 00 00 05 01 00 " + strSectorBlockOffset + " 60 00");
                    rxMifareAuth = scard.Transmit(txMifareAuth);
                    if (rxMifareAuth.SWString == "Success")
                    {
                        return ("Success");
                    }
                    else
                    {
                        throw new Exception(rxMifareAuth.SWString);
                    }
                }
            }
            else
            {
                return ("The user-specified timeout value has expired.");
            }
        }

        public string UpdateBinary(byte block, byte dataLength, byte[] data)
        {
            string strSectorBlockOffset = block.ToString("X2");
            // dataLength becomes Lc; the write methods here pass 16 each time.
            string strSectorDataLength = dataLength.ToString("X2");
            string strData = "";
            for (int i = 0; i < data.Length; i++)
            {
                strData = strData + data[i].ToString("X2") + " ";
            }

            // Using Generic ICC ISO7816-4 Cmd FF D6 <EEPRom MSB> <EEPROM LSB> Len <Data>
            CAPDU txBinary = new CAPDU("FF D6 " + strSectorBlockOffset + " " + strSectorBlockOffset + " " + strSectorDataLength + " " + strData);
            // Block 9 with 16 bytes sends FF D6 09 09 10 followed by the data; the fallback below
            // sends FF D6 00 09 10 and the data.
            RAPDU rxBinary = scard.Transmit(txBinary);
            if (rxBinary.SWString == "Success")
            {
                return ("Success");
            }
            else
            {
                // Using Generic ICC ISO7816-4 Cmd FF D6 <EEPRom MSB> <EEPROM LSB> Len <Data>
                txBinary = new CAPDU("FF D6 00 " + strSectorBlockOffset + " " + strSectorDataLength + " " + strData);
                rxBinary = scard.Transmit(txBinary);
                if (rxBinary.SWString == "Success")
                {
                    return ("Success");
                }
                else
                {
                    // Unlike ReadBinary, a second failure returns the status text, and the caller
                    // decides whether to throw.
                    return (rxBinary.SWString);
                }
            }
        }

        /// <summary>
        /// Registered by StartMonitor as the reader's status-change callback; nothing is raised
        /// when no handler is attached.
        /// </summary>
        internal void onStatusChangedInternal(uint readerState, CardBuffer cb)
        {
            if (onSCardStatusChange != null)
            {
                onSCardStatusChange(this, new ScardStatusChangedEventArgs(readerState, cb));
            }
        }

        /// <summary>
        /// SCARD.DefaultReader and DefaultCardChannel are static members of the SCARD class, so
        /// starting a monitor replaces any reader set by another instance.
        /// </summary>
        public void StartMonitor(string readerName)
        {
            // The channel is built on the same reader, so SCARD.DefaultCardChannel refers to the
            // monitored reader.
            SCARD.DefaultReader = new SCardReader(readerName);
            SCARD.DefaultCardChannel = new SCardChannel(SCARD.DefaultReader);

            SCardReader.StatusChangeCallback c = new SCardReader.StatusChangeCallback(onStatusChangedInternal);

            // From here the reader calls onStatusChangedInternal with the reader state and the
            // card buffer.
            SCARD.DefaultReader.StartMonitor(c);
        }

        /// <summary>
        /// Stops whichever reader is currently stored in SCARD.DefaultReader, which may have been
        /// started by another instance.
        /// </summary>
        public void StopMonitor()
        {
            SCARD.DefaultReader.StopMonitor();
        }

        #region Defines
        //  Misc.
        private const int SCARD_SCOPE_USER = 0;
        private const int SCARD_SCOPE_TERMINAL = 1;
        private const int SCARD_SCOPE_SYSTEM = 2;
        private const int SCARD_AUTOALLOCATE = -1;
        private const int SCARD_PROVIDER_PRIMARY = 1;
        private const int SCARD_PROVIDER_CSP = 2;
        private const int SCARD_PROTOCOL_UNDEFINED = 0;
        private const int SCARD_PROTOCOL_T0 = 1;
        private const int SCARD_PROTOCOL_T1 = 2;
        private const int SCARD_PROTOCOL_RAW = 65536;
        private const int SCARD_PROTOCOL_Tx = (SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1);
        private const int SCARD_SHARE_EXCLUSIVE = 1;
        private const int SCARD_SHARE_SHARED = 2;
        private const int SCARD_SHARE_DIRECT = 3;
        private const int SCARD_LEAVE_CARD = 0;
        private const int SCARD_RESET_CARD = 1;
        private const int SCARD_UNPOWER_CARD = 2;
        private const int SCARD_EJECT_CARD = 3;
        private const int MAXIMUM_ATTR_STRING_LENGTH = 32;          //  Used for the ATR value
        private const int MAXIMUM_SMARTCARD_READERS = 10;           //  Maximum number of readers supported

        //  Card State values
        private const int SCARD_UNKNOWN = 0;            //  This means that the driver isn't aware of what is happening)
        private const int SCARD_ABSENT = 1;             //  There is no card in the reader
        private const int SCARD_PRESENT = 2;            //  There is a card in the reader, but it has not been moved into position for use
        private const int SCARD_SWALLOWED = 3;          //  there is a card in the reader in position for use, the card is not powered
        private const int SCARD_POWERED = 4;            //  Power is being provided to the card, but the reader driver is unaware of the mode of the card)
        private const int SCARD_NEGOTIABLE = 5;         //  The card has been reset, but it not yet has been determined that a Specific mode has been negotiated
        private const int SCARD_SPECIFIC = 6;           //  The card has been reset and is ready for use by specific commands

        //  Defines for scard resetting functions
        private const int SCARD_POWER_DOWN = 0;
        private const int SCARD_COLD_RESET = 1;
        private const int SCARD_WARM_RESET = 2;
        public const int SCARD_PROTOCOL_SYNC = 16;


        #endregion

        /// <summary>
        /// Holds the last return code from EstablishContext or ReleaseContext, compared against
        /// SCARD_S_SUCCESS.
        /// </summary>
        private uint uIntResult;
        /// <summary>
        /// Holds the last UpdateBinary status string from the write methods, checked against
        /// Success after each block.
        /// </summary>
        private string result;
    }
}

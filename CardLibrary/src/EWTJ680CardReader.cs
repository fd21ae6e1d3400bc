/*
 * Drives an EWTJ-680 reader through static EWTJ_680LibraryClass calls to read a card's serial
 * number and to read or write MIFARE-style sectors and blocks. Open tries serial ports 3 through
 * 16, and ChipConect records the port that answered so LoadKey can close and reopen it when a key
 * load fails. Each sector or block read and write first loads the caller's key under the sector
 * number, then addresses blocks as sector * 4 + n. Each native call is tried with one key type
 * value and retried once with a second before the method throws. Close clears the open flag and
 * the port, so a later Open searches again.
 */
using System;
using CardLibrary.Cards;
using EWTJ_680Library;

namespace CardLibrary.Readers
{
    public class EWTJ680CardReader : ICardReader
    {
        /// <summary>
        /// Zero means no port is recorded; Open starts its search at 3, so a found port is never 0.
        /// </summary>
        const int EMPTY_PORT_NUMBER = 0;
        private int portNumber = EMPTY_PORT_NUMBER;
        /// <summary>
        /// Set by ChipConect and cleared by Close; while true, Open returns at once without
        /// touching the port.
        /// </summary>
        private bool connectionOpen = false;

        /// <summary>
        /// Returns 48 bytes holding blocks 0-2 of the sector, or 32 bytes holding blocks 1 and 2
        /// when sector is 0; the trailer block 3 is not read.
        /// </summary>
        public byte[] ReadSector(EWTJ680CardInfo eWTJ680CardInfo, byte sector, byte[] key)
        {
            return (ReadMifare(eWTJ680CardInfo, sector, key));
        }

        /// <summary>
        /// Returns the 64-byte buffer filled by one native sector read instead of three separate
        /// block reads.
        /// </summary>
        public byte[] ReadSectorComplete(EWTJ680CardInfo eWTJ680CardInfo, byte sector, byte[] key)
        {
            return (ReadMifareComplete(eWTJ680CardInfo, sector, key));
        }

        private byte[] ReadMifare(EWTJ680CardInfo info, byte sector, byte[] key)
        {
            byte[] data = new byte[48];
            byte[] buffer = new byte[16];
            if (LoadKey(sector, key))
            {
                // The loop covers the three data blocks; sector 3 gives blocks 12, 13 and 14. The
                // byte cast keeps only the low 8 bits, so sector 64 wraps to block 0.
                for (byte i = 0; i < 3; i++)
                {
                    // KeyType is reset for each block, so every block tries 0x00 first and 0x01
                    // only after a failure. If both tries return other than 1, the whole read
                    // throws and no partial data is returned.
                    byte KeyType = 0x00;
                    if (EWTJ_680LibraryClass.E680_block_read((byte)(sector * 4 + i), KeyType, sector, buffer) != 1)
                    {
                        KeyType = 0x01;
                        if (EWTJ_680LibraryClass.E680_block_read((byte)((sector * 4) + i), KeyType, sector, buffer) != 1)
                        {
                            throw new Exception(string.Format("EWTJ680 API: Cannot read sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                        }
                    }

                    // Block i lands at offset i * 16 of data, which lets the single 16-byte buffer
                    // be reused for every block.
                    switch (i)
                    {
                        case 0:
                            Array.Copy(buffer, 0, data, 0, 16);
                            break;
                        case 1:
                            Array.Copy(buffer, 0, data, 16, 16);
                            break;
                        case 2:
                            Array.Copy(buffer, 0, data, 32, 16);
                            break;
                    }
                }
            }
            else
            {
                throw new Exception("EWTJ680 API: Cannot load key of sector" + Convert.ToInt32(sector).ToString());
            }

            // On MIFARE Classic, block 0 of sector 0 holds manufacturer data, so bytes 16-47
            // (blocks 1 and 2) are returned and callers get 32 bytes here instead of 48.
            if (sector == 0)
            {
                byte[] send = new byte[32];
                Array.Copy(data, 16, send, 0, 32);

                return send;
            }
            else
            {
                return data;
            }
        }

        private byte[] ReadMifareComplete(EWTJ680CardInfo info, byte sector, byte[] key)
        {
            byte[] data = new byte[64];
            if (this.LoadKey(sector, key))
            {
                byte bKeyType = 0x00;
                // Sector is passed both as the position argument and as the key id LoadKey loaded
                // under. The same two key type values as ReadMifare are tried.
                if (EWTJ_680LibraryClass.E680_sector_read(sector, bKeyType, sector, data) != 1)
                {
                    bKeyType = 0x01;
                    if (EWTJ_680LibraryClass.E680_sector_read(sector, bKeyType, sector, data) != 1)
                    {
                        throw new Exception(string.Format("EWTJ680 API: Cannot read sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                    }
                }
            }
            else
            {
                throw new Exception("EWTJ680 API: Cannot load key of sector" + Convert.ToInt32(sector).ToString());
            }
            return data;
        }

        /// <summary>
        /// Returns true only if a key load returned 1. On a first failure it closes the port,
        /// reopens the one Open found and asks for the card serial, then tries the load once more.
        /// Exceptions thrown during that reset are swallowed so the second attempt still runs.
        /// </summary>
        private bool LoadKey(byte keyId, byte[] keyValue)
        {
            // Receives the serial from the reset sequence only; its contents are never read
            // afterwards.
            byte[] SerialNumber = new byte[20];
            int Resultado = EWTJ_680LibraryClass.E680_loadkey(keyId, keyValue);
            if (Resultado != 1)
            {
                try
                {
                    // The close, reopen and serial results are overwritten, and only the second
                    // loadkey result decides the return value. portNumber is 0 if Open never found
                    // a port.
                    Resultado = EWTJ_680LibraryClass.E680_Close_ComPort();
                    Resultado = EWTJ_680LibraryClass.E680_Open_ComPort(portNumber);
                    Resultado = EWTJ_680LibraryClass.E680_Request_CardSN(SerialNumber);
                }
                catch (Exception)
                {
                }

                Resultado = EWTJ_680LibraryClass.E680_loadkey(keyId, keyValue);
            }
            if (Resultado != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null data array returns before any key is loaded or any block is written.
        /// </summary>
        public void WriteSector(EWTJ680CardInfo info, byte sector, byte[] key, byte[] data)
        {
            this.WriteMifare(info, sector, key, data);
        }

        /// <summary>
        /// Writes one 16-byte block; block is added to sector * 4, so sector 2 block 1 writes block
        /// 9.
        /// </summary>
        public void WriteBlock(EWTJ680CardInfo info, byte sector, byte block, byte[] key, byte[] data)
        {
            this.WriteMifare(info, sector, block, key, data);
        }

        private void WriteMifare(EWTJ680CardInfo info, byte sector, byte[] key, byte[] data)
        {
            if(data == null) { return; }

            LoadKey(sector, key);

            if (sector != 0)
            {
                // Lengths 48 and 240 both pass, but only the first 48 bytes are written. Any other
                // length throws before any block is written.
                if (data.Length != 48 && data.Length != 240)
                {
                    throw new Exception(CardLibrary.Localization.Strings.Longitud48);
                }

                // cont picks both the source offset (cont * 16) and the target block; for sector 5
                // that is blocks 20, 21 and 22. A failure on a later block leaves the earlier
                // blocks already written.
                for (int cont = 0; cont < 3; cont++)
                {
                    byte[] temp = new byte[16];
                    // Writes try key type 0 and then 3, while reads use 0x00 and 0x01. KeyType is
                    // declared inside the loop, so each block starts again at 0.
                    byte KeyType = 0;
                    switch (cont)
                    {
                        case 0:
                            Array.Copy(data, 0, temp, 0, 16);
                            if (EWTJ_680LibraryClass.E680_block_write((byte)((sector * 4) + cont), KeyType, sector, temp) != 1)
                            {
                                KeyType = 3;
                                if (EWTJ_680LibraryClass.E680_block_write((byte)((sector * 4) + cont), KeyType, sector, temp) != 1)
                                {
                                    throw new Exception(string.Format("EWTJ680 API: Cannot write sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                                }
                            }
                            break;
                        case 1:
                            Array.Copy(data, 16, temp, 0, 16);
                            if (EWTJ_680LibraryClass.E680_block_write((byte)((sector * 4) + cont), KeyType, sector, temp) != 1)
                            {
                                KeyType = 3;
                                if (EWTJ_680LibraryClass.E680_block_write((byte)((sector * 4) + cont), KeyType, sector, temp) != 1)
                                {
                                    throw new Exception(string.Format("EWTJ680 API: Cannot write sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                                }
                            }
                            break;
                        case 2:
                            Array.Copy(data, 32, temp, 0, 16);
                            if (EWTJ_680LibraryClass.E680_block_write((byte)((sector * 4) + cont), KeyType, sector, temp) != 1)
                            {
                                KeyType = 3;
                                if (EWTJ_680LibraryClass.E680_block_write((byte)((sector * 4) + cont), KeyType, sector, temp) != 1)
                                {
                                    throw new Exception(string.Format("EWTJ680 API: Cannot write sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                // Only the first 32 bytes are used; longer data is accepted and the rest is
                // ignored.
                if (data.Length < 32)
                {
                    throw new Exception(CardLibrary.Localization.Strings.Longitud32);
                }

                byte[] temp1 = new byte[16];
                byte[] temp2 = new byte[16];

                Array.Copy(data, 0, temp1, 0, 16);
                Array.Copy(data, 16, temp2, 0, 16);

                byte KeyType = 0;
                // Block numbers 1 and 2 are fixed because sector 0 starts at block 0; block 0
                // itself is not written.
                if (EWTJ_680LibraryClass.E680_block_write(1, KeyType, sector, temp1) != 1)
                {
                    KeyType = 3;
                    if (EWTJ_680LibraryClass.E680_block_write(1, KeyType, sector, temp1) != 1)
                    {
                        throw new Exception(string.Format("EWTJ680 API: Cannot write sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                    }
                }
                // KeyType keeps the value block 1 succeeded with, so block 2 starts with that
                // value.
                if (EWTJ_680LibraryClass.E680_block_write(2, KeyType, sector, temp2) != 1)
                {
                    KeyType = 3;
                    if (EWTJ_680LibraryClass.E680_block_write(2, KeyType, sector, temp2) != 1)
                    {
                        throw new Exception(string.Format("EWTJ680 API: Cannot write sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                    }
                }
            }
        }

        private void WriteMifare(EWTJ680CardInfo info, byte sector, byte block, byte[] key, byte[] data)
        {
            // The length check runs before LoadKey, so a wrong-sized block never reaches the
            // reader.
            if (data.Length != 16)
            {
                throw new Exception(CardLibrary.Localization.Strings.Longitud16);
            }

            LoadKey(sector, key);
            
            byte KeyType = 0;
            // The cast wraps past 255: sector 63 block 3 gives 255, while sector 64 block 0 gives
            // 0.
            byte OffSet = (byte)((sector * 4) + block);

            if (EWTJ_680LibraryClass.E680_block_write(OffSet, KeyType, sector, data) != 1)
            {
                KeyType = 3;
                if (EWTJ_680LibraryClass.E680_block_write(OffSet, KeyType, sector, data) != 1)
                {
                    throw new Exception(string.Format("EWTJ680 API: Cannot write sector {0}. Please verify security settings", Convert.ToInt32(sector)));
                }
            }
        }

        /// <summary>
        /// Returns true when the flag is already set, without checking whether the port still
        /// answers.
        /// </summary>
        public bool Open()
        {
            if (connectionOpen == true)
            {
                return (true);
            }

            bool bFound = false;
            // Port 3 is tried first, then ports 4 through 16 in order. The first port whose open
            // call returns 1 wins, and the rest are not tried. If none answers, the method returns
            // false and connectionOpen stays false.
            if (EWTJ_680LibraryClass.E680_Open_ComPort(3) == 1)
            {
                ChipConect(3);
                return (true);
            }
            else
            {
                for (int i = 4; i <= 16 && bFound == false; i++)
                {
                    if (EWTJ_680LibraryClass.E680_Open_ComPort(i) == 1)
                    {
                        bFound = true;
                        ChipConect(i);
                        break;
                    }
                }
            }
            return (bFound);
        }

        private void ChipConect(int port)
        {
            // Sets the read-card mode and working mode to 0 on the newly opened port before the
            // connection is marked open.
            EWTJ_680LibraryClass.E680_Set_Readcard_Mode(0);
            EWTJ_680LibraryClass.E680_Set_Working_Mode(0, 0);
            connectionOpen = true;
            // Recording the port lets LoadKey reopen this same port after a failed key load.
            portNumber = port;
        }

        public void Close()
        {
            try
            {
                // Any exception from the native close is swallowed, and finally resets the state
                // either way, so Close can be called when nothing is open.
                EWTJ_680LibraryClass.E680_Close_ComPort();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                connectionOpen = false;
                portNumber = EMPTY_PORT_NUMBER;
            }
        }

        /// <summary>
        /// Returns null when the serial request does not return 1.
        /// </summary>
        public CardInfo ReadInfo()
        {
            byte[] SerialNumber = new byte[20];
            string strSerialNumber = "";
            EWTJ680CardInfo cardInfo = null;

            try
            {
                if ((EWTJ_680LibraryClass.E680_Request_CardSN(SerialNumber) == 1))
                {
                    cardInfo = new EWTJ680CardInfo();
                    // The serial arrives as text in a 20-byte buffer. Zero bytes are skipped
                    // wherever they appear, and the rest are appended as characters. The sbyte
                    // cast turns bytes above 127 negative, which makes ConvertFromUtf32 throw.
                    foreach (byte ch in SerialNumber)
                    {
                        sbyte j = (sbyte)ch;
                        if (j != 0)
                        {
                            strSerialNumber = strSerialNumber + Char.ConvertFromUtf32(Convert.ToInt32(j));
                        }
                    }

                    // Each pair of characters is parsed as one hex byte: "04A1B2C3" becomes 04 A1
                    // B2 C3 with IDLen 4. An odd-length or non-hex string throws inside the loop.
                    byte[] MifareSN = new byte[strSerialNumber.Length / 2];
                    for (int cont = 0; cont < strSerialNumber.Length; cont = cont + 2)
                    {
                        MifareSN[cont / 2] = Convert.ToByte(strSerialNumber.Substring(cont, 2), 16);
                    }
                    cardInfo.ID = MifareSN;
                    cardInfo.IDLen = Convert.ToByte(MifareSN.Length);
                }
            }
            catch { }

            // Exceptions are swallowed; one thrown after cardInfo is created returns that object
            // with ID and IDLen unset.
            return cardInfo;
        }

        /// <summary>
        /// The reader name is ignored and the parameterless overload runs.
        /// </summary>
        public CardInfo ReadInfo(string reader)
        {
            return ReadInfo();
        }
    }
}

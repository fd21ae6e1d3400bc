/*
 * Talks to a contactless card through a PC/SC reader using SpringCardPCSC, building command APDUs
 * as hex text that carry the key with each block read or write. Open establishes a PC/SC context
 * that Close releases. FindCard opens a shared channel on a named reader, keeps its handle and
 * reads the card ID. Every other card method uses that channel, and scard is null until FindCard
 * runs, so ReadInfo has to come first. Sector methods split data into 16-byte blocks or join
 * blocks back together and throw on a non-success status. The lower-level helpers return the
 * status text instead.
 */
using System;
using System.Collections.Generic;
using CardLibrary.Cards;

using SpringCardPCSC;

namespace CardLibrary.Readers
{
  public class SpringCardEspecificPCSCReader
  {
    nint lngNull = 0;
    nint hContext = 0;
    nint CardHandle = 0;
    byte[] Mifare_SN = new byte[10];
    /// <summary>
    /// Shared buffer that MifareClassicRead replaces with each response. The sector reads copy its
    /// first 16 bytes after each block.
    /// </summary>
    byte[] baRBufBlock = new byte[16];

    SCardChannel scard;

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
    private const int SCARD_PROTOCOL_Tx = 3;
    private const int SCARD_SHARE_EXCLUSIVE = 1;
    private const int SCARD_SHARE_SHARED = 2;
    private const int SCARD_SHARE_DIRECT = 3;
    private const int SCARD_LEAVE_CARD = 0;
    private const int SCARD_RESET_CARD = 1;
    private const int SCARD_UNPOWER_CARD = 2;
    private const int SCARD_EJECT_CARD = 3;
    private const int MAXIMUM_ATTR_STRING_LENGTH = 32;
    private const int MAXIMUM_SMARTCARD_READERS = 10;
    private const int SCARD_UNKNOWN = 0;
    private const int SCARD_ABSENT = 1;
    private const int SCARD_PRESENT = 2;
    private const int SCARD_SWALLOWED = 3;
    private const int SCARD_POWERED = 4;
    private const int SCARD_NEGOTIABLE = 5;
    private const int SCARD_SPECIFIC = 6;
    private const int SCARD_POWER_DOWN = 0;
    private const int SCARD_COLD_RESET = 1;
    private const int SCARD_WARM_RESET = 2;
    public const int SCARD_PROTOCOL_SYNC = 16;

    /// <summary>
    /// Status text of the last write, shared by both WriteMifare overloads.
    /// </summary>
    private string result;

    private uint uIntResult;

    public bool Open()
    {
      // hContext is filled by reference and kept for ReleaseContext in Close. A failure throws, so
      // the method either returns true or throws.
      uIntResult = SCARD.EstablishContext(SCARD_SCOPE_USER, lngNull, lngNull, ref hContext);
      if (uIntResult != ERRORS.SCARD_S_SUCCESS)
      {
        throw new Exception("PC/SC ERROR: " + ERRORS.returnErrorStr(uIntResult));
      }
      return true;
    }

    public void Close()
    {
      // Handle stays 0 until ReadInfo connects, so without a card no disconnect happens; the
      // context is released either way.
      if (CardHandle != 0)
      {
        scard.DisconnectUnpower();
      }
      // The context is released even when no card was connected. A failed release throws after any
      // disconnect has already happened.
      uIntResult = SCARD.ReleaseContext(hContext);
      if (uIntResult != ERRORS.SCARD_S_SUCCESS)
      {
        throw new Exception("PC/SC ERROR: " + ERRORS.returnErrorStr(uIntResult));
      }
    }
    public CardInfo ReadInfo(string reader)
    {
      return FindCard(reader);
    }

    private SpringCardspecificPCSCInfo FindCard(string reader)
    {
      SpringCardspecificPCSCInfo info = new SpringCardspecificPCSCInfo ();

      // The previous channel is disconnected before a new one replaces it.
      if (CardHandle != 0)
      {
        scard.DisconnectUnpower();
      }
      // Shared mode with either protocol lets other applications keep using the same reader.
      scard = new SpringCardPCSC.SCardChannel(reader);
      scard.ProtocolAsString = "T=0|T=1";
      scard.ShareModeAsString = "SHARED";

      scard.Connect();
      CardHandle = scard._hCard;

      // If card exists
      if (scard.Connected)
      {
        CAPDU command = new CAPDU (0xff, 0xCA, 0x00, 0x00, 0x00);

        RAPDU response = scard.Transmit(command);
        // Any status text other than "Success" throws with that text, so a failed ID request never
        // comes back as an empty ID.
        if (response.SWString != "Success")
        {
          throw new Exception("PC/SC ERROR: " + response.SWString);
        }
        // The ID is the data part, without the status word.
        info.ID = response.data.GetBytes();
        info.IDLen = (byte)response.data.Size;
        return info;
      }
      else
      {
        return null;
      }
    }


    public byte[] ReadSector(SpringCardspecificPCSCInfo info, byte sector, byte[] key)
    {
      // When the channel is not connected, this 48-byte array is returned still all zero.
      byte[] retval = new byte[48];
      if (scard.Connected)
      {
        string result = "";
        // Mifare* Classic Read Block

        if (sector != 0)
        {
          // Reads the first three blocks of the sector, for example blocks 8, 9 and 10 for sector
          // 2, and places each at offset 16 * numBlock. The fourth block is not read.
          for (int numBlock = 0; numBlock < 3; numBlock++)
          {
            result = MifareClassicRead((byte)((sector * 4) + numBlock), key, ref this.baRBufBlock);
            if (result != "Success")
            {
              throw new Exception("MifareClassicRead ERROR: " + result);
            }
            else
            {
              switch (numBlock)
              {
                case 0:
                  Array.Copy(baRBufBlock, 0, retval, 0, 16);
                  break;
                case 1:
                  Array.Copy(baRBufBlock, 0, retval, 16, 16);
                  break;
                case 2:
                  Array.Copy(baRBufBlock, 0, retval, 32, 16);
                  break;
                default:
                  break;
              }
            }
          }
          return retval;
        }
        else
        {
          byte [] data = new byte[32];
          // Sector 0 starts at block 1, so the result holds blocks 1 and 2 in 32 bytes. This
          // matches the sector-0 write, which touches only those two blocks.
          for (int numBlock = 1; numBlock < 3; numBlock++)
          {
            result = MifareClassicRead((byte)((sector * 4) + numBlock), key, ref this.baRBufBlock);
            if (result != "Success")
            {
              throw new Exception("MifareClassicRead ERROR: " + result);
            }
            else
            {
              switch (numBlock)
              {
                case 1:
                  Array.Copy(baRBufBlock, 0, data, 0, 16);
                  break;
                case 2:
                  Array.Copy(baRBufBlock, 0 ,data, 16, 16);
                  break;
                default:
                  break;
              }
            }
          }
          return data;
      
        }
        
      }
      return retval;
    }

    public byte[] ReadSectorComplete(SpringCardspecificPCSCInfo info, byte sector, byte[] key)
    {
      return ReadMifareComplete(info, sector, key);
    }

    private byte[] ReadMifareComplete(SpringCardspecificPCSCInfo info, byte sector, byte[] key)
    {
      // Unlike ReadSector, this reads all four blocks into 64 bytes, sector 0 included. Without a
      // connection, the zero-filled array is returned.
      byte[] retval = new byte[64];
      this.baRBufBlock = new byte[16];
      string result = "";

      // Mifare* Classic Read Block
      if (scard.Connected)
      {
        for (int numBlock = 0; numBlock < 4; numBlock++)
        {
          byte block = (byte)((sector * 4) + numBlock);
          result = MifareClassicRead(block, key, ref this.baRBufBlock);
          if (result != "Success")
          {
            throw new Exception("MifareClassicRead ERROR: " + result);
          }
          else
          {
            switch (numBlock)
            {
              case 0:
                Array.Copy(baRBufBlock, 0, retval, 0, 16);
                break;
              case 1:
                Array.Copy(baRBufBlock, 0, retval, 16, 16);
                break;
              case 2:
                Array.Copy(baRBufBlock, 0, retval, 32, 16);
                break;
              case 3:
                Array.Copy(baRBufBlock, 0, retval, 48, 16);
                break;
              default:
                break;
            }
          }
        }
      }
      return retval;
    }

    public void WriteBlock(SpringCardspecificPCSCInfo info, byte sector, byte block, byte[] key, byte[] data)
    {
      WriteMifare(info, sector, block, key, data);
    }

    public void WriteSector(SpringCardspecificPCSCInfo info, byte sector, byte[] key, byte[] data)
    {
      WriteMifare(info, sector, key, data);
    }

    private void WriteMifare(SpringCardspecificPCSCInfo info, byte sector, byte block, byte[] key, byte[] data)
    {
      // The length check runs before the connection check. A channel that is not connected then
      // returns without writing and without an error.
      if (data.Length != 16)
        throw new Exception(CardLibrary.Localization.Strings.Longitud16);

      // block is relative to the sector, so sector 4, block 1 gives absolute block 17.
      byte blockPos = (byte)((sector * 4) + block);
      if (scard.Connected)
      {
        result = MifareClassicWrite(blockPos, key, (byte)data.Length, data);
        if (result != "Success")
        {
          throw new Exception("MifareClassicWrite ERROR: " + result);
        }
      }
    }

    private void WriteMifare(SpringCardspecificPCSCInfo info, byte sector, byte[] key, byte[] data)
    {
      byte[] dataAuxiliar = new byte[16];
      // Null data returns quietly, and a channel that is not connected also returns without
      // writing.
      if (data == null)
        return;
      if (scard.Connected)
      {
        if (sector != 0)
        {
          // Only 48 or 240 bytes pass. The loop copies the slices at offsets 0, 16 and 32 into
          // dataAuxiliar for blocks sector*4 through sector*4+2.
          if (data.Length != 48 && data.Length != 240)
            throw new Exception(CardLibrary.Localization.Strings.Longitud48);
          for (int numBlock = 0; numBlock < 3; numBlock++)
          {
            switch (numBlock)
            {
              case 0:
                Array.Copy(data, 0, dataAuxiliar, 0, 16);
                result = MifareClassicWrite((byte)((sector * 4) + numBlock), key, (byte)dataAuxiliar.Length, dataAuxiliar);
                break;
              case 1:
                Array.Copy(data, 16, dataAuxiliar, 0, 16);
                result = MifareClassicWrite((byte)((sector * 4) + numBlock), key, (byte)dataAuxiliar.Length, dataAuxiliar);
                break;
              case 2:
                Array.Copy(data, 32, dataAuxiliar, 0, 16);
                result = MifareClassicWrite((byte)((sector * 4) + numBlock), key, (byte)dataAuxiliar.Length, dataAuxiliar);
                break;
              default:
                break;
            }
            // A refused block stops the write, so the blocks after it are not tried.
            if (result != "Success")
            {
              throw new Exception("MifareClassicWrite ERROR: " + result);
            }
          }
        }
        else
        {
          if (data.Length < 32)
            throw new Exception(CardLibrary.Localization.Strings.Longitud32);

          // Sector 0 skips block 0: bytes 0-15 go to block 1 and bytes 16-31 to block 2. Block 2
          // is tried only after block 1 succeeds, and bytes past 32 are not sent.
          byte[] block1 = new byte[16];
          byte[] block2 = new byte[16];
          Array.Copy(data, 0, block1, 0, 16);
          Array.Copy(data, 16, block2, 0, 16);
          result = MifareClassicWrite((byte)1, key, (byte)block1.Length, block1);
          if (result == "Success")
          {
            result = MifareClassicWrite((byte)2, key, (byte)block2.Length, block2);
            if (result != "Success")
            {
              throw new Exception("MifareClassicWrite ERROR: " + result);
            }
          }
          else
          {
            throw new Exception("MifareClassicWrite ERROR: " + result);
          }
        }
      }
    }

    public string MifareClassicRead(byte block, byte[] key, ref byte[] baRBufBlock)
    {
      // The block is absolute and formatted as two hex digits, so block 10 becomes "0A". The key
      // is spaced hex with a trailing space.
      string getBlock = block.ToString("X2");
      string getKey = "";
      

      for (int i = 0; i < key.Length; i++)
      {
        getKey = getKey + key[i].ToString("X2") + " ";
      }
      // The absolute block number is followed by length 06 and the six key bytes as spaced hex
      // text.
      CAPDU request = new CAPDU("FF F3 00 " + getBlock + " 06 " + getKey);
      RAPDU response = scard.Transmit(request);
      if (response.SWString == "Success")
      {
        // On success the caller's reference is pointed at the response bytes rather than filled in
        // place, so after the call it refers to a different array.
        baRBufBlock = response.Bytes;
        return "Success";
      }
      else
      {
        // Failure is reported by returning the status text, not by throwing, so callers compare
        // the result against "Success".
        return response.SWString;
      }
    }

    public string MifareClassicWrite(byte block, byte[] key, byte dataLength, byte[] data)
    {
      string getBlock = block.ToString("X2");
      string getDataLength = dataLength.ToString("X2");
      string getData = "";
      string getKey = "";

      for (int i = 0; i < data.Length; i++)
      {
        getData = getData + data[i].ToString("X2") + " ";
      }
      for (int i = 0; i < key.Length; i++)
      {
        getKey = getKey + key[i].ToString("X2") + " ";
      }
      // The length byte counts the data plus the six key bytes: 16 data bytes give 22, sent as
      // "16". Data longer than 249 bytes makes Convert.ToByte throw.
      byte mlen = Convert.ToByte(6 + data.Length);
      string getmlen = mlen.ToString("X2");
      // The data bytes come before the key bytes in the command.
      CAPDU request = new CAPDU("FF F4 00 " + getBlock + " " + getmlen + " " + getData + getKey);
      RAPDU response = scard.Transmit(request);
      if (response.SWString == "Success")
      {
        return "Success";
      }
      else
      {
        return response.SWString;
      }
    }


    /// <summary>
    /// Returns the reader names as PC/SC lists them, without the display-name replacement that
    /// DeviceNameList applies.
    /// </summary>
    public List<string> GetPCSCReaders()
    {
      List<string> retval = new List<string>();
      for (int DeviceNum = 0; DeviceNum < SCARD.Readers.Length; DeviceNum++)
      {
        retval.Add(SCARD.Readers[DeviceNum]);
      }

      return retval;
    }

    public string ReadBinary(byte block, ref byte[] baRBufBlock)
    {
      string getBlock = block.ToString("X2");
      // Tries the block number in both parameter bytes, then retries with 00 and the block. For
      // block 5 this sends "FF B0 05 05 00" and then "FF B0 00 05 00". A second failure throws
      // with its status text.
      CAPDU request = new CAPDU("FF B0 " + getBlock + " " + getBlock + " 00");
      RAPDU response = scard.Transmit(request);
      if (response.SWString == "Success")
      {
        baRBufBlock = response.Bytes;
        return "Success";
      }
      else
      {
        request = new CAPDU("FF B0 " + "00" + " " + getBlock + " 00");
        response = scard.Transmit(request);
        if (response.SWString == "Success")
        {
          baRBufBlock = response.Bytes;
          return "Success";
        }
        else
        {
          throw new Exception(response.SWString);
        }
      }
    }

    public string LoadKeys(byte[] key)
    {
      string getKey = "";

      for (int i = 0; i < key.Length; i++)
      {
        getKey = getKey + key[i].ToString("X2") + " ";
      }
      // Tries the load with 00 as the third byte, then with 20. A second failure returns the
      // status text instead of throwing.
      CAPDU request = new CAPDU("FF 82 00 03 06 " + getKey);
      RAPDU response = scard.Transmit(request);
      if (response.SWString == "Success")
      {
        return "Success";
      }
      else
      {
        request = new CAPDU("FF 82 20 03 06 " + getKey);
        response = scard.Transmit(request);
        if (response.SWString == "Success")
        {
          return "Success";
        }
        else
        {
          return response.SWString;
        }
      }
    }

    public string GeneralAuthenticate(byte block)
    {
      // Without a connection it returns a timeout message instead of trying. Callers that compare
      // against "Success" treat this as a failure.
      if (scard.Connected)
      {
        string bloque = block.ToString("X2");

        // The first attempt ends in 03 and the retry in 00. A second failure throws, unlike
        // LoadKeys, which returns the status.
        CAPDU request = new CAPDU("FF 86 00 00 05 01 00 " + bloque + " 60 03");
        RAPDU response = scard.Transmit(request);
        if (response.SWString == "Success")
        {
          return "Success";
        }
        else
        {
          request = new CAPDU("FF 86 00 00 05 01 00 " + bloque + " 60 00");
          response = scard.Transmit(request);
          if (response.SWString == "Success")
          {
            return "Success";
          }
          else
          {
            throw new Exception(response.SWString);
          }
        }
      }
      else
      {
        return "The user-specified timeout value has expired.";
      }
    }

    /// <summary>
    /// UpdateBinary
    /// </summary>
    /// <param name="block"></param>
    /// <param name="dataLength"></param>
    /// <param name="data"></param>
    /// <returns>"Success" or the card status word</returns>
    public string UpdateBinary(byte block, byte dataLength, byte[] data)
    {
      string getBlock = block.ToString("X2");
      string getDataLength = dataLength.ToString("X2");
      string getData = "";

      for (int i = 0; i < data.Length; i++)
      {
        getData = getData + data[i].ToString("X2") + " ";
      }
      // Uses the same two-attempt pattern as ReadBinary, but a second failure returns the status
      // text. dataLength is sent as given and is not checked against data.Length.
      CAPDU request = new CAPDU("FF D6 " + getBlock + " " + getBlock + " " + getDataLength + " " + getData);
      RAPDU response = scard.Transmit(request);
      if (response.SWString == "Success")
      {
        return "Success";
      }
      else
      {
        request = new CAPDU("FF D6 " + "00" + " " + getBlock + " " + getDataLength + " " + getData);
        response = scard.Transmit(request);
        if (response.SWString == "Success")
        {
          return "Success";
        }
        else
        {
          return response.SWString;
        }
      }
    }
  }
}

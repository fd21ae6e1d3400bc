/*
 * Drives a USB reader through LGM6600 calls to find a card and to read or write its sectors and
 * blocks. Open selects the communication type and opens the ports. FindCard stores a key for each
 * sector and then fetches the card ID. Each read and write first stores the caller's key for the
 * target sector, runs the transfer, and turns known return codes into exceptions with localized
 * messages. Close shuts the communication.
 */
using System;
using CV6600Library;
using CardLibrary.Cards;
namespace CardLibrary.Readers
{
  internal class LGM6600CardReader : ICardReader
  {
    public bool Open()
    {
      int rc;
      rc = LGM6600.CV_SetCommunicationType(1); //USB
      // && checks the port search first, so it runs even when setting the type failed. Open is
      // true only when at least one port opened and the type call returned 0.
      if ((LGM6600.SearchAndOpenUSBPorts()>0) && (rc == 0))
        return true;
      else
        return false;
    }

    public void Close()
    {
        LGM6600.CloseComm();
    }

    public CardInfo ReadInfo()
    {
      return FindCard();
    }
    public CardInfo ReadInfo(string reader)
    {
        return null;
    }

    private LGM6600CardInfo FindCard()
    {
      LGM6600CardInfo info = new LGM6600CardInfo();
      byte[] keya = new byte[] {0xFF,0xFF,0xFF, 0xFF,0xFF,0xFF};
      // The loop covers sectors 0 through 14 (i < 0xF). A failed store throws from SetReaderKey,
      // so no ID is read.
      for (byte i = 0; i < 0xF; i++)
        SetReaderKey(i, keya);
      // tam goes in as the size of id and is read back after the call as the ID length, so the ID
      // is cut to tam[0] bytes. A value above 8 would make Array.Copy throw.
      byte[] tam = new byte[] { 0x08 };
      byte[] id = new byte[8];
      if (LGM6600.MF_HLRequest(0, 0, tam, id) != 0)
        return null;
      byte[] id_red = new byte[tam[0]];
      Array.Copy(id, id_red, id_red.Length);
      info.ID = id_red;
      info.IDLen = (byte)id_red.Length;
      return info;
    }

    private void SetReaderKey(byte sector, byte[] key)
    {
      if (LGM6600.MF_StoreKeyToEE(0, 0x60, sector, key) != 0)
        throw new Exception("No se pudo comunicar con el dispositivo");
    }

    public byte[] ReadSector(LGM6600CardInfo info, byte sector, byte[] key)
    {
      return ReadMifare(info, sector, key);
    }

    public byte[] ReadSectorComplete(LGM6600CardInfo info, byte sector, byte[] key)
    {
      return ReadMifareComplete(info, sector, key);
    }

    /// <summary>
    /// The three-block read starts at the sector's first block, sector * 4 (sector 5 starts at
    /// block 20), and fills 48 bytes.
    /// </summary>
    private byte[] ReadMifare(LGM6600CardInfo info, byte sector, byte[] key)
    {
      SetReaderKey(sector, key);

      int rc;
      byte[] data = new byte[48];
      byte[] rbuff = new byte[16];
      rc = LGM6600.MF_HLRead(0, 0, (byte)(sector * 4), 0x03, rbuff, data);
      if (rc == 0x11)//Card no responde
        throw new Exception(CardLibrary.Localization.Strings.TarjetaNoEncontrada);
      if (rc == 0x20)//Pass/NAK Invalido
        throw new Exception(CardLibrary.Localization.Strings.ContraseñaInvalida);
      if (rc == 0x16) // Comunicacion Perdida
          throw new Exception(CardLibrary.Localization.Strings.ComunicacionPerdida);
      if (rc != 0)
        throw new Exception(CardLibrary.Localization.Strings.ErrorDesconocido);

      // For sector 0 the first 16 bytes are dropped, leaving the 32 bytes that follow them.
      if (sector == 0)
      {
        byte[] data_sal = new byte[32];
        Array.Copy(data, 16, data_sal, 0, 32);
        return data_sal;
      }

      return data;
    }

    /// <summary>
    /// Works like ReadMifare but reads four blocks into 64 bytes, and sector 0 is returned whole.
    /// </summary>
    private byte[] ReadMifareComplete (LGM6600CardInfo info, byte sector, byte[] key)
    {
      SetReaderKey(sector, key);

      int rc;
      byte[] data = new byte[64];
      byte[] rbuff = new byte[16];
      rc = LGM6600.MF_HLRead(0, 0, (byte)(sector * 4), 0x04, rbuff, data);
      if (rc == 0x11)//Card no responde
        throw new Exception(CardLibrary.Localization.Strings.TarjetaNoEncontrada);
      if (rc == 0x20)//Pass/NAK Invalido
        throw new Exception(CardLibrary.Localization.Strings.ContraseñaInvalida);
      if (rc == 0x16) // Comunicacion Perdida
        throw new Exception(CardLibrary.Localization.Strings.ComunicacionPerdida);
      if (rc != 0)
        throw new Exception(CardLibrary.Localization.Strings.ErrorDesconocido);

      return data;
    }

    public void WriteSector(LGM6600CardInfo info, byte sector, byte[] key, byte[] data)
    {
      WriteMifare(info, sector, key, data);
    }

    public void WriteBlock(LGM6600CardInfo info, byte sector, byte block, byte[] key, byte[] data)
    {
      WriteMifare(info, sector, block, key, data);
    }

    private void WriteMifare(LGM6600CardInfo info, byte sector, byte[] key, byte[] data)
    {
      // Null data returns before any key is stored or anything is written.
      if (data == null)
        return;

      SetReaderKey(sector, key);

      int rc;
      byte[] rbuff = new byte[16];
      // Sector 0 es de solo lectura en tarjetas Mifare reescribibles
      if (sector != 0)
      {
        // Only 48 or 240 bytes pass; any other length throws before anything is written.
        if (data.Length != 48 && data.Length != 48 * 5)
          throw new Exception(CardLibrary.Localization.Strings.Longitud48);
        rc = LGM6600.MF_HLWrite(0, 0, (byte)(sector * 4), 0x03, rbuff, data);
      }
      else
      {
        // Sector 0 needs at least 32 bytes. The second call runs only if the first returned 0, and
        // whichever code comes last is the one checked below.
        if (data.Length < 32)
          throw new Exception(CardLibrary.Localization.Strings.Longitud32);
        rc = LGM6600.MF_HLWrite(0, 0, 1, 0x01, rbuff, data);
        if (rc == 0)
          rc = LGM6600.MF_HLWrite(0, 0, 1, 0x02, rbuff, data);
      }

      if (rc == 0x11)//Card no responde
        throw new Exception(CardLibrary.Localization.Strings.TarjetaNoEncontrada);
      if (rc == 0x20)//Pass/NAK Invalido
        throw new Exception(CardLibrary.Localization.Strings.ContraseñaInvalida);
      if (rc == 0x16) // Comunicacion Perdida
        throw new Exception(CardLibrary.Localization.Strings.ComunicacionPerdida);
      if (rc != 0)
        throw new Exception(CardLibrary.Localization.Strings.ErrorDesconocido);
    }

    private void WriteMifare(LGM6600CardInfo info, byte sector, byte block, byte[] key, byte[] data)
    {
        // The length check comes before the key store, so a wrong length sends nothing to the
        // device.
        if (data.Length != 16) 
          throw new Exception(CardLibrary.Localization.Strings.Longitud16);

        SetReaderKey(sector, key);

        int rc;
        byte[] rbuff = new byte[16];

        // block is an offset within the sector, so sector 3, block 2 writes absolute block 14.
        byte pos = (byte)(sector * 4 + block);
        rc = LGM6600.MF_HLWrite(0, 0, pos, 0x01, rbuff, data);

        if (rc == 0x11)//Card no responde
            throw new Exception(CardLibrary.Localization.Strings.TarjetaNoEncontrada);
        if (rc == 0x20)//Pass/NAK Invalido
            throw new Exception(CardLibrary.Localization.Strings.ContraseñaInvalida);
        if (rc == 0x16) // Comunicacion Perdida
            throw new Exception(CardLibrary.Localization.Strings.ComunicacionPerdida);
        if (rc != 0)
            throw new Exception(CardLibrary.Localization.Strings.ErrorDesconocido);
    }
  }
}

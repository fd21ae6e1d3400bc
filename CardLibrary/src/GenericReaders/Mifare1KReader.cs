using CardLibrary.Readers;

namespace CardLibrary.GenericReaders
{
    /// <summary>
    /// A MIFARE Classic 1K reader of the chosen interface. Each call goes to that reader, with the
    /// card info as that reader's own card-info type. The two PC/SC readers look for the card on
    /// ReaderName; the others have a single reader.
    /// </summary>
    public class Mifare1KReader
    {
        public enum ReaderInterface { EWTJ680, LGM2200, LGM6600, GenericPCSC, SpringCardPCSC }

        private readonly ReaderInterface readerInterface;
        private readonly dynamic reader;

        public string ReaderName { get; set; }

        public Mifare1KReader(ReaderInterface readerInterface)
        {
            this.readerInterface = readerInterface;
            switch (readerInterface)
            {
                case ReaderInterface.EWTJ680: reader = new EWTJ680CardReader(); break;
                case ReaderInterface.LGM2200: reader = new LGM2200CardReader(); break;
                case ReaderInterface.LGM6600: reader = new LGM6600CardReader(); break;
                case ReaderInterface.GenericPCSC: reader = new GenericPCSCardReader(); break;
                case ReaderInterface.SpringCardPCSC: reader = new SpringCardEspecificPCSCReader(); break;
            }
        }

        public bool Open() => reader.Open();

        public void Close() => reader.Close();

        public CardInfo ReadInfo()
        {
            if (readerInterface == ReaderInterface.GenericPCSC || readerInterface == ReaderInterface.SpringCardPCSC)
                return reader.ReadInfo(ReaderName);
            return reader.ReadInfo();
        }

        public byte[] ReadSector(CardInfo info, byte sector, byte[] key) => reader.ReadSector((dynamic)info, sector, key);

        public byte[] ReadSectorComplete(CardInfo info, byte sector, byte[] key) => reader.ReadSectorComplete((dynamic)info, sector, key);

        public void WriteBlock(CardInfo info, byte sector, byte block, byte[] key, byte[] data) => reader.WriteBlock((dynamic)info, sector, block, key, data);

        public void WriteSector(CardInfo info, byte sector, byte[] key, byte[] data) => reader.WriteSector((dynamic)info, sector, key, data);
    }
}

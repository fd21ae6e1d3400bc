/*
 * Runs the Mifare 1K reader classes, through every reader interface, against a 1024-byte card
 * image in a temporary file whose path goes into MIFARE_CARD. The readers see the card through
 * that file, so a test changes the card by rewriting the file and checks writes by reading the
 * file back. The constructor builds the image and sets the environment before each test, and
 * Dispose deletes the file. Reads are compared with slices of the in-memory image taken by Blocks.
 * Writes are checked by patching that image the same way and comparing it whole with the file.
 * Further tests cover USN formatting, the PCSC reader list and the card monitor's events.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using CardLibrary;
using CardLibrary.GenericReaders;
using CardLibrary.Readers;
using Xunit;
using RI = CardLibrary.GenericReaders.Mifare1KReader.ReaderInterface;

namespace Tests.CardLibrary
{
    /// <summary>
    /// Each test makes its own card image in the file named by MIFARE_CARD: UID 11 22 33 44, block b
    /// byte i holding b*16+i, and every trailer keys FF.. with access bytes FF 07 80 69.
    /// </summary>
    public class CardLibraryTests : IDisposable
    {
        /// <summary>
        /// Last name in PCSC_READERS; every reader the tests open is pointed at it through
        /// ReaderName.
        /// </summary>
        const string PcscReader = "Lector PCSC 0";
        /// <summary>
        /// Six FF bytes, the key A and key B that the constructor writes into every sector trailer.
        /// </summary>
        static readonly byte[] Key = Enumerable.Repeat((byte)0xFF, 6).ToArray();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own file name.
        /// </summary>
        readonly string card = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mfd");
        /// <summary>
        /// 64 blocks of 16 bytes: block b starts at offset b*16, sector s at s*64, and its trailer
        /// at s*64+48.
        /// </summary>
        readonly byte[] image = new byte[1024];

        public CardLibraryTests()
        {
            // Byte i gets i mod 256, so byte i of block b holds b*16+i cut to a byte; e.g. block
            // 20 starts at offset 320, which holds 0x40.
            for (int i = 0; i < 1024; i++) image[i] = (byte)i;
            // The UID overwrites the first four bytes of block 0.
            new byte[] { 0x11, 0x22, 0x33, 0x44 }.CopyTo(image, 0);
            // Each trailer is key A, the four access bytes, then key B, 16 bytes at s*64+48, e.g.
            // offset 1008 for sector 15.
            for (int s = 0; s < 16; s++)
                Key.Concat(new byte[] { 0xFF, 0x07, 0x80, 0x69 }).Concat(Key).ToArray().CopyTo(image, s * 64 + 48);
            File.WriteAllBytes(card, image);
            // The readers take the card file and the PCSC reader list from these process-wide
            // variables, so each test sets them afresh.
            Environment.SetEnvironmentVariable("MIFARE_CARD", card);
            Environment.SetEnvironmentVariable("PCSC_READERS", "CASTLES EZ710BU_CL 0;" + PcscReader);
        }

        public void Dispose() => File.Delete(card);

        public static TheoryData<RI> Interfaces => new TheoryData<RI> { RI.EWTJ680, RI.LGM2200, RI.LGM6600, RI.GenericPCSC, RI.SpringCardPCSC };

        static Mifare1KReader Reader(RI ri) => new Mifare1KReader(ri) { ReaderName = PcscReader };

        /// <summary>
        /// Expected bytes for count blocks from block first, e.g. Blocks(20, 3) is offsets 320 to
        /// 367.
        /// </summary>
        byte[] Blocks(int first, int count) => image.Skip(first * 16).Take(count * 16).ToArray();

        [Theory, MemberData(nameof(Interfaces))]
        public void ReadsInfoSectorsAndWholeSector(RI ri)
        {
            var reader = Reader(ri);
            Assert.True(reader.Open());
            CardInfo info = reader.ReadInfo();
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, info.ID);
            Assert.Equal("11223344", info.getFormattedUSN("HEX", false, 0));
            // ReadSector returns data blocks only, and for sector 0 it skips the UID block: blocks
            // 1 and 2 here, blocks 20 to 22 for sector 5. ReadSectorComplete adds the trailer,
            // blocks 60 to 63 for sector 15.
            Assert.Equal(Blocks(1, 2), reader.ReadSector(info, 0, Key));
            Assert.Equal(Blocks(20, 3), reader.ReadSector(info, 5, Key));
            Assert.Equal(Blocks(60, 4), reader.ReadSectorComplete(info, 15, Key));

            // Another card on the reader leaves the first card's info as it was.
            new byte[] { 0x55, 0x66, 0x77, 0x88 }.CopyTo(image, 0);
            File.WriteAllBytes(card, image);
            Assert.Equal("55667788", reader.ReadInfo().getFormattedUSN("HEX", false, 0));
            Assert.Equal("11223344", info.getFormattedUSN("HEX", false, 0));
            reader.Close();
        }

        [Theory, MemberData(nameof(Interfaces))]
        public void WritesBlockAndSectorsToTheCard(RI ri)
        {
            byte[] block = Enumerable.Repeat((byte)0xA5, 16).ToArray();
            byte[] sector = Enumerable.Range(100, 48).Select(b => (byte)b).ToArray();
            var reader = Reader(ri);
            reader.Open();
            CardInfo info = reader.ReadInfo();
            // Block 1 of sector 3 is absolute block 3*4+1 = 13, patched below at offset 208.
            reader.WriteBlock(info, 3, 1, Key, block);
            // 48 bytes fill the three data blocks of sector 2, blocks 8 to 10.
            reader.WriteSector(info, 2, Key, sector);
            // Sector 0 takes only 32 bytes, landing in blocks 1 and 2 at offset 16, so block 0
            // with the UID stays as it was.
            reader.WriteSector(info, 0, Key, sector.Take(32).ToArray());
            reader.Close();

            block.CopyTo(image, 13 * 16);
            sector.CopyTo(image, 8 * 16);
            sector.Take(32).ToArray().CopyTo(image, 16);
            // Comparing the whole image also checks that no other byte, trailers included,
            // changed.
            Assert.Equal(image, File.ReadAllBytes(card));
        }

        [Theory]
        [InlineData(RI.EWTJ680, "Cannot read sector 4")]
        [InlineData(RI.LGM2200, "CasMifareAuth ERROR")]
        [InlineData(RI.LGM6600, "Contraseña inválida")]
        [InlineData(RI.GenericPCSC, "Security status not satisfied")]
        [InlineData(RI.SpringCardPCSC, "MifareClassicRead ERROR")]
        public void WrongKeyFailsAndWritesNothing(RI ri, string error)
        {
            byte[] wrongKey = { 1, 2, 3, 4, 5, 6 };
            var reader = Reader(ri);
            reader.Open();
            CardInfo info = reader.ReadInfo();
            // Each interface words a wrong key its own way; the InlineData gives a part of that
            // message.
            Assert.Contains(error, Assert.ThrowsAny<Exception>(() => reader.ReadSector(info, 4, wrongKey)).Message);
            Assert.ThrowsAny<Exception>(() => reader.WriteBlock(info, 4, 1, wrongKey, new byte[16]));
            reader.Close();
            // The failed write must leave the card file exactly as built.
            Assert.Equal(image, File.ReadAllBytes(card));
        }

        /// <summary>Access bytes EF 07 81 make block 4, the first of sector 1, read-only.</summary>
        [Theory, MemberData(nameof(Interfaces))]
        public void SectorWriteStopsAtABlockTheCardRefuses(RI ri)
        {
            // Offset 7*16+6 is where the access bytes of sector 1's trailer, block 7, begin.
            new byte[] { 0xEF, 0x07, 0x81 }.CopyTo(image, 7 * 16 + 6);
            File.WriteAllBytes(card, image);
            var reader = Reader(ri);
            reader.Open();
            CardInfo info = reader.ReadInfo();
            // Block 4 is the sector's first, so the unchanged file below shows nothing of the
            // sector was written.
            Assert.ThrowsAny<Exception>(() => reader.WriteSector(info, 1, Key, new byte[48]));
            reader.Close();
            Assert.Equal(image, File.ReadAllBytes(card));
        }

        [Fact]
        public void Ewtj680FallsBackToKeyBToReadAndWrite()
        {
            // Changes only key A of sector 4, at offset 304; key B keeps the FF bytes that Key
            // matches.
            new byte[] { 1, 2, 3, 4, 5, 6 }.CopyTo(image, 4 * 64 + 48);
            File.WriteAllBytes(card, image);
            var reader = Reader(RI.EWTJ680);
            reader.Open();
            CardInfo info = reader.ReadInfo();
            // Read and write can succeed with Key only through key B; block 2 of sector 4 is
            // absolute block 18.
            Assert.Equal(Blocks(16, 3), reader.ReadSector(info, 4, Key));
            reader.WriteBlock(info, 4, 2, Key, new byte[16]);
            reader.Close();
            Assert.Equal(new byte[16], File.ReadAllBytes(card).Skip(18 * 16).Take(16));
        }

        [Theory, MemberData(nameof(Interfaces))]
        public void NoCardGivesNullOrTheReadersError(RI ri)
        {
            // Without the file there is no card on the reader.
            File.Delete(card);
            var reader = Reader(ri);
            reader.Open();
            // LGM2200 throws on a missing card, and every other interface returns null.
            if (ri == RI.LGM2200)
                Assert.Contains("The smart card has been removed", Assert.ThrowsAny<Exception>(() => reader.ReadInfo()).Message);
            else
                Assert.Null(reader.ReadInfo());
            reader.Close();
        }

        [Fact]
        public void FormattedUsnTakesIdLenBytesInBaseOrderAndPadding()
        {
            // IDLen 3 limits the USN to the first three ID bytes, 01 02 FF.
            var info = new CardInfo { ID = new byte[] { 0x01, 0x02, 0xFF, 0x90, 0x00 }, IDLen = 3 };
            // With true the bytes are taken in reverse order, FF 02 01; with false, as in the
            // first test, in card order.
            Assert.Equal("FF0201", info.getFormattedUSN("HEX", true, 0));
            // 01 02 FF in order is the number 0x0102FF = 66303.
            Assert.Equal("66303", info.getFormattedUSN("DEC", false, 0));
            // Reversed it is 0xFF0201 = 16712193, padded on the left with zeros to 11 digits.
            Assert.Equal("00016712193", info.getFormattedUSN("DEC", true, 11));
        }

        [Fact]
        public void ListsPcscReadersWithCastlesReadersRenamed()
        {
            Environment.SetEnvironmentVariable("PCSC_READERS", "CASTLES EZ710BU_CL 0;CASTLES EZ710BU 1;" + PcscReader);
            DeviceNameList readers = DeviceNameList.GetPCSCReaders();
            // Names starting CASTLES EZ710BU show as LGM2200 plus the rest of the name, with _CL
            // becoming CL; other names pass unchanged.
            Assert.Equal(new[] { "LGM2200 CL 0", "LGM2200 1", PcscReader }, readers.Select(d => d.DisplayName));
            // ReaderName keeps the system name, and the same list, in the same order, comes from
            // SCARD.Readers and from the SpringCard reader class.
            Assert.Equal(SpringCardPCSC.SCARD.Readers, readers.Select(d => d.ReaderName));
            Assert.Equal(SpringCardPCSC.SCARD.Readers, new SpringCardEspecificPCSCReader().GetPCSCReaders());
        }

        [Fact]
        public void MonitorReportsArrivalAndRemovalUntilStopped()
        {
            // Each event records whether it carried card data: true for a card present, false for
            // one removed.
            var states = new BlockingCollection<bool>();
            var monitor = new GenericPCSCardReader();
            monitor.onSCardStatusChange += (s, e) =>
                states.Add(((GenericPCSCardReader.ScardStatusChangedEventArgs)e).cardBuffer != null);
            monitor.StartMonitor(PcscReader);
            // The first event after StartMonitor reports the card already in place; each wait
            // allows two seconds.
            Assert.True(states.TryTake(out bool present, 2000) && present);
            File.Delete(card);
            Assert.True(states.TryTake(out present, 2000) && !present);
            File.WriteAllBytes(card, image);
            Assert.True(states.TryTake(out present, 2000) && present);
            monitor.StopMonitor();
            File.Delete(card);
            // After StopMonitor a removal raises no event within 300 ms.
            Assert.False(states.TryTake(out present, 300));
        }
    }
}

// Stand-in for the SpringCard PC/SC SDK (namespace SpringCardPCSC), with only the members the card
// library calls. The PC/SC readers are the names in the environment variable PCSC_READERS, split by
// ';'. Every reader holds the one simulated MIFARE Classic 1K card kept in the file named by
// MIFARE_CARD while that file exists (see SimulatedCard.cs), and answers the reader's pseudo-APDUs
// (class FF) over it.
using System;
using System.Linq;
using System.Threading;
using ReaderSdks;

namespace SpringCardPCSC
{
    public class ERRORS : PcscErrors { }

    public static class SCARD
    {
        public const uint SCARD_STATE_EMPTY = 0x10;
        public const uint SCARD_STATE_PRESENT = 0x20;

        private static long lastHandle;

        internal static IntPtr NewHandle() => (IntPtr)Interlocked.Increment(ref lastHandle);

        public static string[] Readers =>
            (Environment.GetEnvironmentVariable("PCSC_READERS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        public static SCardReader DefaultReader { get; set; }

        public static SCardChannel DefaultCardChannel { get; set; }

        public static uint EstablishContext(uint scope, IntPtr reserved1, IntPtr reserved2, ref IntPtr context)
        {
            context = NewHandle();
            return ERRORS.SCARD_S_SUCCESS;
        }

        public static uint ReleaseContext(IntPtr context) =>
            context == IntPtr.Zero ? ERRORS.SCARD_E_INVALID_HANDLE : ERRORS.SCARD_S_SUCCESS;
    }

    public class CardBuffer
    {
        private readonly byte[] bytes;

        internal CardBuffer(byte[] bytes) { this.bytes = bytes ?? new byte[0]; }

        public int Size => bytes.Length;

        public byte[] GetBytes() => (byte[])bytes.Clone();
    }

    /// <summary>A command APDU, from its bytes or from hex text with the bytes spaced apart.</summary>
    public class CAPDU
    {
        internal readonly byte[] Bytes;

        public CAPDU(byte cla, byte ins, byte p1, byte p2, byte le) { Bytes = new[] { cla, ins, p1, p2, le }; }

        public CAPDU(string hex)
        {
            Bytes = hex.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
        }
    }

    /// <summary>A response APDU: data followed by the status word SW1 SW2.</summary>
    public class RAPDU
    {
        private readonly byte[] body;
        private readonly ushort sw;

        internal RAPDU(byte[] body, ushort sw)
        {
            this.body = body ?? new byte[0];
            this.sw = sw;
        }

        public byte[] Bytes => body.Concat(new[] { (byte)(sw >> 8), (byte)sw }).ToArray();

        public CardBuffer data => new CardBuffer(body);

        public string SWString
        {
            get
            {
                switch (sw)
                {
                    case 0x9000: return "Success";
                    case 0x6700: return "Wrong length";
                    case 0x6982: return "Security status not satisfied";
                    case 0x6B00: return "Wrong parameter(s) P1-P2";
                    case 0x6D00: return "Instruction code not supported";
                    case 0x6E00: return "Class not supported";
                    default: return "SW " + sw.ToString("X4");
                }
            }
        }
    }

    /// <summary>A channel to the card on one reader.</summary>
    public class SCardChannel
    {
        private readonly string readerName;
        private readonly byte[][] keySlots = new byte[32][];
        private SimulatedCard card = new SimulatedCard();

        public IntPtr _hCard = IntPtr.Zero;

        public string ProtocolAsString { get; set; }

        public string ShareModeAsString { get; set; }

        public SCardChannel(string readerName) { this.readerName = readerName; }

        public SCardChannel(SCardReader reader) : this(reader.Name) { }

        public bool Connected => _hCard != IntPtr.Zero && SimulatedCard.Present;

        /// <summary>Succeeds on a listed reader while the card is present.</summary>
        public bool Connect()
        {
            bool ok = SCARD.Readers.Contains(readerName) && SimulatedCard.Present;
            _hCard = ok ? SCARD.NewHandle() : IntPtr.Zero;
            card = new SimulatedCard();
            return ok;
        }

        public void DisconnectUnpower()
        {
            _hCard = IntPtr.Zero;
            card = new SimulatedCard();
        }

        /// <summary>null when no card is connected.</summary>
        public RAPDU Transmit(CAPDU command) => Connected ? Execute(command.Bytes) : null;

        private static RAPDU Status(ushort sw) => new RAPDU(null, sw);

        private static RAPDU Reply(byte[] data) => data == null ? Status(0x6982) : new RAPDU(data, 0x9000);

        private static byte[] Part(byte[] bytes, int offset, int count) => bytes.Skip(offset).Take(count).ToArray();

        private bool AuthenticateWith(int block, byte[] key) => card.Authenticate(block, false, key) || card.Authenticate(block, true, key);

        /// <summary>
        /// FF CA: UID. FF 82: load a 6-byte key into slot P2. FF 86: authenticate a block with key
        /// type 60 (A) or 61 (B) from a slot. FF B0 / FF D6: read / update the block at P1*256+P2.
        /// FF F3 / FF F4: read / write block P2 with the key (A, else B) inside the command.
        /// </summary>
        private RAPDU Execute(byte[] apdu)
        {
            if (apdu.Length < 5) return Status(0x6700);
            if (apdu[0] != 0xFF) return Status(0x6E00);
            int p1 = apdu[2], p2 = apdu[3], lc = apdu[4], address = p1 * 256 + p2;
            byte[] body = Part(apdu, 5, apdu.Length - 5);
            bool lengthOk = body.Length == lc;
            switch (apdu[1])
            {
                case 0xCA:
                    return p1 == 0 ? Reply(SimulatedCard.Uid()) : Status(0x6B00);
                case 0x82:
                    if (!lengthOk || lc != 6) return Status(0x6700);
                    if ((p1 != 0x00 && p1 != 0x20) || p2 >= keySlots.Length) return Status(0x6B00);
                    keySlots[p2] = body;
                    return Status(0x9000);
                case 0x86:
                    if (!lengthOk || lc != 5 || body[0] != 0x01) return Status(0x6700);
                    byte[] slotKey = body[4] < keySlots.Length ? keySlots[body[4]] : null;
                    bool typeOk = body[3] == 0x60 || body[3] == 0x61;
                    return Status(typeOk && card.Authenticate(body[1] * 256 + body[2], body[3] == 0x61, slotKey) ? (ushort)0x9000 : (ushort)0x6982);
                case 0xB0:
                    return address > 63 ? Status(0x6B00) : Reply(card.Read(address));
                case 0xD6:
                    if (!lengthOk || lc != 16) return Status(0x6700);
                    return address > 63 ? Status(0x6B00) : Status(card.Write(address, body) ? (ushort)0x9000 : (ushort)0x6982);
                case 0xF3:
                    if (!lengthOk || lc != 6) return Status(0x6700);
                    return p2 > 63 ? Status(0x6B00) : Reply(AuthenticateWith(p2, body) ? card.Read(p2) : null);
                case 0xF4:
                    if (!lengthOk || lc != 22) return Status(0x6700);
                    if (p2 > 63) return Status(0x6B00);
                    return Status(AuthenticateWith(p2, Part(body, 16, 6)) && card.Write(p2, Part(body, 0, 16)) ? (ushort)0x9000 : (ushort)0x6982);
                default:
                    return Status(0x6D00);
            }
        }
    }

    /// <summary>A PC/SC reader whose monitor reports the card's arrival and removal.</summary>
    public class SCardReader
    {
        public delegate void StatusChangeCallback(uint ReaderState, CardBuffer CardAtr);

        private Thread monitor;
        private ManualResetEvent stop;

        internal string Name { get; }

        public SCardReader(string readerName) { Name = readerName; }

        /// <summary>
        /// Calls back with the reader's state at once, then each time the card arrives or is removed,
        /// from a thread of its own, until StopMonitor.
        /// </summary>
        public void StartMonitor(StatusChangeCallback callback)
        {
            StopMonitor();
            ManualResetEvent stopThis = stop = new ManualResetEvent(false);
            monitor = new Thread(() =>
            {
                bool? last = null;
                do
                {
                    bool present = SimulatedCard.Present;
                    if (present != last)
                        callback(present ? SCARD.SCARD_STATE_PRESENT : SCARD.SCARD_STATE_EMPTY, present ? new CardBuffer(SimulatedCard.Atr) : null);
                    last = present;
                } while (!stopThis.WaitOne(50));
            }) { IsBackground = true };
            monitor.Start();
        }

        public void StopMonitor()
        {
            if (stop == null) return;
            stop.Set();
            if (Thread.CurrentThread != monitor) monitor.Join();
            stop = null;
            monitor = null;
        }
    }
}

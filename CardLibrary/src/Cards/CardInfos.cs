namespace CardLibrary.Cards
{
    /// <summary>Card found by EWTJ680CardReader.</summary>
    public class EWTJ680CardInfo : CardInfo { }

    /// <summary>Card found by LGM2200CardReader.</summary>
    public class LGM2200CardInfo : CardInfo { }

    /// <summary>Card found by an LGM4200 reader.</summary>
    public class LGM4200CardInfo : CardInfo { }

    /// <summary>Card found by LGM6600CardReader.</summary>
    public class LGM6600CardInfo : CardInfo { }

    /// <summary>Card found by GenericPCSCardReader.</summary>
    public class GenericPCSCardInfo : CardInfo { }

    /// <summary>Card found by SpringCardEspecificPCSCReader.</summary>
    public class SpringCardspecificPCSCInfo : CardInfo { }

    /// <summary>
    /// Card found by a SpringCard reader, with the MIFARE family and its answers to the reader:
    /// ATQ and SAK for MIFARE Classic, ATS when the card speaks T=CL.
    /// </summary>
    public class SpringCardInfo : CardInfo
    {
        public enum SpringCardMIFAREType { Mifare_Classic, Mifare_Plus }

        /// <summary>The label of the identifier, e.g. "UID".</summary>
        public string UIField { get; set; }

        public SpringCardMIFAREType MIFAREType { get; set; }

        public string ATQString { get; set; }

        public string SAKString { get; set; }

        public bool IsTCL { get; set; }

        public string ATSString { get; set; }

        public string FullATQString { get; set; }
    }
}

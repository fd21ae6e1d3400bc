/*
 * Event arguments carrying a sector number as a byte and a block index as an int, both fixed at
 * construction and exposed read-only.
 */
using System;
using CardLibrary;

namespace IxreTix.code
{
    public class RequestedShowDataEvent : EventArgs
    {
        private byte sector;
        private int bloque;
        public RequestedShowDataEvent(byte sector,int bloque) { 
            this.sector = sector;
            this.bloque = bloque;
        }

        public byte Sector
        {
            get { return sector; }
        }

        public int Bloque { get { return bloque; } }

    }
}

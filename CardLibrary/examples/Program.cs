using System;
using System.Threading;
using CardLibrary.Readers;

// Lists the PC/SC readers (the names in PCSC_READERS) with the names shown to the user, then watches
// the first one for some seconds (first argument, 20 by default) and reports each card arrival and
// removal. The card is the file named by MIFARE_CARD: creating that file puts a card on the reader,
// removing it takes the card away.
class Program
{
    static void Main(string[] args)
    {
        DeviceNameList readers = DeviceNameList.GetPCSCReaders();
        foreach (DeviceName reader in readers)
            Console.WriteLine("Lector: {0} (se muestra como \"{1}\")", reader.ReaderName, reader.DisplayName);
        if (readers.Count == 0)
        {
            Console.WriteLine("No hay lectores: PCSC_READERS está vacía.");
            return;
        }

        int seconds = args.Length > 0 ? int.Parse(args[0]) : 20;
        var monitor = new GenericPCSCardReader();
        monitor.onSCardStatusChange += (sender, e) =>
        {
            var change = (GenericPCSCardReader.ScardStatusChangedEventArgs)e;
            Console.WriteLine("{0:HH:mm:ss} {1}: {2}", DateTime.Now, readers[0].DisplayName,
                change.cardBuffer != null ? "tarjeta presente" : "sin tarjeta");
        };
        Console.WriteLine("Vigilando {0} durante {1} s...", readers[0].DisplayName, seconds);
        monitor.StartMonitor(readers[0].ReaderName);
        Thread.Sleep(seconds * 1000);
        monitor.StopMonitor();
    }
}

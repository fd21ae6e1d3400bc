/*
 * Checks the command line and starts the Mifare1K editor in Spanish over the chosen reader
 * interface. The two PC/SC interfaces also require a reader name as the second argument.
 */
using System;
using System.Windows.Forms;
using CardLibrary.GenericReaders;

namespace IxreTix
{
    static class Program
    {
        /// <summary>
        /// IxreTix INTERFAZ [LECTOR]: opens the editor over the reader interface named, with the
        /// PC/SC reader's name for the two PC/SC interfaces.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Mifare1KReader.ReaderInterface readerInterface;
            // The raw argument must match a member name exactly to count as PC/SC.
            bool pcsc = args.Length > 0 && (args[0] == nameof(Mifare1KReader.ReaderInterface.GenericPCSC) || args[0] == nameof(Mifare1KReader.ReaderInterface.SpringCardPCSC));
            // IsDefined rejects numeric text that TryParse turns into a value no member has. A
            // PC/SC interface with no reader name also prints the usage.
            if (args.Length == 0 || !Enum.TryParse(args[0], out readerInterface) || !Enum.IsDefined(typeof(Mifare1KReader.ReaderInterface), readerInterface) || (pcsc && args.Length < 2))
            {
                Console.WriteLine("Uso: IxreTix INTERFAZ [LECTOR]   (LECTOR: nombre del lector PC/SC para GenericPCSC y SpringCardPCSC)");
                Console.WriteLine("Interfaces: " + string.Join(", ", Enum.GetNames(typeof(Mifare1KReader.ReaderInterface))));
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The reader name is passed only for PC/SC.
            Application.Run(pcsc ? new Mifare1KEditor("es", readerInterface, args[1]) : new Mifare1KEditor("es", readerInterface));
        }
    }
}

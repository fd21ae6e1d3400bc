using System;
using System.Drawing;
using System.Windows.Forms;

// Opens the picture named first on the command line in the ImageProcessing dialog; on Aceptar saves
// the edited image to the second path, in the format its extension names.
class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("uso: ImageProcessingExample.exe entrada.png salida.png");
            return 1;
        }
        using (var dlg = new ImageProcessing.ImageProcessing())
        {
            using (var picture = Image.FromFile(args[0]))
                dlg.imageHandler.CurrentBitmap = new Bitmap(picture);
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                Console.WriteLine("Cancelado: no se guarda nada.");
                return 2;
            }
            dlg.imageHandler.SaveBitmap(args[1]);
            Console.WriteLine("Guardada: " + args[1]);
            return 0;
        }
    }
}

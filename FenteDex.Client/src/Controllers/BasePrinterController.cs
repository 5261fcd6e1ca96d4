/*
 * Adds an 80mm receipt printer, chosen by the loaded settings, that is disposed along with the
 * controller.
 */
using FenteDex.Helpers.EscPos.Printers;

namespace FenteDex.Client.Controllers
{
    public class BasePrinterController : BaseController
    {
        protected BasePrinter printer80mm;
        
        public BasePrinterController() : base()
        {
            ClientSettings.Load();
            // "Direta" builds a RawPrinter on the configured printer and "Serial" builds a
            // SerialPrinter on it at 115200 baud. Any other value leaves printer80mm null, which
            // the null-conditional call in Dispose allows for.
            switch (ClientSettings.Print80mmComType)
            {
                case "Direta":
                    this.printer80mm = new RawPrinter(ClientSettings.Print80mm);
                    break;
                case "Serial":
                    this.printer80mm = new SerialPrinter(ClientSettings.Print80mm, 115200);
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                printer80mm?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

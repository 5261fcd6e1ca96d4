/*
 * Collects bytes written through BasePrinter's Writer in a MemoryStream rather than sending them
 * to a device. No Reader is set, and GetAllData copies out everything written so far.
 */
using System.Linq;

namespace FenteDex.Helpers.EscPos.Printers
{
    public class MemoryPrinter : BasePrinter
    {       
        private System.IO.MemoryStream _ms;

        public MemoryPrinter()
        {
            _ms = new System.IO.MemoryStream();
            Writer =  new System.IO.BinaryWriter(_ms);            
        }

        public byte[] GetAllData()
        {
            return _ms.ToArray();
        }

        protected override void OverridableDispose()
        {
            _ms?.Close();
            _ms?.Dispose();
        }
    }   
}

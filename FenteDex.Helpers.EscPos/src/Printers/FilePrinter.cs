/*
 * Sends printer bytes through BasePrinter's Writer and Reader. Both share one FileStream opened
 * with FileMode.Open, so the path must already exist and both use the same position.
 */
using System.IO;

namespace FenteDex.Helpers.EscPos.Printers
{
    public class FilePrinter : BasePrinter
    {
        private readonly FileStream _file;

        public FilePrinter(string filePath)
        {
            _file = File.Open(filePath, FileMode.Open);
            Writer = new BinaryWriter(_file);
            Reader = new BinaryReader(_file);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(false);
        }

        protected override void OverridableDispose()
        {
            _file?.Close();
            _file?.Dispose();
        }
    }
}

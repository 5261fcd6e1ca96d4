using System;
using System.IO;

namespace FenteDex.Helpers.EscPos.Printers
{
    /// <summary>
    /// Base das impressoras: as derivadas abrem o destino e atribuem Writer (e Reader), e
    /// fecham-no em OverridableDispose.
    /// </summary>
    public abstract class BasePrinter : IDisposable
    {
        private bool disposed = false;

        protected BinaryWriter Writer { get; set; }

        protected BinaryReader Reader { get; set; }

        public virtual void Write(byte[] bytes)
        {
            // Flushing after each write sends the bytes at once instead of leaving them buffered.
            Writer.Write(bytes);
            Writer.Flush();
        }

        protected virtual void OverridableDispose()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing.
            if (disposed)
                return;

            if (disposing)
            {
                // Null-conditional, so a printer that assigned only Writer still closes cleanly.
                Reader?.Close();
                Writer?.Close();
            }

            // Runs after the streams are closed, whether or not disposing is true.
            OverridableDispose();
            disposed = true;
        }
    }
}

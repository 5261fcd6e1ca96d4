// Stand-in for PDF Clown's org.pdfclown.bytes (not the real library): wraps a System.IO.Stream.
namespace org.pdfclown.bytes
{
    public interface IInputStream { System.IO.Stream BaseStream { get; } }

    public interface IOutputStream { System.IO.Stream BaseStream { get; } }

    public class Stream : IInputStream, IOutputStream
    {
        public Stream(System.IO.Stream baseStream) { BaseStream = baseStream; }

        public System.IO.Stream BaseStream { get; private set; }
    }
}

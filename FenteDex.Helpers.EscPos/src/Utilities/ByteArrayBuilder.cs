/*
 * Accumulates bytes in a MemoryStream through chainable Append calls and copies them out with
 * ToArray or as Base64 text. Appends write at the stream's current position, so after Rewind or
 * Seek they overwrite existing bytes instead of adding to the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenteDex.Helpers.EscPos.Utilities
{
    public class ByteArrayBuilder : IDisposable
    {
        private const byte StreamTrue = 1;
        private const byte StreamFalse = 0;

        private System.IO.MemoryStream store = new System.IO.MemoryStream();

        /// <summary>
        /// Length is the stream's length, not its position. For example, append 1,2,3, Rewind, then
        /// append 9: the content becomes 9,2,3 and Length stays 3.
        /// </summary>
        public int Length => (int)store.Length;

        public ByteArrayBuilder Append(byte b)
        {
            AddBytes(new[] { b });
            return this;
        }

        public ByteArrayBuilder Append(IEnumerable<byte> b)
        {
            // An argument that is already a byte[] is used as it is; any other sequence is turned
            // into an array once.
            var array = b as byte[] ?? b.ToArray();
            AddBytes(array);
            return this;
        }

        public void Clear()
        {
            store.Close();
            store.Dispose();
            store = new System.IO.MemoryStream();
        }

        public void Rewind()
        {
            store.Seek(0, System.IO.SeekOrigin.Begin);
        }

        public void Seek(int position)
        {
            store.Seek(position, System.IO.SeekOrigin.Begin);
        }

        public byte[] ToArray()
        {
            var array = new byte[Length];
            // GetBuffer can be longer than the data written, so only the first Length bytes are
            // copied.
            Array.Copy(store.GetBuffer(), array, Length);
            return array;
        }

        public override string ToString()
        {
            return Convert.ToBase64String(ToArray());
        }

        private void AddBytes(byte[] byteArray)
        {
            store.Write(byteArray, 0, byteArray.Length);
        }

        private byte[] GetBytes(int length)
        {
            var result = new byte[length];
            if ((length > 0) && (store.Read(result, 0, length) != length))
                throw new ApplicationException("Buffer did not contain " + length + " bytes");
            return result;
        }

        public void Dispose()
        {
            store.Close();
            store.Dispose();
        }

    }
}

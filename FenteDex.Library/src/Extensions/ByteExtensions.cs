/*
 * Byte-array helpers for building output buffers piece by piece and for reading a whole stream
 * into memory. Each AddBytes overload copies into a new list and returns a new array, so callers
 * must use the returned value; when there is nothing to add, the input array itself is returned.
 * Strings are encoded with the IBM860 code page, and the ToByte helpers narrow chars, shorts and
 * enum values to a single byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FenteDex.Library.Extensions
{

    public static class ByteExtensions
    {
        /// <summary>
        /// Passes null args so the text is appended as is: braces in it are not treated as format
        /// items.
        /// </summary>
        public static byte[] AddBytes(this byte[] bytes, string arg)
        {
            return AddBytes(bytes, arg, null);
        }

        public static byte[] AddBytes(this byte[] bytes, byte[] addBytes)
        {
            // A null addition returns the same input array instance, not a copy.
            if (addBytes == null)
            {
                return bytes;
            }

            List<byte> list = new List<byte>();
            list.AddRange(bytes);
            list.AddRange(addBytes);
            return list.ToArray();
        }

        public static byte[] AddBytes(this byte[] bytes, string arg, params object[] args)
        {
            if (String.IsNullOrEmpty(arg))
            {
                return bytes;
            }

            // String.Format runs only when args is non-null.
            string str = args == null ? arg : String.Format(arg, args);
            var encoding = Encoding.GetEncoding("IBM860");
            var list = new List<byte>(bytes);
            list.AddRange(encoding.GetBytes(str));
            return list.ToArray();
        }

        public static byte[] AddBytes(this byte[] bytes, byte arg)
        {
            var list = new List<byte>();
            list.AddRange(bytes);
            list.Add(arg);
            return list.ToArray();
        }

        public static byte ToByte(this char c)
        {
            // Keeps only the low 8 bits, so a char above 255 wraps, e.g. U+0100 gives 0.
            return (byte)c;
        }
        public static byte ToByte(this Enum c)
        {
            // Convert.ToInt16 throws OverflowException for enum values outside the short range;
            // within it, only the low byte survives the cast.
            return (byte)Convert.ToInt16(c);
        }
        public static byte ToByte(this short c)
        {
            return (byte)c;
        }

        /// <summary>
        /// Convert a Stream to a byte array the fast way.
        /// </summary>
        public static byte[] ToStreamForByteArray(this Stream stream)
        {
            // The stream must support Position; it is rewound to 0 so everything is read, and the
            // caller's position is restored in finally, even when reading throws.
            long originalPosition = stream.Position;
            stream.Position = 0;

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // When the buffer fills, one extra byte is probed: -1 means the stream ended
                    // exactly at the buffer size; otherwise the buffer doubles and the probed byte
                    // is stored. E.g. a 5000-byte stream fills 4096, grows to 8192 holding 4097,
                    // then reads the remaining 903.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // Trims the spare capacity so the result length equals the number of bytes read.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                stream.Position = originalPosition;
            }
        }
    }
}

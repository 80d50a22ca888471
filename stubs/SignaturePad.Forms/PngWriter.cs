// Part of the SignaturePad.Forms stand-in: writes 8-bit RGBA pixels as a PNG file.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SignaturePad.Forms
{
    internal static class PngWriter
    {
        private static readonly uint[] CrcTable = CreateCrcTable();

        public static byte[] Write(int width, int height, byte[] rgba)
        {
            // Each row starts with filter type 0 (none).
            var raw = new byte[height * (width * 4 + 1)];
            for (int y = 0; y < height; y++)
            {
                System.Buffer.BlockCopy(rgba, y * width * 4, raw, y * (width * 4 + 1) + 1, width * 4);
            }

            var output = new MemoryStream();
            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new MemoryStream();
            WriteUInt32(header, (uint)width);
            WriteUInt32(header, (uint)height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(output, "IHDR", header.ToArray());
            WriteChunk(output, "IDAT", Zlib(raw));
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        /// <summary>A zlib stream: header, deflated data, Adler-32 of the data.</summary>
        private static byte[] Zlib(byte[] data)
        {
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78);
            zlib.WriteByte(0x9C);
            using (var deflate = new DeflateStream(zlib, CompressionLevel.Optimal, true))
            {
                deflate.Write(data, 0, data.Length);
            }

            uint a = 1, b = 0;
            foreach (byte value in data)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }

            WriteUInt32(zlib, (b << 16) | a);
            return zlib.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var typeBytes = Encoding.ASCII.GetBytes(type);
            WriteUInt32(output, (uint)data.Length);
            output.Write(typeBytes, 0, 4);
            output.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte value in typeBytes)
            {
                crc = CrcTable[(crc ^ value) & 0xFF] ^ (crc >> 8);
            }

            foreach (byte value in data)
            {
                crc = CrcTable[(crc ^ value) & 0xFF] ^ (crc >> 8);
            }

            WriteUInt32(output, crc ^ 0xFFFFFFFF);
        }

        private static void WriteUInt32(Stream output, uint value)
        {
            output.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        private static uint[] CreateCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }

                table[n] = c;
            }

            return table;
        }
    }
}

// Helper for the Texture2D stand-in: writes and reads plain PNG files (8-bit RGBA out; 8-bit RGB/RGBA/grey in, other kinds give size only).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        public static byte[] Encode(int width, int height, Color32[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }

            MemoryStream png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool Decode(byte[] data, out int width, out int height, out Color32[] pixels)
        {
            width = 0;
            height = 0;
            pixels = null;
            if (data == null || data.Length < 33)
            {
                return false;
            }
            for (int i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i])
                {
                    return false;
                }
            }
            int bitDepth = 0;
            int colorType = 0;
            int interlace = 0;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = ReadInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (length < 0 || body + length > data.Length)
                {
                    break;
                }
                if (type == "IHDR")
                {
                    width = ReadInt(data, body);
                    height = ReadInt(data, body + 4);
                    bitDepth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, body, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = body + length + 4;
            }
            if (width <= 0 || height <= 0)
            {
                return false;
            }
            pixels = new Color32[width * height];
            int channels = colorType == 6 ? 4 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 0 ? 1 : 0;
            // An interlaced image, a palette image or one with a bit depth other than 8 still
            // returns true with its size set, but every pixel stays blank, while Unity's
            // Texture2D.LoadImage decodes such PNG files in full.
            if (bitDepth != 8 || interlace != 0 || channels == 0)
            {
                return true;
            }
            try
            {
                byte[] rows = Inflate(idat.ToArray());
                Unfilter(rows, width, height, channels, pixels);
            }
            catch (Exception)
            {
                // Damaged pixel data: keep the size, leave the pixels blank.
            }
            return true;
        }

        private static byte[] Inflate(byte[] packed)
        {
            using (ZLibStream z = new ZLibStream(new MemoryStream(packed), CompressionMode.Decompress))
            {
                MemoryStream output = new MemoryStream();
                z.CopyTo(output);
                return output.ToArray();
            }
        }

        private static void Unfilter(byte[] rows, int width, int height, int channels, Color32[] pixels)
        {
            int stride = width * channels;
            byte[] previous = new byte[stride];
            byte[] line = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                int start = y * (stride + 1);
                int filter = rows[start];
                for (int i = 0; i < stride; i++)
                {
                    int raw = rows[start + 1 + i];
                    int left = i >= channels ? line[i - channels] : 0;
                    int up = previous[i];
                    int upLeft = i >= channels ? previous[i - channels] : 0;
                    int value;
                    switch (filter)
                    {
                        case 1: value = raw + left; break;
                        case 2: value = raw + up; break;
                        case 3: value = raw + (left + up) / 2; break;
                        case 4: value = raw + Paeth(left, up, upLeft); break;
                        default: value = raw; break;
                    }
                    line[i] = (byte)value;
                }
                int targetRow = height - 1 - y;
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    Color32 c;
                    if (channels >= 3)
                    {
                        c = new Color32(line[o], line[o + 1], line[o + 2], channels == 4 ? line[o + 3] : (byte)255);
                    }
                    else
                    {
                        c = new Color32(line[o], line[o], line[o], channels == 2 ? line[o + 1] : (byte)255);
                    }
                    pixels[targetRow * width + x] = c;
                }
                byte[] swap = previous;
                previous = line;
                line = swap;
            }
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
            {
                return a;
            }
            return pb <= pc ? b : c;
        }

        private static void WriteChunk(Stream output, string type, byte[] body)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, body.Length);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            Array.Copy(typeBytes, 0, head, 4, 4);
            output.Write(head, 0, 8);
            output.Write(body, 0, body.Length);
            uint crc = Crc(typeBytes, body);
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            output.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] type, byte[] body)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in type)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            foreach (byte b in body)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static int ReadInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }
}

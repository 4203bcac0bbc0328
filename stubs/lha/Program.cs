// Stand-in for the LHA archiver that LHAHelper bundles as the resource
// SoltaLix.NDF.Resources.lha.exe. Own code, and only the two command forms that LHAHelper runs:
//   lha a ARCHIVE FILE -o5 -0   writes ARCHIVE holding FILE under a level-0 header, -lh5- packed
//   lha x ARCHIVE               extracts every member (-lh5- or -lh0-) into the current folder
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Lha
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length >= 3 && args[0] == "a")
                {
                    Add(args[1], args[2]);
                    return 0;
                }
                if (args.Length == 2 && args[0] == "x")
                {
                    Extract(args[1]);
                    return 0;
                }
                Console.Error.WriteLine("usage: lha a ARCHIVE FILE -o5 -0 | lha x ARCHIVE");
                return 2;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("lha: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Level-0 header: size (bytes after the first two), sum, method, packed size, original size,
        /// DOS time and date, attribute, level, name length, name, CRC-16 of the original data.
        /// </summary>
        private static void Add(string archive, string file)
        {
            byte[] data = File.ReadAllBytes(file);
            byte[] packed = Lh5.Encode(data);
            byte[] name = Encoding.ASCII.GetBytes(Path.GetFileName(file));
            List<byte> header = new List<byte> { 0, 0 };
            header.AddRange(Encoding.ASCII.GetBytes("-lh5-"));
            header.AddRange(BitConverter.GetBytes(packed.Length));
            header.AddRange(BitConverter.GetBytes(data.Length));
            header.AddRange(BitConverter.GetBytes(DosTime(File.GetLastWriteTime(file))));
            header.Add(0x20);
            header.Add(0);
            header.Add((byte)name.Length);
            header.AddRange(name);
            header.AddRange(BitConverter.GetBytes(Crc16(data)));
            header[0] = (byte)(header.Count - 2);
            header[1] = HeaderSum(header.ToArray(), 0);
            using (FileStream stream = File.Create(archive))
            {
                stream.Write(header.ToArray(), 0, header.Count);
                stream.Write(packed, 0, packed.Length);
                stream.WriteByte(0);
            }
        }

        private static void Extract(string archive)
        {
            byte[] bytes = File.ReadAllBytes(archive);
            int pos = 0;
            while (pos < bytes.Length && bytes[pos] != 0)
            {
                int size = bytes[pos];
                if (size < 22 || pos + size + 2 > bytes.Length || bytes[pos + 20] != 0)
                    throw new InvalidDataException("bad header");
                if (HeaderSum(bytes, pos) != bytes[pos + 1])
                    throw new InvalidDataException("bad header sum");
                string method = Encoding.ASCII.GetString(bytes, pos + 2, 5);
                int packedSize = BitConverter.ToInt32(bytes, pos + 7);
                int originalSize = BitConverter.ToInt32(bytes, pos + 11);
                int nameLength = bytes[pos + 21];
                string name = Encoding.ASCII.GetString(bytes, pos + 22, nameLength);
                ushort crc = BitConverter.ToUInt16(bytes, pos + 22 + nameLength);
                int start = pos + size + 2;
                if (packedSize < 0 || start + packedSize > bytes.Length)
                    throw new InvalidDataException("bad header");
                byte[] packed = new byte[packedSize];
                Array.Copy(bytes, start, packed, 0, packedSize);

                byte[] data;
                if (method == "-lh5-")
                    data = Lh5.Decode(packed, originalSize);
                else if (method == "-lh0-")
                    data = packed;
                else
                    throw new InvalidDataException("unknown method " + method);
                if (data.Length != originalSize || Crc16(data) != crc)
                    throw new InvalidDataException("bad CRC in " + name);
                File.WriteAllBytes(Path.GetFileName(name), data);
                pos = start + packedSize;
            }
        }

        /// <summary>The byte sum of the header's size bytes that start at index 2.</summary>
        private static byte HeaderSum(byte[] bytes, int pos)
        {
            byte sum = 0;
            for (int i = pos + 2; i < pos + 2 + bytes[pos]; i++)
                sum += bytes[i];
            return sum;
        }

        private static uint DosTime(DateTime time)
        {
            int year = Math.Max(0, time.Year - 1980);
            uint date = (uint)((year << 9) | (time.Month << 5) | time.Day);
            return (date << 16) | (uint)((time.Hour << 11) | (time.Minute << 5) | (time.Second / 2));
        }

        /// <summary>CRC-16 with the reflected polynomial 0xA001, starting at 0.</summary>
        public static ushort Crc16(byte[] data)
        {
            int crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return (ushort)crc;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SoltaLix.Tests
{
    /// <summary>
    /// Writes NDF bytes by the layout that NDFData and its records read, for a small database:
    /// antennas "Astra" (19.2E, skew motor) and "Hotbird" (13.0E); transponders 11494, 12692 and
    /// 11034 (named in Cyrillic); channels "News 24" (TV), "Pay TV" (TV, encrypted, CA 0x03),
    /// "Radio One" (radio, audio eng and ger, audio track by language, left channel) and "Jazz FM"
    /// (radio, encrypted, CA 0x17); lists "News" (News 24, Radio One) and "Movies" (Pay TV).
    /// </summary>
    public class NdfBuilder
    {
        private readonly List<byte> body = new List<byte>();
        public bool AllFlags;

        public NdfBuilder(bool allFlags)
        {
            AllFlags = allFlags;
            // Antennas: config, control, diseqIndex, lnbType, custom low and high frequency.
            body.Add(2);
            body.AddRange(new byte[] { 0x81, 0x0D, 0x21, 0x42, 0, 0, 0, 0 });
            body.AddRange(new byte[] { 0x0A, 0x02, 0x00, 0x00, 0x10, 0x27, 0x20, 0x4E });
            // NET records: name, position, positioner id, antenna index and skew (antenna 0 only).
            body.Add(2);
            Name("Astra"); U16(192); body.Add(3); body.Add(0); body.Add(7); body.Add(9);
            Name("Hotbird"); U16(130); body.Add(0); body.Add(1);
            // Transponders.
            U16(3);
            Transponder("TP A", 11494, 22000, 0x35, 0);
            Transponder("TP B", 12692, 27500, 0x28, 0);
            Transponder("ТП C", 11034, 27500, 0x00, 1);
            // Channels.
            U16(4);
            Program("News 24", 0x00, 0, 0, 0, new byte[0]);
            Program("Pay TV", 0x01, 0x03, 1, 0, new byte[0]);
            Program("Radio One", 0x10, 0, 2, 0xA0, new byte[] { 0, 6 });
            Program("Jazz FM", 0x11, 0x17, 2, 0, new byte[] { 250 });
            // Favourite lists: name, TV indexes, radio indexes.
            body.Add(2);
            Name("News"); U16(1); U16(0); U16(1); U16(2);
            Name("Movies"); U16(1); U16(1); U16(0);
        }

        public List<byte> Body
        {
            get { return body; }
        }

        public byte[] Build()
        {
            List<byte> file = new List<byte>(Encoding.ASCII.GetBytes("NDF\0"));
            file.AddRange(BitConverter.GetBytes(16 + body.Count + 4));
            file.AddRange(new byte[] { 2, 0x98, 5, 17, (byte)(AllFlags ? 0x1F : 0), 0, 0, 0x2A });
            file.AddRange(body);
            file.AddRange(Encoding.ASCII.GetBytes("END"));
            file.Add(0);
            return file.ToArray();
        }

        public string Write()
        {
            string path = Path.Combine(Path.GetTempPath(), "ndf-test-" + Guid.NewGuid() + ".ndf");
            File.WriteAllBytes(path, Build());
            return path;
        }

        private void Transponder(string name, int frequency, int symbolRate, byte feq, byte antenna)
        {
            if (AllFlags) Name(name);
            U16(frequency); U16(symbolRate); body.Add(feq); body.Add(4); body.Add(antenna);
            if (AllFlags) { U16(1); U16(frequency / 10); U16(318); U16(0x100); }
            body.AddRange(BitConverter.GetBytes(-60));
        }

        private void Program(string name, byte attributes, uint caSystem, int transponder, byte audioAttributes, byte[] audioLanguages)
        {
            body.Add((byte)(name.Length + 2));
            body.AddRange(Encoding.ASCII.GetBytes(name));
            body.Add(0); body.Add(2);
            U16(100); U16(200); U16(300);
            body.Add(1); body.Add(2); U16(0x1FF);
            body.Add((byte)audioLanguages.Length);
            body.AddRange(audioLanguages);
            foreach (byte b in audioLanguages) U16(0x4100 + b);
            body.Add(0);
            if (AllFlags) body.AddRange(BitConverter.GetBytes(caSystem));
            body.Add(attributes); body.Add(audioAttributes);
            if (AllFlags) U16(name.Length);
            U16(transponder);
        }

        private void Name(string name)
        {
            body.Add((byte)name.Length);
            body.AddRange(Encoding.GetEncoding("iso-8859-5").GetBytes(name));
        }

        private void U16(int value)
        {
            body.AddRange(BitConverter.GetBytes((ushort)value));
        }
    }
}

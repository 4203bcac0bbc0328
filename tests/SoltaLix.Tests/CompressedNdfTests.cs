/*
 * Round-trips a built database through a compressed save, checks the LHA packer on repetitive and
 * random bytes, and checks that a damaged compressed body is refused on load. Each save goes to a
 * temp file and is read back with a new NDFData.
 */
using System;
using System.IO;
using System.Linq;
using SoltaLix.NDF;
using Xunit;

namespace SoltaLix.Tests
{
    public class CompressedNdfTests
    {
        [Fact]
        public void CompressedSaveReadsBack()
        {
            NDFData data = new NDFData(new NdfBuilder(true).Write());
            string saved = Path.GetTempFileName();

            data.SaveDatabase(saved, true);

            // Byte 12 is the header flags byte, 0x1F from the builder, and a compressed save must
            // set bit 0x20 in it.
            Assert.Equal(0x20, File.ReadAllBytes(saved)[12] & 0x20);
            NDFData back = new NDFData(saved);
            Assert.True(back.IsCompressed);
            Assert.Equal(data.Programs.Select(p => p.Name + p.CASystemName), back.Programs.Select(p => p.Name + p.CASystemName));
            Assert.Equal(data.FAVLists.Select(l => l.ToString()), back.FAVLists.Select(l => l.ToString()));
            Assert.Equal(new[] { "Pay TV" }, back.FAVLists[1].Programs.Select(p => p.Name));
        }

        [Fact]
        public void CompressThenDecompressGivesTheSameBytes()
        {
            LHAHelper lha = new LHAHelper();
            byte[] repeats = Enumerable.Range(0, 6000).Select(i => (byte)"channel list "[i % 13]).ToArray();
            Random random = new Random(7);
            byte[] noise = new byte[9000];
            random.NextBytes(noise);

            byte[] packedRepeats = lha.Compress(repeats);
            // 6000 bytes repeating a 13-character string must pack below 600 bytes, while the
            // seeded noise only has to come back unchanged.
            Assert.True(packedRepeats.Length < repeats.Length / 10);
            Assert.Equal(repeats, lha.Decompress(packedRepeats));
            Assert.Equal(noise, lha.Decompress(lha.Compress(noise)));
        }

        [Fact]
        public void DamagedCompressedBodyFailsToLoad()
        {
            NDFData data = new NDFData(new NdfBuilder(true).Write());
            string saved = Path.GetTempFileName();
            data.SaveDatabase(saved, true);
            byte[] bytes = File.ReadAllBytes(saved);
            // 16 header bytes, the 12-byte compressed block tag, the stored 24-byte LHA header.
            bytes[16 + 12 + 24 + 20] ^= 0x5A;
            File.WriteAllBytes(saved, bytes);

            // Flipping offset 72, 20 bytes into the packed data, makes the load fail while
            // unpacking; Throws demands exactly Exception, not a subclass, with this message.
            Exception ex = Assert.Throws<Exception>(() => new NDFData(saved));
            Assert.Equal("Decompression error", ex.Message);
        }
    }
}

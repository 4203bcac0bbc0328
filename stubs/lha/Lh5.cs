// Part of the LHA archiver stand-in (see Program.cs): the -lh5- method. LZSS over an 8 KiB window
// with match lengths 3 to 256, written in blocks that carry their own Huffman tables.
using System;
using System.Collections.Generic;
using System.IO;

namespace Lha
{
    public static class Lh5
    {
        const int WindowSize = 8192;
        const int MaxMatch = 256;
        const int Threshold = 3;
        const int NC = 256 + MaxMatch - Threshold + 1;
        const int NP = 14;
        const int NT = 19;
        const int CBIT = 9;
        const int PBIT = 4;
        const int TBIT = 5;
        const int MaxCodeLength = 16;
        const int BlockCodes = 16384;

        public static byte[] Encode(byte[] data)
        {
            List<int> codes = new List<int>();
            List<int> positions = new List<int>();
            Parse(data, codes, positions);
            BitWriter output = new BitWriter();
            for (int first = 0; first < codes.Count; first += BlockCodes)
                WriteBlock(output, codes, positions, first, Math.Min(BlockCodes, codes.Count - first));
            return output.ToArray();
        }

        /// <summary>
        /// Codes below 256 are literal bytes, code 256 + n a match of n + 3 bytes whose distance less
        /// one stands at the same index of positions. Matches are found through hash chains.
        /// </summary>
        private static void Parse(byte[] data, List<int> codes, List<int> positions)
        {
            int[] head = new int[1 << 15];
            int[] previous = new int[data.Length];
            for (int i = 0; i < head.Length; i++) head[i] = -1;
            int pos = 0;
            while (pos < data.Length)
            {
                int bestLength = 0, bestDistance = 0;
                if (pos + Threshold <= data.Length)
                {
                    int limit = Math.Min(MaxMatch, data.Length - pos);
                    int chain = 256;
                    for (int candidate = head[Hash(data, pos)]; candidate >= 0 && pos - candidate <= WindowSize && chain-- > 0; candidate = previous[candidate])
                    {
                        int length = 0;
                        while (length < limit && data[candidate + length] == data[pos + length]) length++;
                        if (length > bestLength)
                        {
                            bestLength = length;
                            bestDistance = pos - candidate;
                            if (length == limit) break;
                        }
                    }
                }
                int step = 1;
                if (bestLength >= Threshold)
                {
                    codes.Add(256 + bestLength - Threshold);
                    positions.Add(bestDistance - 1);
                    step = bestLength;
                }
                else
                {
                    codes.Add(data[pos]);
                    positions.Add(0);
                }
                for (int end = pos + step; pos < end; pos++)
                {
                    if (pos + Threshold > data.Length) continue;
                    int hash = Hash(data, pos);
                    previous[pos] = head[hash];
                    head[hash] = pos;
                }
            }
        }

        private static int Hash(byte[] data, int pos)
        {
            return ((data[pos] << 10) ^ (data[pos + 1] << 5) ^ data[pos + 2]) & 0x7FFF;
        }

        private static int BitLength(int value)
        {
            int bits = 0;
            for (; value > 0; value >>= 1) bits++;
            return bits;
        }

        private static void WriteBlock(BitWriter output, List<int> codes, List<int> positions, int first, int count)
        {
            int[] cFreq = new int[NC];
            int[] pFreq = new int[NP];
            for (int i = first; i < first + count; i++)
            {
                cFreq[codes[i]]++;
                if (codes[i] >= 256) pFreq[BitLength(positions[i])]++;
            }
            int[] cLen = Lengths(cFreq);
            int[] pLen = Lengths(pFreq);
            output.Put(16, count);

            int cSingle = Single(cFreq);
            if (cSingle >= 0)
            {
                output.Put(TBIT, 0);
                output.Put(TBIT, 0);
                output.Put(CBIT, 0);
                output.Put(CBIT, cSingle);
            }
            else
            {
                int[] tFreq = new int[NT];
                WriteCLen(cLen, null, null, tFreq);
                int[] tLen = Lengths(tFreq);
                WritePtLen(output, tLen, tFreq, TBIT, 3);
                WriteCLen(cLen, output, new Huffman(tLen), null);
            }
            WritePtLen(output, pLen, pFreq, PBIT, -1);

            Huffman c = new Huffman(cLen), p = new Huffman(pLen);
            for (int i = first; i < first + count; i++)
            {
                c.Put(output, codes[i]);
                if (codes[i] < 256) continue;
                int bits = BitLength(positions[i]);
                p.Put(output, bits);
                if (bits > 1) output.Put(bits - 1, positions[i] - (1 << (bits - 1)));
            }
        }

        /// <summary>The one symbol in use, or -1 when there are none or several.</summary>
        private static int Single(int[] freq)
        {
            int found = -1;
            for (int i = 0; i < freq.Length; i++)
            {
                if (freq[i] == 0) continue;
                if (found >= 0) return -1;
                found = i;
            }
            return found;
        }

        /// <summary>
        /// Code lengths 0 to 6 take three bits; a longer one is "111", a 1 for each step past 7 and
        /// a closing 0. After the entry at index special, two bits count the zeros that follow.
        /// </summary>
        private static void WritePtLen(BitWriter output, int[] len, int[] freq, int nbit, int special)
        {
            int single = Single(freq);
            if (single >= 0 || Array.TrueForAll(freq, f => f == 0))
            {
                output.Put(nbit, 0);
                output.Put(nbit, Math.Max(single, 0));
                return;
            }
            int n = len.Length;
            while (len[n - 1] == 0) n--;
            output.Put(nbit, n);
            for (int i = 0; i < n; )
            {
                int k = len[i++];
                if (k <= 6) output.Put(3, k);
                else output.Put(k - 3, (1 << (k - 3)) - 2);
                if (i == special)
                {
                    int zeros = 0;
                    while (zeros < 3 && i + zeros < n && len[i + zeros] == 0) zeros++;
                    output.Put(2, zeros);
                    i += zeros;
                }
            }
        }

        /// <summary>
        /// Writes the character code lengths through the length code, or only counts the length
        /// code's symbols into freq: 0 is one zero, 1 a run of 3 to 18 zeros, 2 a run of 20 or more,
        /// and k + 2 a length k.
        /// </summary>
        private static void WriteCLen(int[] cLen, BitWriter output, Huffman t, int[] freq)
        {
            int n = NC;
            while (n > 0 && cLen[n - 1] == 0) n--;
            if (output != null) output.Put(CBIT, n);
            List<int[]> symbols = new List<int[]>();
            for (int i = 0; i < n; )
            {
                int k = cLen[i++];
                if (k != 0)
                {
                    symbols.Add(new[] { k + 2 });
                    continue;
                }
                int run = 1;
                while (i < n && cLen[i] == 0) { i++; run++; }
                if (run <= 2)
                    for (int j = 0; j < run; j++) symbols.Add(new[] { 0 });
                else if (run <= 18)
                    symbols.Add(new[] { 1, 4, run - 3 });
                else if (run == 19)
                {
                    symbols.Add(new[] { 0 });
                    symbols.Add(new[] { 1, 4, 15 });
                }
                else
                    symbols.Add(new[] { 2, CBIT, run - 20 });
            }
            foreach (int[] symbol in symbols)
            {
                if (freq != null)
                {
                    freq[symbol[0]]++;
                    continue;
                }
                t.Put(output, symbol[0]);
                if (symbol.Length > 1) output.Put(symbol[1], symbol[2]);
            }
        }

        /// <summary>
        /// Huffman code lengths of at most 16 bits; while the tree is deeper, the frequencies are
        /// halved and the tree built again.
        /// </summary>
        private static int[] Lengths(int[] freq)
        {
            int[] f = (int[])freq.Clone();
            while (true)
            {
                int[] len = new int[f.Length];
                List<long> weight = new List<long>();
                List<int> parent = new List<int>();
                List<int> active = new List<int>();
                for (int i = 0; i < f.Length; i++)
                {
                    weight.Add(f[i]);
                    parent.Add(-1);
                    if (f[i] > 0) active.Add(i);
                }
                if (active.Count < 2) return len;
                while (active.Count > 1)
                {
                    active.Sort((a, b) => weight[a].CompareTo(weight[b]));
                    int node = weight.Count;
                    weight.Add(weight[active[0]] + weight[active[1]]);
                    parent.Add(-1);
                    parent[active[0]] = node;
                    parent[active[1]] = node;
                    active.RemoveRange(0, 2);
                    active.Add(node);
                }
                int deepest = 0;
                for (int i = 0; i < f.Length; i++)
                {
                    if (f[i] == 0) continue;
                    for (int x = i; parent[x] >= 0; x = parent[x]) len[i]++;
                    deepest = Math.Max(deepest, len[i]);
                }
                // This stub keeps codes to 16 bits by halving and rebuilding. LHA's own encoder
                // instead shifts the counts of codes per length. Both give canonical lengths of at
                // most 16 bits, so either can be decoded by the other, but the packed bytes can
                // differ. Halving with (f + 1) / 2 never turns a count of 1 or more into 0, so
                // every symbol in use keeps a code.
                if (deepest <= MaxCodeLength) return len;
                for (int i = 0; i < f.Length; i++)
                    if (f[i] > 0) f[i] = (f[i] + 1) / 2;
            }
        }

        public static byte[] Decode(byte[] packed, int originalSize)
        {
            BitReader input = new BitReader(packed);
            List<byte> output = new List<byte>(originalSize);
            while (output.Count < originalSize)
            {
                int blockSize = input.Get(16);
                Huffman t = ReadPtLen(input, NT, TBIT, 3);
                Huffman c = ReadCLen(input, t);
                Huffman p = ReadPtLen(input, NP, PBIT, -1);
                for (int k = 0; k < blockSize && output.Count < originalSize; k++)
                {
                    int code = c.Get(input);
                    if (code < 256)
                    {
                        output.Add((byte)code);
                        continue;
                    }
                    int distance = p.Get(input);
                    if (distance != 0) distance = (1 << (distance - 1)) + input.Get(distance - 1);
                    int from = output.Count - distance - 1;
                    if (from < 0) throw new InvalidDataException("bad match distance");
                    for (int j = 0; j < code - 256 + Threshold; j++) output.Add(output[from + j]);
                }
            }
            return output.ToArray();
        }

        private static Huffman ReadPtLen(BitReader input, int nn, int nbit, int special)
        {
            int n = input.Get(nbit);
            if (n == 0) return Huffman.Constant(input.Get(nbit));
            if (n > nn) throw new InvalidDataException("bad table");
            int[] len = new int[nn];
            for (int i = 0; i < n; )
            {
                int k = input.Get(3);
                if (k == 7)
                    while (input.Get(1) == 1) k++;
                len[i++] = k;
                if (i == special)
                    for (int zeros = input.Get(2); zeros > 0 && i < nn; zeros--) len[i++] = 0;
            }
            return new Huffman(len);
        }

        private static Huffman ReadCLen(BitReader input, Huffman t)
        {
            int n = input.Get(CBIT);
            if (n == 0) return Huffman.Constant(input.Get(CBIT));
            if (n > NC) throw new InvalidDataException("bad table");
            int[] len = new int[NC];
            for (int i = 0; i < n; )
            {
                int k = t.Get(input);
                if (k > 2)
                {
                    len[i++] = k - 2;
                    continue;
                }
                int run = k == 0 ? 1 : k == 1 ? input.Get(4) + 3 : input.Get(CBIT) + 20;
                if (i + run > NC) throw new InvalidDataException("bad table");
                i += run;
            }
            return new Huffman(len);
        }

        /// <summary>
        /// A canonical code: shorter codes first, and within one length by symbol order. A constant
        /// code stands for its one symbol and takes no bits.
        /// </summary>
        private class Huffman
        {
            private readonly int[] len;
            private readonly int[] code;
            private readonly Dictionary<int, int> symbols = new Dictionary<int, int>();
            private readonly int constant = -1;

            public Huffman(int[] lengths)
            {
                len = lengths;
                code = new int[lengths.Length];
                int next = 0;
                for (int bits = 1; bits <= MaxCodeLength; bits++)
                {
                    for (int s = 0; s < len.Length; s++)
                        if (len[s] == bits)
                        {
                            code[s] = next++;
                            symbols[(bits << 16) | code[s]] = s;
                        }
                    next <<= 1;
                }
                int single = Single(lengths);
                if (single >= 0) constant = single;
            }

            public static Huffman Constant(int symbol)
            {
                int[] lengths = new int[symbol + 1];
                lengths[symbol] = 1;
                return new Huffman(lengths);
            }

            public void Put(BitWriter output, int symbol)
            {
                if (constant < 0) output.Put(len[symbol], code[symbol]);
            }

            public int Get(BitReader input)
            {
                if (constant >= 0) return constant;
                int value = 0;
                for (int bits = 1; bits <= MaxCodeLength; bits++)
                {
                    value = (value << 1) | input.Get(1);
                    int symbol;
                    if (symbols.TryGetValue((bits << 16) | value, out symbol)) return symbol;
                }
                throw new InvalidDataException("bad code");
            }
        }

        private class BitWriter
        {
            private readonly List<byte> bytes = new List<byte>();
            private int current, count;

            public void Put(int bits, int value)
            {
                for (int i = bits - 1; i >= 0; i--)
                {
                    current = (current << 1) | ((value >> i) & 1);
                    if (++count == 8)
                    {
                        bytes.Add((byte)current);
                        current = count = 0;
                    }
                }
            }

            public byte[] ToArray()
            {
                if (count > 0) Put(8 - count, 0);
                return bytes.ToArray();
            }
        }

        /// <summary>Reads bits from the most significant one down; reading far past the end fails.</summary>
        private class BitReader
        {
            private readonly byte[] bytes;
            private int position;

            public BitReader(byte[] bytes)
            {
                this.bytes = bytes;
            }

            public int Get(int bits)
            {
                int value = 0;
                for (int i = 0; i < bits; i++, position++)
                {
                    int index = position >> 3;
                    if (index >= bytes.Length + 2) throw new InvalidDataException("unexpected end of data");
                    int bit = index < bytes.Length ? (bytes[index] >> (7 - (position & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                }
                return value;
            }
        }
    }
}

/*
 * Parses and writes one transponder record and links it to its antenna. The record holds an
 * optional length-prefixed ISO-8859-5 name, UInt16 frequency and symbol rate, a packed feq byte,
 * drift, a one-byte index into NDFData.Antennas, four optional UInt16 ID fields and an Int32 GMT
 * error. NDFData's TransponderNameIncluded and TSIDIncluded flags decide the optional parts for
 * both reading and writing, so they must not change in between. The feq byte is split by the FEQ,
 * Transmission and Polarity properties, and Pilot lives in bit 8 of IDChar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SoltaLix.NDF
{
    public class TransponderInfo
    {
        private string name = string.Empty;
        private UInt16 frequency;
        private UInt16 symbolRate;
        private byte feq;
        private byte drift;
        private Int32 gmtError;
        private UInt16 netID;
        private UInt16 tsID;
        private UInt16 orgNetId;
        private UInt16 idChar;
        private List<ProgramInfo> programs = new List<ProgramInfo>();

        /// <summary>
        /// Null for transponders made with the parameterless constructor, yet Serialize needs it
        /// for the flag checks and the antenna lookup.
        /// </summary>
        private NDFData database;
        private AntennaInfo antenna;

        public TransponderInfo()
        {
        }

        /// <summary>
        /// Reads one record from currentIndex and leaves currentIndex just past it: 11 bytes with
        /// neither optional part, 19 with the IDs, plus 1 and the name length with a name. Antennas
        /// must already be loaded, since the index byte is looked up at once. The finished object
        /// adds itself to that antenna's Transponders.
        /// </summary>
        public TransponderInfo(NDFData ndfData, byte[] data, ref int currentIndex)
        {
            this.database = ndfData;
            if (Database.TransponderNameIncluded)
            {
                // Name
                byte nameLength = data[currentIndex];
                currentIndex++;
                Name = System.Text.Encoding.GetEncoding("iso-8859-5").GetString(data, currentIndex, nameLength);
                currentIndex += nameLength;
            }
            // Frequency
            Frequency = BitConverter.ToUInt16(data, currentIndex);
            currentIndex += 2;
            // SymbolRate
            SymbolRate = BitConverter.ToUInt16(data, currentIndex);
            currentIndex += 2;
            // modulate feq pol
            feq = data[currentIndex];
            currentIndex++;
            // Drift
            Drift = data[currentIndex];
            currentIndex++;
            // Antenna
            antenna = Database.Antennas[(int)data[currentIndex]];
            currentIndex++;
            if (Database.TSIDIncluded)
            {
                // NetID
                NetID = BitConverter.ToUInt16(data, currentIndex);
                currentIndex += 2;
                // TransponderID
                TransponderID = BitConverter.ToUInt16(data, currentIndex);
                currentIndex += 2;
                // OrgNetID
                OrgNetID = BitConverter.ToUInt16(data, currentIndex);
                currentIndex += 2;
                // IDChar
                IDChar = BitConverter.ToUInt16(data, currentIndex);
                currentIndex += 2;
            }
            // GMT Error
            GMTError = BitConverter.ToInt32(data, currentIndex);
            currentIndex += 4;
            Antenna.Transponders.Add(this);
        }

        public byte[] Serialize()
        {
            List<byte> result = new List<byte>();
            if (Database.TransponderNameIncluded)
            {
                result.Add((byte)this.Name.Length);
                result.AddRange(System.Text.Encoding.GetEncoding("iso-8859-5").GetBytes( this.Name));
            }
            result.AddRange(BitConverter.GetBytes(this.Frequency));
            result.AddRange(BitConverter.GetBytes(this.SymbolRate));
            result.Add(this.feq);
            result.Add(this.drift);
            // Writes the antenna's current index, so reordering Database.Antennas changes what is
            // stored; an IndexOf result of -1 becomes 255 after the cast.
            result.Add((byte)Database.Antennas.IndexOf(this.Antenna));
            if (Database.TSIDIncluded)
            {
                result.AddRange(BitConverter.GetBytes(this.NetID));
                result.AddRange(BitConverter.GetBytes(this.TransponderID));
                result.AddRange(BitConverter.GetBytes(this.OrgNetID));
                result.AddRange(BitConverter.GetBytes(this.IDChar));
            }
            result.AddRange(BitConverter.GetBytes(this.GMTError));

            return result.ToArray();
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public UInt16 Frequency
        {
            get { return this.frequency; }
            set { this.frequency = value; }
        }

        public UInt16 SymbolRate
        {
            get { return this.symbolRate; }
            set { this.symbolRate = value; }
        }

        public byte Drift
        {
            get { return this.drift; }
            set { this.drift = value; }
        }

        public Int32 GMTError
        {
            get { return this.gmtError; }
            set { this.gmtError = value; }
        }

        public UInt16 NetID
        {
            get { return this.netID; }
            set { this.netID = value; }
        }

        public UInt16 TransponderID
        {
            get { return this.tsID; }
            set { this.tsID = value; }
        }

        public UInt16 OrgNetID
        {
            get { return this.orgNetId; }
            set { this.orgNetId = value; }
        }

        public UInt16 IDChar
        {
            get { return this.idChar; }
            set { this.idChar = value; }
        }

        /// <summary>
        /// The IDs match the array positions here, but FEQ searches by ID rather than indexing.
        /// </summary>
        public static FEQValue[] FEQValues = new FEQValue[] {
            new FEQValue(0, "Auto"), 
            new FEQValue(1, "1/2"), 
            new FEQValue(2, "2/3"), 
            new FEQValue(3, "3/4"), 
            new FEQValue(4, "5/6"), 
            new FEQValue(5, "7/8"),
            new FEQValue(6, "8/9"),
            new FEQValue(7, "3/5"), 
            new FEQValue(8, "4/5"), 
            new FEQValue(9, "9/10")};

        public FEQValue FEQ
        {
            // Reads the high nibble of feq; a nibble of 10 to 15 matches no entry, so First
            // throws. The setter shifts the ID into the high nibble and keeps the low one.
            get { return FEQValues.Where(fv => fv.ID == ((this.feq & 0xF0) >> 0x4)).First(); }
            set { this.feq = (byte)((byte)(this.feq & 0xF) | ((byte)value.ID << 0x4)); }
        }

        /// <summary>
        /// Bits 2–3 of feq, parsed through decimal text like the other enum fields; Polarity below
        /// uses bits 0–1.
        /// </summary>
        public Transmission Transmission
        {
            get { return (Transmission)Enum.Parse(typeof(Transmission), ((this.feq & 0xC) >> 0x2).ToString()); }
            set { this.feq = (byte)((byte)(this.feq & 0xF3) | ((byte)value << 0x2)); }
        }

        public Polarity Polarity
        {
            get { return (Polarity)Enum.Parse(typeof(Polarity), ((this.feq & 0x3)).ToString()); }
            set { this.feq = (byte)((byte)(this.feq & 0xFC) | ((byte)value)); }
        }

        public Boolean Pilot
        {
            // Always false for GTS, and the setter then does nothing. Otherwise it is bit 8 of
            // IDChar, so IDChar 0x0123 gives true. That bit is stored only when TSIDIncluded is
            // set.
            get { return this.Transmission != Transmission.GTS && (this.IDChar & 0x100) == 0x100; }
            set { if (this.Transmission != Transmission.GTS) this.idChar = (UInt16)((UInt16)(this.IDChar & 0xFEFF) | ((UInt16)(value ? 0x1 : 0x0) << 0x8)); }
        }

        public AntennaInfo Antenna
        {
            get { return this.antenna; }
        }

        public List<ProgramInfo> Programs
        {
            get { return programs; }
        }

        protected NDFData Database
        {
            get { return this.database; }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4}",
                Antenna.Name,
                Frequency,
                SymbolRate,
                FEQ,
                Polarity
                );
        }
    }

    /// <summary>
    /// Pairs a stored code with its display text; ToString returns the text, so
    /// TransponderInfo.ToString shows, for example, 3/4.
    /// </summary>
    public struct FEQValue{
        private int id;
        private string value;

        public FEQValue(int id,string value)
        {
            this.id = id;
            this.value = value;
        }

        public int ID 
        {
            get { return this.id; } 
        }

        public string Value
        {
            get { return this.value; }
        }

        public override string ToString()
        {
            return this.value;
        }
    }
}

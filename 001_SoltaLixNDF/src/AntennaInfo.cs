/*
 * Holds one satellite antenna's settings, most of them packed as bit fields in four bytes (config,
 * control, diseqIndex, lnbType) that the properties read and write by masking. There are two byte
 * layouts. The byte-array constructor and Serialize handle a fixed eight-byte block made of those
 * four bytes plus two UInt16 custom frequencies. SerializeNET and AssignNET handle a variable
 * block with the name, satellite position, positioner ID and optional skew angles. AssignNET
 * updates an antenna already in NDFData.Antennas, chosen by an index byte, so the fixed blocks
 * must be loaded into that list first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SoltaLix.NDF
{
    public class AntennaInfo
    {
        //config 
        private byte config;
        // control
        private byte control = 0x3;
        // diseqIndex
        private byte diseqIndex;
        // lnb type
        private byte lnbType = 0x45;
        //high or low
        private UInt16 customFreqLo;
        private UInt16 customFreqHi;
        //name
        private string name = string.Empty;
        //satpositondegree
        private UInt16 satPositionDegree = 0;
        //diseqcpositionerid
        private byte diseqPositionerID;
        // skewAngleH
        private byte skewAngleH;
        // skewAngleV
        private byte skewAngleV;
        // transponders
        private List<TransponderInfo> transponders = new List<TransponderInfo>();

        private NDFData database;

        public AntennaInfo()
        {
        }

        /// <summary>
        /// Reads the fixed block from index 0 in the order Serialize writes it: four single bytes,
        /// then two UInt16 values in the platform's byte order, eight bytes in all. Name, position
        /// and skew keep their defaults until AssignNET fills them, and an array shorter than eight
        /// bytes throws.
        /// </summary>
        public AntennaInfo(NDFData ndf,byte[] data)
        {
            this.database = ndf;
            int currentIndex = 0;
            this.config = data[currentIndex];
            currentIndex++;
            this.control = data[currentIndex];
            currentIndex++;
            this.diseqIndex = data[currentIndex];
            currentIndex++;
            this.lnbType = data[currentIndex];
            currentIndex++;
            this.customFreqLo = BitConverter.ToUInt16(data, currentIndex);
            currentIndex += 2;
            this.customFreqHi = BitConverter.ToUInt16(data, currentIndex);
            currentIndex += 2;
        }

        public byte[] Serialize()
        {
            List<byte> result = new List<byte>();
            result.Add(this.config);
            result.Add(this.control);
            result.Add(this.diseqIndex);
            result.Add(this.lnbType);
            result.AddRange(BitConverter.GetBytes(this.customFreqLo));
            result.AddRange(BitConverter.GetBytes(this.customFreqHi));
            return result.ToArray();
        }

        // serialize halini al
        public byte[] SerializeNET()
        {
            // Layout: one length byte, the name in ISO-8859-5 (one byte per character, so the
            // length equals the byte count), the UInt16 position, the positioner ID, this
            // antenna's index in Database.Antennas, and then the V and H skew angles when
            // HasSkewMotor is set. Database is null for antennas made with the parameterless
            // constructor, so only NDFData-built antennas can run this.
            List<byte> result = new List<byte>();
            //name sizeleri
            result.Add((byte)this.Name.Length);
            // name i al
            result.AddRange(System.Text.Encoding.GetEncoding("iso-8859-5").GetBytes(this.Name));
            // satpositon add
            result.AddRange(BitConverter.GetBytes(this.SatPositionDegree));
            //diseqcposition add
            result.Add(this.DISEqCPositionerID);
            // antenna index
            result.Add((byte)Database.Antennas.IndexOf(this));
            // The reader decides whether to read the skew bytes from the target antenna's own
            // HasSkewMotor bit, so that bit must be the same on both sides or every later field
            // shifts.
            if (this.HasSkewMotor)
            {
                result.Add(this.SkewAngleV);
                result.Add(this.SkewAngleH);
            }

            return result.ToArray();
        }

        //it refresh the object with given data
        public static void AssignNET(NDFData database, byte[] data, ref int currentIndex)
        {
            // Reads one SerializeNET block starting at currentIndex and leaves currentIndex just
            // past it, so blocks can be read in sequence from one array. A five-character name
            // takes 1+5+2+1+1 = 10 bytes, or 12 with a skew motor.
            int nameLength = data[currentIndex];
            currentIndex++;
            string name = System.Text.Encoding.GetEncoding("iso-8859-5").GetString(data, currentIndex, nameLength);
            currentIndex += nameLength;
            UInt16 satPositionDegree = BitConverter.ToUInt16(data, currentIndex);
            currentIndex += 2;
            byte diseqcPositionID = data[currentIndex];
            currentIndex++;

            int antennaIndex = data[currentIndex];
            currentIndex++;

            // No antenna is created here: the index must name an existing entry, or the list
            // indexer throws before anything is assigned, and HasSkewMotor comes from that entry's
            // fixed block.
            AntennaInfo refAntenna = database.Antennas[antennaIndex];
            refAntenna.Name = name;
            refAntenna.SatPositionDegree = satPositionDegree;
            refAntenna.DISEqCPositionerID = diseqcPositionID;

            if (refAntenna.HasSkewMotor)
            {
                refAntenna.SkewAngleV = data[currentIndex];
                currentIndex++;
                refAntenna.SkewAngleH = data[currentIndex];
                currentIndex++;

            }
        }

        /// <summary>
        /// Bit 7 of config; the setter clears it with 0x7F and ORs in the flag shifted to bit 7,
        /// leaving the mode bits untouched.
        /// </summary>
        public Boolean HasSkewMotor
        {
            get { return (this.config & (byte)0x80) == (byte)0x80; }
            set { this.config = (byte)((byte)(this.config & (byte)0x7F) | (byte)(value ? 0x1 : 0x0) << 0x7); }
        }

        /// <summary>
        /// Exposed 1-based: diseqIndex 0x21 gives DISEqC10Port 2 and DISEqC11Port 3. The setters
        /// expect 1 to 16, so that the zero-based value fits in four bits.
        /// </summary>
        public byte DISEqC10Port
        {
            get { return (byte)((byte)(this.diseqIndex & 0xF) + 1); }
            set { this.diseqIndex = (byte)((byte)(this.diseqIndex & 0xF0) | (byte)(value - 1)); }
        }

        public byte DISEqC11Port
        {
            get { return (byte)((byte)((this.diseqIndex & 0xF0) >> 0x4) + (byte)0x1); }
            set { this.diseqIndex = (byte)((byte)(this.diseqIndex & 0xF) | (byte)((byte)(value - 1) << 0x4)); }
        }

        public DISEqCMode DISEqCMode
        {
            get
            {
                // Bits 0 and 1 are tested in turn, and later matches override earlier ones, so
                // both bits set yields DISEqC_v10_v11 and neither yields Off. The setter writes
                // the enum's numeric value into bits 0–1.
                DISEqCMode result = SoltaLix.NDF.DISEqCMode.Off;
                if ((this.config & (byte)0x1) == (byte)0x1)
                    result = SoltaLix.NDF.DISEqCMode.DISEqC_v10;
                if ((this.config & (byte)0x2) == (byte)0x2)
                    result = SoltaLix.NDF.DISEqCMode.DISEqC_v11;
                if ((this.config & (byte)0x3) == (byte)0x3)
                    result = SoltaLix.NDF.DISEqCMode.DISEqC_v10_v11;
                return result;
            }
            set { this.config = (byte)((byte)(this.config & 0xFC) | (byte)value); }
        }

        public PositionerMode PositionerMode
        {
            get
            {
                // Bit 2 alone gives DISEqC_v12, bit 3 alone gives USALS, and both give Both; the
                // setter shifts the value left two places into bits 2–3.
                PositionerMode result = SoltaLix.NDF.PositionerMode.Off;
                if ((this.config & (byte)0x4) == (byte)0x4)
                    result = SoltaLix.NDF.PositionerMode.DISEqC_v12;
                if ((this.config & (byte)0x8) == (byte)0x8)
                    result = SoltaLix.NDF.PositionerMode.USALS;
                if ((this.config & (byte)0x4) == (byte)0x4 && (this.config & (byte)0x8) == (byte)0x8)
                    result = SoltaLix.NDF.PositionerMode.Both;
                return result;
            }
            set { this.config = (byte)((byte)(this.config & (byte)0xF3) | (byte)((byte)value << 0x2)); }
        }

        public LNBType LNBType
        {
            // The two top bits are shifted down and parsed through their decimal text; Enum.Parse
            // accepts a numeric string and returns the member with that value. LNBPower below does
            // the same with bits 0–1 of control.
            get { return (LNBType)Enum.Parse(typeof(LNBType), ((this.lnbType & 0xC0) >> 0x6).ToString()); }
            set { this.lnbType = (byte)((byte)(this.lnbType & 0x3F) | (byte)((byte)value << 0x6)); }
        }

        public LNBPower LNBPower
        {
            get { return (LNBPower)Enum.Parse(typeof(LNBPower), ((this.control & 0x3)).ToString()); }
            set { this.control = (byte)((byte)(this.control & 0xFC) | ((byte)value)); }
        }

        public Boolean Enable22Khz
        {
            get { return (this.control & 0x4) == 0x4; }
            set { this.control = (byte)((byte)(this.control & 0xFB) | ((byte)(value ? 0x1 : 0x0) << 0x2)); }
        }

        public Boolean Enable12V
        {
            get { return (this.control & 0x8) == 0x8; }
            set { this.control = (byte)((byte)(this.control & 0xF7) | ((byte)(value ? 0x1 : 0x0) << 0x3)); }
        }

        public AntennaFrequency Frequency
        {
            get
            {
                // A low nibble of 0 returns the custom pair flagged IsCustom. Otherwise the nibble
                // is a 1-based index into the list for the current LNBType, so Universal with
                // nibble 2 gives the 9750/10750 pair. A nibble past the list's end makes the
                // indexer throw, including any non-zero nibble for OCS, whose list is empty.
                int indis = this.lnbType & 0xF;
                if (indis == 0)
                    return new AntennaFrequency((int)customFreqLo, (int)customFreqHi, true);
                return StandardFrequencies[this.LNBType][indis - 1];
            }
        }
        //uydu hangisi onu degistiriyoruz
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public UInt16 SatPositionDegree
        {
            get { return this.satPositionDegree; }
            set { this.satPositionDegree = value; }
        }

        // getterli duzenlemeler setter olmuyor hic olmayacakta
        public string SatPositionDisplayText
        {
            // Position is held in tenths of a degree, so 192 formats as 19.2E.
            get { return string.Format("{0}.{1}{2}", this.SatPositionDegree / 10, this.SatPositionDegree % 10, this.SatPositionDegree >= 0 ? "E" : "W"); }
        }

        public byte DISEqCPositionerID
        {
            get { return this.diseqPositionerID; }
            set { this.diseqPositionerID = value; }
        }

        public byte SkewAngleH
        {
            get { return this.skewAngleH; }
            set { this.skewAngleH = value; }
        }

        public byte SkewAngleV
        {
            get { return this.skewAngleV; }
            set { this.skewAngleV = value; }
        }

        protected NDFData Database
        {
            get { return this.database; }
        }

        /// <summary>
        /// Filled by the TransponderInfo byte-array constructor. The live list is returned, so
        /// callers can change it.
        /// </summary>
        public List<TransponderInfo> Transponders
        {
            get { return transponders; }
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? base.ToString() : Name;
        }

        public static Dictionary<LNBType, List<AntennaFrequency>> StandardFrequencies = new Dictionary<LNBType, List<AntennaFrequency>>()
        {
            {LNBType.Single, new List<AntennaFrequency>()
                {
                    new AntennaFrequency(5150),
                    new AntennaFrequency(9750),
                    new AntennaFrequency(10000),
                    new AntennaFrequency(10050),
                    new AntennaFrequency(10600),
                    new AntennaFrequency(10750),
                    new AntennaFrequency(11200),
                    new AntennaFrequency(11475)
                }
            },
            {LNBType.Universal, new List<AntennaFrequency>()
                {
                    new AntennaFrequency(9750, 10600),
                    new AntennaFrequency(9750, 10750),
                }
            },
            {LNBType.OCS, new List<AntennaFrequency>()
                {
                }
            },
        };
    }

    /// <summary>
    /// A low/high frequency pair; the single-value constructor puts the same value in both, and
    /// only the three-argument constructor can set IsCustom.
    /// </summary>
    public struct AntennaFrequency
    {
        private bool custom;
        private int lowFrequency;
        private int highFrequency;

        public int LowFrequency
        {
            get { return this.lowFrequency; }
        }

        public int HighFrequency
        {
            get { return this.highFrequency; }
        }

        public bool IsCustom
        {
            get { return this.custom; }
        }

        public AntennaFrequency(int low, int high)
        {
            this.custom = false;
            this.lowFrequency = low;
            this.highFrequency = high;
        }

        public AntennaFrequency(int low, int high, bool isCustom)
        {
            this.lowFrequency = low;
            this.highFrequency = high;
            this.custom = isCustom;
        }

        public AntennaFrequency(int freq)
        {
            this.custom = false;
            this.lowFrequency = freq;
            this.highFrequency = freq;
        }
    }
}

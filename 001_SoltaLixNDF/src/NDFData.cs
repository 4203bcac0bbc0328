/*
 * Loads and saves a channel database in NDF form. The file constructor checks the header and reads
 * the format, date and flag byte. It then extracts the body, LHA-compressed or raw, and parses
 * five back-to-back sections in fixed order: antennas, NET data, transponders, programs and FAV
 * lists. SaveDatabaseCore rebuilds the same layout, patches the length field afterwards and
 * appends an additive checksum. The config flags are shared with ProgramInfo, whose record size
 * depends on CASystemIDIncluded and LCNIncluded, so they must hold the same values while programs
 * are parsed or serialized.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SoltaLix.NDF
{
	/// <summary>
	/// Stored as the single byte at offset 8.
	/// </summary>
	public enum NDFFormat
	{
		SatelliteOnly = 1,
		SatelliteTerrestrial = 2
	}

	public class NDFData
	{
		/// <summary>
		/// Expected at offset 0; the constructor rejects a file whose first four bytes differ.
		/// </summary>
		private static readonly byte[] Header = { 0x4E, 0x44, 0x46, 0 }; //NDF.0
		private static readonly byte[] EndMarker = { 0x45, 0x4E, 0x44 }; //END	
		/// <summary>
		/// Starts a compressed body at offset 16 and is followed by two byte-reversed UInt32
		/// lengths.
		/// </summary>
		private static readonly byte[] CompressedHeader = { 0x43, 0x4E, 0x44, 0x46 };

		private List<AntennaInfo> antennas = new List<AntennaInfo>();
		private List<TransponderInfo> transponders = new List<TransponderInfo>();
		private List<ProgramInfo> programs = new List<ProgramInfo>();
		private List<FAVListInfo> favLists = new List<FAVListInfo>();

		public NDFFormat Format { get; set; }
		public DateTime ModificationDate { get; set; }
		public Boolean TransponderNameIncluded { get; set; }
		public Boolean SkewControlIncluded { get; set; }
		public Boolean CASystemIDIncluded { get; set; }
		public Boolean TSIDIncluded { get; set; }
		public Boolean LCNIncluded { get; set; }
		public Boolean IsCompressed { get; set; }
		/// <summary>
		/// Byte 15 of the header, kept only so SerializeConfigMask can write it back unchanged.
		/// </summary>
		byte PCountry { get; set; }
		/// <summary>
		/// Set by program reordering and deletion, cleared on load and after a successful save.
		/// </summary>
		public bool IsModified { get; set; }
		public String FileName { get; set; }

		public NDFData()
		{
			this.Format = NDFFormat.SatelliteTerrestrial;
			this.ModificationDate = DateTime.Today;
			this.TransponderNameIncluded = false;
			this.SkewControlIncluded = false;
			this.CASystemIDIncluded = false;
			this.TSIDIncluded = false;
			this.LCNIncluded = false;
			this.IsCompressed = false;
			this.FileName = String.Empty;
			IsModified = false;
		}
		
		public NDFData(String file)
		{
			FileName = file;
			IsModified = false;

			byte[] data = File.ReadAllBytes(file);
			ValidateHeader(data, Header, 0);

			this.Format = (NDFFormat)Enum.Parse(typeof(NDFFormat), data[8].ToString());
			this.ModificationDate = ParseModificationDate(data[9], data[10], data[11]);

			// Must run before ParseBodyData, which branches on IsCompressed, and before the
			// program parse, which reads the CA and LCN flags.
			ParseConfigData(data, 12);

			// Little-endian value at bytes 4 to 7, used only on the uncompressed path, where it
			// equals 16 header bytes + body + 3 end-marker bytes + 1 checksum byte.
			Int32 dataSize = BitConverter.ToInt32(data, 4);
			
			byte[] bodyData = ParseBodyData(data, dataSize);
			
			Int32 currentIndex = 0;
			// Each parser returns the index just past its section. The order must therefore match
			// SerializeBodyData, and transponders must precede programs, which look up their
			// transponder by index.
			currentIndex = ParseAntennaDB(bodyData, currentIndex);
			currentIndex = ParseNetDB(bodyData, currentIndex);
			currentIndex = ParseTransponderDB(bodyData, currentIndex);
			currentIndex = ParseProgramDB(bodyData, currentIndex);
			currentIndex = ParseFAVDB(bodyData, currentIndex);

			// Leftover bytes mean some record was read shorter than it was written, for example
			// with a wrong CA or LCN flag.
			if (currentIndex != bodyData.Length)
				throw new Exception("Something parsed wrong");
		}

		public void ChangeProgramOrder(ProgramInfo program, int newIndex)
		{
			program.ChangeOrder(newIndex);
		}

		/// <summary>
		/// Both indexes are positions within the chosen list's Programs, and the move itself is
		/// left to FAVListInfo.ChangeProgramOrder.
		/// </summary>
		public void ChangeProgramOrderInFAVList(int favListIndex, int oldIndex, int newIndex)
		{
			FAVLists[favListIndex].ChangeProgramOrder(FAVLists[favListIndex].Programs[oldIndex], newIndex);
		}

		public FAVListInfo GetFAVListByKey(Guid key)
		{
			// Returns null when no list has the key.
			return FAVLists.Where(l => l.Key == key).FirstOrDefault();
		}

		public bool IsDuplicate(ProgramInfo progInfo)
		{
			// A match needs a different instance with the same name, compared case-insensitively,
			// and the same ProgramType; a TV program and a radio program may share a name.
			return Programs.Where(p => p != progInfo && p.Name.Equals(progInfo.Name, StringComparison.OrdinalIgnoreCase) && p.ProgramType == progInfo.ProgramType).FirstOrDefault() != null;
		}

		public List<AntennaInfo> Antennas
		{
			get { return this.antennas; }
		}

		public List<TransponderInfo> Transponders
		{
			get { return this.transponders; }
		}

		public List<ProgramInfo> Programs
		{
			get { return this.programs; }
		}

		public List<FAVListInfo> FAVLists
		{
			get { return this.favLists; }
		}

		public void SaveDatabase(String fileName, bool compress)
		{
			SaveDatabaseCore(fileName, compress);
		}

		public void SaveDatabase()
		{
			// Reuses the compression state read from the loaded file or set by the last save.
			if (String.IsNullOrEmpty(FileName))
				throw new Exception("FileName is not specified");
			SaveDatabaseCore(FileName, IsCompressed);
		}

		private void SaveDatabaseCore(String fileName, bool compress)
		{
			UInt32 len = 0;
			// Recorded so that a later parameterless SaveDatabase keeps the same choice.
			IsCompressed = compress;
			
			List<Byte> result = new List<byte>();
			result.AddRange(Header);
			// Placeholder for the length field, patched near the end once the sizes of the body
			// and end marker are known.
			result.AddRange(new byte[4]);
			result.Add((byte)Format);
			// Writes today's date, not ModificationDate.
			result.AddRange(SerializeModificationDate(DateTime.Today));
			result.AddRange(SerializeConfigMask(compress));
			
			byte[] body = SerializeBodyData();
			// Result holds the 16 header bytes here, so len counts the header plus the
			// uncompressed body even when compressed data is written.
			len = (uint)(result.Count + body.Length);

			if (compress)
			{
				var lha = new LHAHelper();
				var zipData = lha.Compress(body);
				result.AddRange(CompressedHeader);
				// Both lengths are byte-reversed from BitConverter order, matching the reads in
				// ParseBodyData.
				result.AddRange(BitConverter.GetBytes(Convert.ToUInt32(zipData.Length)).Reverse());
				result.AddRange(BitConverter.GetBytes(Convert.ToUInt32(body.Length)).Reverse());
				result.AddRange(zipData);
			}
			else
			{
				result.AddRange(body);
			}

			result.AddRange(EndMarker);
			len += (uint)EndMarker.Length;

			// The +1 counts the checksum byte. Example: a 100-byte uncompressed body gives 16 +
			// 100 + 3 = 119, stored as 120, and ParseBodyData recovers 120 - 16 - 4 = 100 bytes.
			byte[] lenBytes = BitConverter.GetBytes(len + 1);
			for (int i = 0; i < lenBytes.Length; i++)
			{
				result[4 + i] = lenBytes[i];
			}

			// Byte sum wrapping modulo 256 over the 16 header bytes, the uncompressed body and the
			// end marker, plus one; with compression, the summed body differs from the bytes
			// actually stored.
			byte csm = 0;
			for (int i = 0; i < 16; i++)
				csm += result[i];
			for (int i = 0; i < body.Length; i++)
				csm += body[i];
			for (int i = 0; i < EndMarker.Length; i++)
				csm += EndMarker[i];
			csm++;
			result.Add(csm);

			using (var stream = File.Create(fileName))
			{
				stream.Write(result.ToArray(), 0, result.Count);
			}

			// IsModified and FileName change only after the file has been written.
			IsModified = false;
			FileName = fileName;
		}
		 
		private byte[] SerializeBodyData()
		{
			List<byte> result = new List<byte>();
			// The antenna count is written twice, before the antenna records and again before the
			// NET records, mirroring ParseAntennaDB and ParseNetDB; the byte and UInt16 casts
			// truncate larger counts.
			result.Add((byte)Antennas.Count);
			foreach (var ant in Antennas)
			{
				result.AddRange(ant.Serialize());
			}				
			result.Add((byte)Antennas.Count);
			foreach (var ant in Antennas)
			{
				result.AddRange(ant.SerializeNET());
			}
			result.AddRange(BitConverter.GetBytes((UInt16)Transponders.Count));
			foreach (var tr in Transponders)
			{
				result.AddRange(tr.Serialize());
			}
			result.AddRange(BitConverter.GetBytes((UInt16)Programs.Count));
			foreach (var prog in Programs)
			{
				result.AddRange(prog.Serialize());
			}
			result.Add((byte)FAVLists.Count);
			foreach (var favList in FAVLists)
			{
				result.AddRange(favList.Serialize());
			}
			return result.ToArray();
		}

		private byte[] ParseBodyData(byte[] data, Int32 dataSize)
		{
			if (IsCompressed)
			{
				// The compressed block follows the 16-byte header: a 4-byte marker, the compressed
				// length, the uncompressed length, then the data at offset 28.
				int position = 16;
				ValidateHeader(data, CompressedHeader, position);

				byte[] buff = new byte[4];
				
				Array.Copy(data, position + 4, buff, 0, 4);
				UInt32 lenCompressed = BitConverter.ToUInt32(buff.Reverse().ToArray(), 0);

				Array.Copy(data, position + 8, buff, 0, 4);
				UInt32 decompressLen = BitConverter.ToUInt32(buff.Reverse().ToArray(), 0);

				return DecompressBody(data, position+12, lenCompressed, decompressLen);
			}
			else
			{
				// Excludes the 16 header bytes and the 4 trailing bytes, which are the end marker
				// plus the checksum.
				byte[] buff = new byte[dataSize - 16 - 4];
				Array.Copy(data, 16, buff, 0, buff.Length);
				return buff;
			}
		}

		private byte[] DecompressBody(byte[] data, int startOffset, uint length, uint uncompressedLegth)
		{
			// Only the compressed bytes go to LHAHelper.Decompress, whose output becomes the body
			// that the section parsers walk.
			byte[] temp = new byte[length];
			Array.Copy(data, startOffset, temp, 0, length);

			var lha = new LHAHelper();

			return lha.Decompress(temp);
		}

		private int ParseFAVDB(byte[] data, int startIndex)
		{
			int currentIndex = startIndex;
			
			int cnt = data[currentIndex];
			currentIndex++;

			while (cnt > 0)
			{
				cnt--;
				FAVLists.Add(new FAVListInfo(this, data, ref currentIndex));
			}

			return  currentIndex;
		}

		private int ParseProgramDB(byte[] data, int startIndex)
		{
			int currentIndex = startIndex;
			// The 16-bit little-endian count; each ProgramInfo constructor advances currentIndex
			// past its own variable-length record.
			Int32 num1 = BitConverter.ToInt16(data, currentIndex);
			currentIndex += 2;
			while (num1 > 0)
			{
				num1--;
				Programs.Add(new ProgramInfo(this, data, ref currentIndex));
			}

			return currentIndex;
		}

		private int ParseTransponderDB(byte[] data, int startIndex)
		{
			int currentIndex = startIndex;
			Int32 num1 = BitConverter.ToInt16(data, currentIndex);
			currentIndex += 2;
			while (num1 > 0)
			{
				num1--;
				Transponders.Add(new TransponderInfo(this, data, ref currentIndex));
			}

			return currentIndex;
		}

		private int ParseNetDB(byte[] data, int startIndex)
		{
			int currentIndex = startIndex;

			int siblingsCount = data[currentIndex];
			currentIndex++;

			while (siblingsCount > 0)
			{
				siblingsCount--;
				// AssignNET receives currentIndex by ref and advances it past each NET record.
				AntennaInfo.AssignNET(this, data, ref currentIndex);
			}

			return currentIndex;
		}

		private int ParseAntennaDB(byte[] data, int startindex)
		{
			int currentIndex = startindex;

			int count = data[currentIndex];
			currentIndex++;

			while (count > 0)
			{
				count--;
				// Antenna records have a fixed size of 8 bytes.
				Antennas.Add(new AntennaInfo(this, data.Skip(currentIndex).Take(8).ToArray()));
				currentIndex += 8;
			}
			return currentIndex;
		}

		private void ParseConfigData(byte[] data, int startIndex)
		{
			// Bits 0 to 5 of byte 12 hold the flags; bytes 13 and 14 are not read and are written
			// back as zero.
			byte b = data[startIndex];
			TransponderNameIncluded = (b & 1) == 1;
			SkewControlIncluded = (b & 2) == 2;
			CASystemIDIncluded = (b & 4) == 4;
			TSIDIncluded = (b & 8) == 8;
			LCNIncluded = (b & 16) == 16;
			IsCompressed = (b & 32) == 32;
			
			PCountry = data[startIndex + 3];
		}

		private DateTime ParseModificationDate(byte b1, byte b2, byte b3)
		{
			// Example: a first byte of 0x85 has the high bit set and gives year offset 5 from
			// 2000; a date without the high bit throws.
			bool isValid = (b1 & 128) == 128;
			b1 &= 127;
			if (isValid)
			{
				return new DateTime(2000+b1, b2, b3);
			}			
			else 
			{
				throw new NotImplementedException("Not valid modification date parsing not implemented");
			}

		}

		private byte[] SerializeModificationDate(DateTime date)
		{
			byte[] bytes = new byte[3];
			// Inverse of ParseModificationDate; the year offset must fit in the 7 bits below the
			// validity bit.
			bytes[0] = (byte)(((date.Year - 2000) | 128));
			bytes[1] = (byte)date.Month;
			bytes[2] = (byte)date.Day;
			return bytes;
		}

		private byte[] SerializeConfigMask(bool compress)
		{
			byte[] result = new byte[4];

			result[0] = 0x0;
			result[1] = 0x0;
			result[2] = 0x0;
			result[3] = PCountry;

			result[0] |= (byte)(TransponderNameIncluded ? 1 : 0);
			result[0] |= (byte)((SkewControlIncluded ? 1 : 0) << 1);
			result[0] |= (byte)((CASystemIDIncluded ? 1 : 0) << 2);
			result[0] |= (byte)((TSIDIncluded ? 1 : 0) << 3);
			result[0] |= (byte)((LCNIncluded ? 1 : 0) << 4);
			result[0] |= (byte)((compress ? 1 : 0) << 5);
			
			return result;
		}

		private void ValidateHeader(byte[] data, byte[] header, int dataOffset)
		{
			// Compares four bytes starting at dataOffset, the length of both Header and
			// CompressedHeader.
			for (int i = 0; i < Header.Length; i++)
			{
				if (data[dataOffset + i] != header[i])
					throw new Exception("Specified file in not in NDF format");
			}
		}
	}
}

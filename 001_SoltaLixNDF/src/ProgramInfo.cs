/*
 * Represents one program record of an NDFData database. The parsing constructor reads the record
 * in a fixed order: the name, three PIDs, the video, audio and text tables, an optional CA system,
 * two attribute bytes, an optional LCN and a transponder index. It also links the program into its
 * transponder, and Serialize writes the same order back. Database-wide flags decide whether the CA
 * and LCN fields exist, so reading and writing must see the same flag values. Most properties are
 * bit views over the attributes and audioAttributes bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace SoltaLix.NDF
{
	public enum ProgramType
	{
		TV, Radio
	}

	public enum AudioTrackSettings
	{
		FixedTrack = 0,
		AutoSelectedByLang = 1
	}

	/// <summary>
	/// A two-bit value taken from bits 5 and 6 of the audio attributes byte.
	/// </summary>
	public enum StereoMode
	{
		Stereo = 0,
		Left = 1,
		Right = 2,
		Reserved = 3,
	}

	public class ProgramInfo
	{
		private ushort progId;
		private ushort pmtPid;
		private ushort pcrPid;
		private uint caSystem;
		private byte attributes;
		private byte audioAttributes;
		private ushort lcn;
		private NDFData database;
		private TransponderInfo transponder;
		private string name = String.Empty;
		private List<VideoInfo> videoInfo = new List<VideoInfo>();
		private List<AudioInfo> audioInfo = new List<AudioInfo>();
		private List<TextInfo> textInfo = new List<TextInfo>();
		private List<FAVListInfo> favLists = new List<FAVListInfo>();
		/// <summary>
		/// Created per instance and not written by Serialize, so it identifies a program only
		/// within one loaded session.
		/// </summary>
		private Guid key = Guid.NewGuid();
		
		/// <summary>
		/// Looked up in CASystemName by the low four bits of CASystem minus one.
		/// </summary>
		private static readonly Dictionary<byte, string> CASNames = new Dictionary<byte, string>()
		{
			{ 0, "VIAccess" },
			{ 1, "Seca" },
			{ 2, "Irdeto" },
			{ 3, "Nagravision 2" },
			{ 4, "Nagravision" },
			{ 5, "AlphaCrypt" },
			{ 6, "BetaCrypt" },
			{ 7, "Conax" },
			{ 8, "CryptoWorks" },
			{ 9, "NDS" },
			{ 10, "PowerVu" },
			{ 11, "SkyCrypt" },
			{ 12, "FireCrypt" },
			{ 13, "XCrypt" },
		};

		public ProgramInfo()
		{

		}

		public ProgramInfo(NDFData ndfData, byte[] data, ref Int32 currentIndex)
		{
			this.database = ndfData;

			//read program name
			byte progNameLen = data[currentIndex++];
			if (progNameLen > 1 && data[currentIndex + progNameLen - 2] == 0)
			{
				byte progNameLenExtra = data[currentIndex + progNameLen - 1];
			}
			Name = Encoding.GetEncoding("iso-8859-5").GetString(data, currentIndex, progNameLen);
			// iso-8859-5 is single-byte, so the name length equals the byte count; cutting at the
			// first NUL drops the 0 and 2 bytes that Serialize appends.
			if (Name.IndexOf('\0') >= 0) Name = Name.Remove(Name.IndexOf('\0'));
			currentIndex += progNameLen;

			//read progid, pmtPid, pcrPid
			ProgId = BitConverter.ToUInt16(data, currentIndex);
			currentIndex += 2;
			PmtPid = BitConverter.ToUInt16(data, currentIndex);
			currentIndex += 2;
			PcrPid = BitConverter.ToUInt16(data, currentIndex);
			currentIndex += 2;

			//read video, audio, text info table
			
			ReadInfo(data, ref currentIndex, VideoInfo);
			ReadInfo(data, ref currentIndex, AudioInfo);
			ReadInfo(data, ref currentIndex, TextInfo);

			// Present only when the database flag is set; otherwise caSystem stays 0, and LCN
			// below behaves the same way.
			if (this.Database.CASystemIDIncluded)
			{
				this.caSystem = BitConverter.ToUInt32(data, currentIndex);
				currentIndex += 4;
			}

			this.attributes = data[currentIndex];
			currentIndex++;

			this.audioAttributes = data[currentIndex];
			currentIndex++;

			if (this.Database.LCNIncluded)
			{
				this.lcn = BitConverter.ToUInt16(data, currentIndex);
				currentIndex += 2;
			}

			// An index into Database.Transponders, so transponders must be loaded before programs.
			Int32 transponderIndex = BitConverter.ToInt16(data, currentIndex);
			currentIndex += 2;

			this.transponder = this.Database.Transponders[transponderIndex];
			// Registers the program with its transponder; Delete removes this link.
			this.Transponder.Programs.Add(this);
			
		}

		/// <summary>
		/// newIndex is a position in the list after removal. Example: moving A to 2 in [A, B, C]
		/// gives [B, C] and then [B, C, A]. A program that is not in the list is left alone.
		/// </summary>
		public void ChangeOrder(int newIndex)
		{
			int index = Database.Programs.IndexOf(this);
			if (index == -1) return;
			Database.Programs.RemoveAt(index);
			Database.Programs.Insert(newIndex, this);
			Database.IsModified = true;
		}

		public void Delete()
		{
			// Iterates a copy, so the loop is not broken if RemoveProgram alters this program's
			// FAVLists.
			FAVLists.ToList().ForEach(list => list.RemoveProgram(this));
			Transponder.Programs.Remove(this);
			Database.Programs.Remove(this);
			Database.IsModified = true;
		}

		public byte[] Serialize()
		{
			List<byte> result = new List<byte>();
			// The length covers the name plus two trailing bytes. Example: "ABC" is written as 5,
			// A, B, C, 0, 2.
			result.Add((byte)(Name.Length + 2));
			result.AddRange(Encoding.GetEncoding("iso-8859-5").GetBytes(Name));
			result.Add(0); result.Add(2);			
			result.AddRange(BitConverter.GetBytes(ProgId));
			result.AddRange(BitConverter.GetBytes(PmtPid));
			result.AddRange(BitConverter.GetBytes(PcrPid));

			SerializePidInfo(VideoInfo, ref result);
			SerializePidInfo(AudioInfo, ref result);
			SerializePidInfo(TextInfo, ref result);
			
			if (this.Database.CASystemIDIncluded)
			{
				result.AddRange(BitConverter.GetBytes(this.CASystem));
			}

			result.Add(this.attributes);
			result.Add(this.audioAttributes);

			if (this.Database.LCNIncluded)
			{
				result.AddRange(BitConverter.GetBytes(this.LCN));
			}

			// Written as the transponder's current position, so reordering Database.Transponders
			// changes the stored index.
			result.AddRange(BitConverter.GetBytes((ushort)Database.Transponders.IndexOf(this.Transponder)));

			return result.ToArray();
		}

		/// <summary>
		/// Layout: a count byte, then every Info byte, then every Pid as two bytes; ReadInfo reads
		/// it back in the same order.
		/// </summary>
		private void SerializePidInfo<T>(List<T> collection, ref List<byte> result)
		{
			result.Add((byte)collection.Count);
			foreach (var pInfo in collection)
			{
				result.Add((pInfo as PidInfoBase).Info);
			}
			foreach (var pInfo in collection)
			{
				result.AddRange(BitConverter.GetBytes((pInfo as PidInfoBase).Pid));
			}
		}

		private void ReadInfo<T>(byte[] data, ref Int32 currentIndex, List<T> collection)
		{
			// Example: a count of 2 consumes 1 + 2 + 4 = 7 bytes, the two info bytes first and
			// then the two PIDs.
			int count = data[currentIndex++];
			
			List<byte> infoBytes = new List<byte>();
			for (int i = 0; i < count; i++)
			{
				infoBytes.Add(data[currentIndex++]);
			}
			
			for (int i = 0; i < count; i++)
			{
				// Takes the first constructor with parameters, which is the (byte, UInt16) one on
				// VideoInfo, AudioInfo and TextInfo.
				var constructor = typeof(T).GetConstructors().Where(c => c.GetParameters().Length > 0).First();
				T info = (T)constructor.Invoke(new object[] { infoBytes[i], BitConverter.ToUInt16(data, currentIndex) });
				collection.Add(info);
				currentIndex += 2;
			}
		}

		public bool IsValid
		{
			// Unencrypted programs are valid, and encrypted ones only when CASystem exceeds 0x10;
			// 0x08, for instance, is invalid.
			get { return (!Encrypted || (Encrypted && CASystem > 0x10)); }
		}

		public Guid Key
		{
			get { return key; }
		}

		public String Name
		{
			get { return name; }
			set { name = value; }
		}

		public UInt16 ProgId
		{
			get { return progId; }
			set { progId = value; }
		}

		public UInt16 PmtPid
		{
			get { return pmtPid; }
			set { pmtPid = value; }
		}

		public UInt16 PcrPid
		{
			get { return pcrPid; }
			set { pcrPid = value; }
		}

		public UInt16 LCN
		{
			get { return lcn; }
		}

		public Boolean Encrypted
		{
			// Attribute bits: 0 encrypted, 1 locked, 2 skip, 4 radio, and 5 to 7 the three update
			// locks.
			get { return (this.attributes & 1) == 1; }
		}

		public Boolean Locked
		{
			get { return (this.attributes & 2) == 2; }
			// Clears the bit, then sets it from value. Example: 0x05 set to true gives 0x07.
			set { this.attributes = (byte)(this.attributes & 0xFD | (value ? 1 : 0) << 1); }
		}

		public Boolean Skip
		{
			get { return (this.attributes & 4) == 4; }
			set { this.attributes = (byte)(this.attributes & 0xFB | (value ? 1 : 0) << 2); }
		}

		public ProgramType ProgramType
		{
			get { return ((attributes & 16) == 16) ? ProgramType.Radio : ProgramType.TV; }			
		}

		public String CASystemName
		{
			get
			{
				if (!Encrypted) return String.Empty;
				// Low nibble minus one: a nibble of 8 gives index 7, Conax, while 0 wraps to 255
				// and yields "Unknown".
				byte name = (byte)((CASystem & 0x0F) - 1);
				if (!CASNames.ContainsKey(name)) return "Unknown";
				return CASNames[name];
			}
		}

		public Boolean DoNotUpdatePIDs
		{
			get { return (this.attributes & 32) == 32; }
			set { this.attributes = (byte)(this.attributes & 0xDF | ((value ? 1 : 0) << 5)); }
		}
		public Boolean DoNotUpdateName
		{
			get { return (this.attributes & 64) == 64; }
			set { this.attributes = (byte)(this.attributes & 0xBF | ((value ? 1 : 0) << 6)); }
		}
		public Boolean DoNoUpdateServiceID
		{
			get { return (this.attributes & 128) == 128; }
			set { this.attributes = (byte)(this.attributes & 0x7F | ((value ? 1 : 0) << 7)); }
		}

		public AudioTrackSettings AudioTrackSettings
		{
			// Bit 7 of the audio attributes holds the setting. The setter keeps the other bits,
			// among them the stereo mode.
			get { return (AudioTrackSettings)Enum.Parse(typeof(AudioTrackSettings), ((this.audioAttributes & 0x80) >> 7).ToString()); }
			set { this.audioAttributes = (byte)((this.audioAttributes & 0x7F) | ((int)value << 7)); }
		}

		public StereoMode StereoMode
		{
			// Example: audio attributes of 0x40 give 2, Right.
			get { return (StereoMode)Enum.Parse(typeof(StereoMode),((this.audioAttributes & 0x60) >> 5).ToString()); }
		}

		protected UInt32 CASystem
		{
			get { return caSystem; }
		}

		public List<VideoInfo> VideoInfo
		{
			get { return videoInfo; }
		}

		public List<AudioInfo> AudioInfo
		{
			get { return audioInfo; }
		}

		public List<TextInfo> TextInfo
		{
			get { return textInfo; }
		}

		protected NDFData Database
		{
			get { return database; }
		}

		public TransponderInfo Transponder
		{
			get { return transponder; }
		}

		public List<FAVListInfo> FAVLists
		{
			get { return favLists; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}

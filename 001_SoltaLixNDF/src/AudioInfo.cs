/*
 * Describes one audio stream entry: the Info byte picks a language code from
 * LanguageInfo.Languages, and bits 0x4000 and 0x2000 of Pid mark AC3 and DTS.
 */
using System;

namespace SoltaLix.NDF
{
	public class AudioInfo : PidInfoBase
	{
		public AudioInfo() { }

		public AudioInfo(byte info, UInt16 pid) : base(info, pid) { }

		public String Language
		{
			get {
				// Info values missing from the table, such as 25, fall back to key 0xFF, "auto".
				if (!LanguageInfo.Languages.ContainsKey(this.Info)) return LanguageInfo.Languages[0xFF];
				return LanguageInfo.Languages[this.Info];
			}
		}

		public bool AC3 
		{
			get { return ((this.Pid & 0x4000) == 0x4000); }
		}

		public bool DTS
		{
			get { return ((this.Pid & 0x2000) == 0x2000); }
		}

		public override string ToString()
		{
			return base.ToString() + ", Lang=" + Language + ", AC3=" + (AC3 ? "Yes" : "No") + ", DTS=" + (DTS ? "Yes" : "No");
		}
	}
}

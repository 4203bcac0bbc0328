/*
 * Describes one text stream entry: Info picks a LanguageInfo code, falling back to key 0xFF, and
 * Pid bit 0x4000 marks a subtitle.
 */
using System;

namespace SoltaLix.NDF
{
	public class TextInfo : PidInfoBase
	{
		public TextInfo() { }

		public TextInfo(byte info, UInt16 pid) : base(info, pid) { }

		public String Language
		{
			get
			{
				if (!LanguageInfo.Languages.ContainsKey(this.Info)) return LanguageInfo.Languages[0xFF];
				return LanguageInfo.Languages[this.Info];
			}
		}

		public bool Subtitle
		{
			get { return ((this.Pid & 0x4000) == 0x4000); }
		}

		public override string ToString()
		{
			return base.ToString() + ", Lang=" + Language + ", Subtitle=" + (Subtitle ? "Yes" : "No");
		}
	}
}

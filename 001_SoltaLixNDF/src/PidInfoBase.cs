/*
 * Base for stream entries that pair a one-byte Info descriptor with a 16-bit Pid; AudioInfo and
 * TextInfo read flags from high bits of Pid.
 */
using System;

namespace SoltaLix.NDF
{
	public abstract class PidInfoBase
	{
		private byte info;
		private UInt16 pid;

		public PidInfoBase()
		{
		}

		public PidInfoBase(byte info, UInt16 pid)
		{
			Info = info;
			Pid = pid;
		}

		public Byte Info
		{
			get { return info; }
			set { info = value; }
		}
		public UInt16 Pid
		{
			get { return pid; }
			set { pid = value; }
		}

		public override string ToString()
		{
			return String.Format("{0}: Info={1}, Pid={2}", GetType().Name, Info, Pid);
		}
	}
}

/*
 * A video stream entry that adds nothing to PidInfoBase's Info and Pid.
 */
using System;

namespace SoltaLix.NDF
{
	public class VideoInfo: PidInfoBase
	{
		public VideoInfo() { }

		public VideoInfo(byte info, UInt16 pid) : base(info, pid) { }
	}
}

/*
 * Maps one-byte language indexes to short language code strings in a shared static table, which
 * AudioInfo and TextInfo query with their Info byte.
 */
using System;
using System.Collections.Generic;

namespace SoltaLix.NDF
{
	public class LanguageInfo
	{
		/// <summary>
		/// Keys are not contiguous, with gaps such as 25 and 28 to 30, so the callers check
		/// ContainsKey first and fall back to key 255, "auto"; readonly fixes only the reference,
		/// so entries added or changed at run time affect every lookup.
		/// </summary>
		public static readonly Dictionary<byte, String> Languages = new Dictionary<byte, string>()
		{
			{	0 ,	"eng"	},
			{	1 ,	"fra"	},
			{	2 ,	"swe"	},
			{	3 ,	"fin"	},
			{	4 ,	"hun"	},
			{	5 ,	"cze"	},
			{	6 ,	"ger"	},
			{	7 ,	"por"	},
			{	8 ,	"spa"	},
			{	9 ,	"ita"	},
			{	10 ,	"dan"	},
			{	11 ,	"nor"	},
			{	12 ,	"rus"	},
			{	13 ,	"ara"	},
			{	14 ,	"bul"	},
			{	15 ,	"cat"	},
			{	16 ,	"dut"	},
			{	17 ,	""		},
			{	18 ,	"gre"	},
			{	19 ,	"est"	},
			{	20 ,	"pol"	},
			{	21 ,	"rum"	},
			{	22 ,	"tur"	},
			{	23 ,	"chi"	},
			{	24 ,	"slv"	},
			{	26 ,	"afr"	},
			{	27 ,	"alb"	},
			{	31 ,	"arg"	},
			{	32 ,	"arm"	},
			{	37 ,	"aze"	},
			{	41 ,	"bel"	},
			{	42 ,	"ben"	},
			{	44 ,	"bos"	},
			{	52 ,	"cha"	},
			{	63 ,	"csb"	},
			{	70 ,	"epo"	},
			{	76 ,	"geo"	},
			{	77 ,	"gla"	},
			{	78 ,	"gle"	},
			{	87 ,	"heb"	},
			{	93 ,	"ice"	},
			{	97 ,	"ina"	},
			{	105	, "jpn"	},
			{	109	, "kaz"	},
			{	122	, "lav"	},
			{	124	, "pli"	},
			{	126	, "lit"	},
			{	129	, "ltz"	},
			{	131	, "mac"	},
			{	133	, "mao"	},
			{	138	, "mlt"	},
			{	141	, "mon"	},
			{	155	, "ori"	},
			{	161	, "fas"	},
			{	168 , "rom"	},
			{	172, "srp"	},
			{	173, "sco"	},
			{	174, "hrv"	},
			{	179, "slo"	},
			{	180, "kur"	},
			{	192, "ton"	},
			{	197, "ukr"	},
			{	202, "wel"	},
			{	255 , "auto"}
		};
	}
}

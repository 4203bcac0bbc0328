/*
 * Checks NDFData against the database NdfBuilder writes, with and without the optional fields the
 * header flags announce. Load writes a new temp file on each call and parses it. The tests then
 * read every section, save and reparse, feed damaged files, and edit channels, lists and the
 * packed bit fields of antennas, programs and transponders, asserting both the values and the
 * IsModified flag.
 */
using System;
using System.IO;
using System.Linq;
using SoltaLix.NDF;
using Xunit;

namespace SoltaLix.Tests
{
    public class NdfDataTests
    {
        private static NDFData Load(bool allFlags)
        {
            return new NDFData(new NdfBuilder(allFlags).Write());
        }

        private static string[] Names(System.Collections.Generic.IEnumerable<ProgramInfo> programs)
        {
            return programs.Select(p => p.Name).ToArray();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReadsEverySection(bool allFlags)
        {
            // With allFlags false the flags byte is 0 and the builder leaves out transponder names
            // and IDs, CA ids and LCNs, so all five Included flags follow allFlags.
            NDFData data = Load(allFlags);

            Assert.Equal(new[] { allFlags, allFlags, allFlags, allFlags, allFlags },
                new[] { data.TransponderNameIncluded, data.SkewControlIncluded, data.CASystemIDIncluded, data.TSIDIncluded, data.LCNIncluded });
            Assert.False(data.IsCompressed);
            Assert.Equal(new DateTime(2024, 5, 17), data.ModificationDate);
            Assert.Equal(new[] { "Astra", "Hotbird" }, data.Antennas.Select(a => a.Name));
            // Position 192 shows as "19.2E", while SatPositionDegree keeps the stored value, 130
            // for Hotbird.
            Assert.Equal("19.2E", data.Antennas[0].SatPositionDisplayText);
            Assert.Equal(130, data.Antennas[1].SatPositionDegree);
            // The skew bytes follow the antenna index as 7 then 9, so the vertical angle is stored
            // first.
            Assert.Equal(new byte[] { 9, 7 }, new[] { data.Antennas[0].SkewAngleH, data.Antennas[0].SkewAngleV });
            Assert.Equal(new[] { 11494, 12692, 11034 }, data.Transponders.Select(t => (int)t.Frequency));
            Assert.Equal(allFlags ? "TP B" : "", data.Transponders[1].Name);
            // The Cyrillic name, written in ISO-8859-5, reads back unchanged.
            Assert.Equal(allFlags ? "ТП C" : "", data.Transponders[2].Name);
            // The ID is the builder's frequency / 10: 12692 / 10 = 1269.
            Assert.Equal(allFlags ? 1269 : 0, data.Transponders[1].TransponderID);
            Assert.Equal(2, data.Antennas[0].Transponders.Count);
            // Each transponder links to the antenna object its antenna byte names; Astra owns the
            // two with byte 0.
            Assert.Same(data.Antennas[1], data.Transponders[2].Antenna);

            Assert.Equal(new[] { "News 24", "Pay TV", "Radio One", "Jazz FM" }, Names(data.Programs));
            Assert.Equal(new[] { ProgramType.TV, ProgramType.TV, ProgramType.Radio, ProgramType.Radio }, data.Programs.Select(p => p.ProgramType).ToArray());
            // Free channels have an empty CA name; encrypted ones read "Unknown" when the file
            // carries no CA id, and otherwise 0x03 and 0x17 give the names shown.
            Assert.Equal(new[] { "", allFlags ? "Irdeto" : "Unknown", "", allFlags ? "BetaCrypt" : "Unknown" }, data.Programs.Select(p => p.CASystemName));
            Assert.Equal(new[] { true, false, true, allFlags }, data.Programs.Select(p => p.IsValid));
            // With flags on, the builder writes the name length as the LCN, so "Radio One" gives
            // 9.
            Assert.Equal(allFlags ? 9 : 0, data.Programs[2].LCN);
            Assert.Equal(new[] { "eng", "ger" }, data.Programs[2].AudioInfo.Select(a => a.Language));
            // Language codes 0 and 6 read as eng and ger, and Jazz FM's code 250 reads as auto.
            Assert.Equal("auto", data.Programs[3].AudioInfo[0].Language);
            Assert.True(data.Programs[2].AudioInfo[0].AC3);
            Assert.Equal(0x1FF, data.Programs[0].VideoInfo[0].Pid);
            Assert.Same(data.Transponders[2], data.Programs[2].Transponder);

            Assert.Equal(new[] { "News", "Movies" }, data.FAVLists.Select(l => l.Name));
            // List entries index the whole channel table: News's radio entry 2 is Radio One, the
            // third channel, and loading links each channel back to its lists.
            Assert.Equal(new[] { "News 24", "Radio One" }, Names(data.FAVLists[0].Programs));
            Assert.Equal(new[] { "Pay TV" }, Names(data.FAVLists[1].Programs));
            Assert.Equal(new[] { "News" }, data.Programs[2].FAVLists.Select(l => l.Name));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SavedPlainFileReadsBackEqual(bool allFlags)
        {
            NdfBuilder builder = new NdfBuilder(allFlags);
            NDFData data = new NDFData(builder.Write());
            data.Programs[0].Name = "Renamed";
            string saved = Path.GetTempFileName();

            data.SaveDatabase(saved, false);

            byte[] bytes = File.ReadAllBytes(saved);
            // Bytes 4 to 7 hold the total length: 16 header bytes, the body and the 4-byte END
            // marker.
            Assert.Equal(bytes.Length, BitConverter.ToInt32(bytes, 4));
            // The last header byte, 0x2A from the builder, is written back as read.
            Assert.Equal(0x2A, bytes[15]);
            // A successful save clears IsModified.
            Assert.False(data.IsModified);
            NDFData back = new NDFData(saved);
            Assert.Equal(new[] { "Renamed", "Pay TV", "Radio One", "Jazz FM" }, Names(back.Programs));
            Assert.Equal(data.Antennas.Select(a => a.Name + a.SatPositionDegree + a.SkewAngleH), back.Antennas.Select(a => a.Name + a.SatPositionDegree + a.SkewAngleH));
            Assert.Equal(data.Transponders.Select(t => t.ToString() + t.Name + t.IDChar), back.Transponders.Select(t => t.ToString() + t.Name + t.IDChar));
            Assert.Equal(data.Programs.Select(p => p.CASystemName + p.LCN + p.AudioInfo.Count), back.Programs.Select(p => p.CASystemName + p.LCN + p.AudioInfo.Count));
            Assert.Equal(new[] { "Renamed", "Radio One" }, Names(back.FAVLists[0].Programs));
            // Save writes the body read back to the file last saved.
            data.Programs[0].Name = "News 24";
            data.SaveDatabase();
            bytes = File.ReadAllBytes(saved);
            // With the name restored, the body between the 16-byte header and END matches the
            // builder's bytes exactly, in both flag states.
            Assert.Equal(builder.Body, bytes.Skip(16).Take(bytes.Length - 20));
            // An NDFData made without a file has no name to save to.
            Assert.Equal("FileName is not specified", Assert.Throws<Exception>(() => new NDFData().SaveDatabase()).Message);
        }

        [Theory]
        [InlineData(0, "Specified file in not in NDF format")]
        [InlineData(9, "Not valid modification date parsing not implemented")]
        [InlineData(-1, "Something parsed wrong")]
        public void RejectsDamagedFile(int flippedByte, string message)
        {
            NdfBuilder builder = new NdfBuilder(true);
            // -1 leaves a byte over at the end of the body instead.
            if (flippedByte < 0) builder.Body.Add(0);
            byte[] bytes = builder.Build();
            // Byte 0 breaks the NDF tag and byte 9 the modification date; -1 keeps the header
            // intact but leaves the body a byte longer than the parse consumes.
            if (flippedByte >= 0) bytes[flippedByte] ^= 0x80;
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, bytes);

            Exception ex = Assert.ThrowsAny<Exception>(() => new NDFData(path));
            Assert.Equal(message, ex.Message);
        }

        [Fact]
        public void ChannelEdits()
        {
            NDFData data = Load(true);
            ProgramInfo radioOne = data.Programs[2];

            // Deleting removes the channel from the table and from News, clears its own list
            // links, and marks the data modified.
            radioOne.Delete();
            Assert.DoesNotContain(radioOne, data.Programs);
            Assert.DoesNotContain(radioOne, data.FAVLists[0].Programs);
            Assert.Empty(radioOne.FAVLists);
            Assert.True(data.IsModified);

            // After the delete, Programs[2] is Jazz FM, which moves to the front.
            data.ChangeProgramOrder(data.Programs[2], 0);
            Assert.Equal(new[] { "Jazz FM", "News 24", "Pay TV" }, Names(data.Programs));
            // Reordering a deleted channel does not put it back.
            radioOne.ChangeOrder(0);
            Assert.Equal(3, data.Programs.Count);

            Assert.False(data.IsDuplicate(data.Programs[1]));
            data.Programs[2].Name = "NEWS 24";
            // Names compare without case, so "NEWS 24" duplicates News 24.
            Assert.True(data.IsDuplicate(data.Programs[1]));
            data.Programs[0].Name = "news 24";
            // Jazz FM, a radio channel, renamed "news 24" is not reported as a duplicate of the
            // two TV channels.
            Assert.False(data.IsDuplicate(data.Programs[0]));
        }

        [Fact]
        public void FavouriteListEdits()
        {
            NDFData data = Load(true);
            FAVListInfo news = data.FAVLists[0];
            // Cleared first, so only the edits below can set it.
            data.IsModified = false;

            // Adding a channel already in the list returns false and changes nothing; a new one
            // returns true, is appended and links back.
            Assert.False(news.AddProgram(data.Programs[0]));
            Assert.False(data.IsModified);
            Assert.True(news.AddProgram(data.Programs[3]));
            Assert.Contains(news, data.Programs[3].FAVLists);
            Assert.True(data.IsModified);
            Assert.Equal(new[] { "News 24", "Radio One", "Jazz FM" }, Names(news.Programs));

            news.ChangeProgramOrder(data.Programs[3], 0);
            Assert.Equal(new[] { "Jazz FM", "News 24", "Radio One" }, Names(news.Programs));
            news.ChangeProgramOrder(data.Programs[1], 0);
            Assert.Equal(new[] { "Jazz FM", "News 24", "Radio One" }, Names(news.Programs));

            // The arguments are list index, current position and new position: Jazz FM goes from 0
            // to 2. Pay TV, not in the list, did not move above.
            data.ChangeProgramOrderInFAVList(0, 0, 2);
            Assert.Equal(new[] { "News 24", "Radio One", "Jazz FM" }, Names(news.Programs));

            // Moves the list to index 1, and lookups by Key still find the same objects.
            news.ChangeOrder(1);
            Assert.Equal(new[] { "Movies", "News" }, data.FAVLists.Select(l => l.Name));
            Assert.Same(news, data.GetFAVListByKey(news.Key));
            Assert.Same(data.Programs[3], news.GetProgramByKey(data.Programs[3].Key));

            // Removing clears both the list entry and the channel's back-link.
            news.RemoveProgram(data.Programs[3]);
            Assert.DoesNotContain(news, data.Programs[3].FAVLists);
            Assert.Equal(new[] { "News 24", "Radio One" }, Names(news.Programs));
        }

        [Fact]
        public void AntennaBitFields()
        {
            NDFData data = Load(true);
            AntennaInfo astra = data.Antennas[0];
            AntennaInfo hotbird = data.Antennas[1];

            // Read from the builder's packed antenna bytes: Astra 0x81, 0x0D, 0x21, 0x42 and
            // Hotbird 0x0A, 0x02, 0, 0.
            Assert.True(astra.HasSkewMotor);
            Assert.False(hotbird.HasSkewMotor);
            Assert.Equal(new byte[] { 2, 3 }, new[] { astra.DISEqC10Port, astra.DISEqC11Port });
            Assert.Equal(DISEqCMode.DISEqC_v10, astra.DISEqCMode);
            Assert.Equal(DISEqCMode.DISEqC_v11, hotbird.DISEqCMode);
            Assert.Equal(PositionerMode.Off, astra.PositionerMode);
            Assert.Equal(PositionerMode.USALS, hotbird.PositionerMode);
            Assert.Equal(LNBType.Universal, astra.LNBType);
            Assert.Equal(LNBType.Single, hotbird.LNBType);
            Assert.Equal(LNBPower.v13, astra.LNBPower);
            Assert.Equal(LNBPower.v18, hotbird.LNBPower);
            Assert.True(astra.Enable22Khz && astra.Enable12V);
            Assert.False(hotbird.Enable22Khz || hotbird.Enable12V);
            // Astra's custom frequency bytes are zero and it reads 9750/10750; Hotbird's 0x10,
            // 0x27, 0x20, 0x4E are little-endian 10000 and 20000, marked custom.
            Assert.Equal(new AntennaFrequency(9750, 10750), astra.Frequency);
            Assert.Equal(new AntennaFrequency(10000, 20000, true), hotbird.Frequency);

            // Each setter changes only its own bits: Enable12V and DISEqC10Port keep their values
            // afterwards.
            astra.DISEqC11Port = 5;
            astra.DISEqCMode = DISEqCMode.DISEqC_v10_v11;
            astra.PositionerMode = PositionerMode.Both;
            astra.LNBType = LNBType.Single;
            astra.LNBPower = LNBPower.Auto;
            astra.Enable22Khz = false;
            astra.HasSkewMotor = false;
            Assert.Equal(new byte[] { 2, 5 }, new[] { astra.DISEqC10Port, astra.DISEqC11Port });
            Assert.Equal(DISEqCMode.DISEqC_v10_v11, astra.DISEqCMode);
            Assert.Equal(PositionerMode.Both, astra.PositionerMode);
            // As a Single LNB, Astra's frequency is 9750 alone.
            Assert.Equal(new AntennaFrequency(9750), astra.Frequency);
            Assert.Equal(LNBPower.Auto, astra.LNBPower);
            Assert.False(astra.Enable22Khz);
            Assert.True(astra.Enable12V);
            // Serialize writes the changed bits back, so the first four bytes now differ from
            // those loaded.
            Assert.Equal(new byte[] { 0x0F, 0x0B, 0x41, 0x02 }, astra.Serialize().Take(4));
        }

        [Fact]
        public void ProgramAudioSettingsKeepStereoMode()
        {
            ProgramInfo radioOne = Load(true).Programs[2];

            // The builder's audio attribute byte 0xA0 reads as language-based track choice with
            // the left channel, and switching the track setting away and back must leave
            // StereoMode alone.
            Assert.Equal(AudioTrackSettings.AutoSelectedByLang, radioOne.AudioTrackSettings);
            Assert.Equal(StereoMode.Left, radioOne.StereoMode);
            radioOne.AudioTrackSettings = AudioTrackSettings.FixedTrack;
            Assert.Equal(AudioTrackSettings.FixedTrack, radioOne.AudioTrackSettings);
            radioOne.AudioTrackSettings = AudioTrackSettings.AutoSelectedByLang;
            Assert.Equal(AudioTrackSettings.AutoSelectedByLang, radioOne.AudioTrackSettings);
            Assert.Equal(StereoMode.Left, radioOne.StereoMode);
        }

        [Fact]
        public void TransponderBitFields()
        {
            NDFData data = Load(true);
            TransponderInfo a = data.Transponders[0];
            TransponderInfo b = data.Transponders[1];

            // Transponder A's byte 0x35 and B's 0x28 each carry FEQ, transmission, polarity and
            // pilot.
            Assert.Equal("3/4", a.FEQ.Value);
            Assert.Equal(Transmission.DVBS2QPSK, a.Transmission);
            Assert.Equal(Polarity.Horizontal, a.Polarity);
            Assert.True(a.Pilot);
            Assert.Equal("2/3", b.FEQ.Value);
            Assert.Equal(Transmission.GTS, b.Transmission);
            Assert.Equal(Polarity.Vertical, b.Polarity);
            Assert.False(b.Pilot);

            // On GTS, clearing Pilot leaves IDChar at the builder's 0x100; after switching to
            // DVB-S2 8PSK, Pilot reads true and clearing it zeroes IDChar.
            b.Pilot = false;
            Assert.Equal(0x100, b.IDChar);
            b.Transmission = Transmission.DVBS28PSK;
            Assert.True(b.Pilot);
            b.Pilot = false;
            Assert.Equal(0, b.IDChar);
            a.FEQ = TransponderInfo.FEQValues[9];
            a.Polarity = Polarity.CircularLeft;
            Assert.Equal("9/10", a.FEQ.ToString());
            Assert.Equal(Transmission.DVBS2QPSK, a.Transmission);
            Assert.Equal(Polarity.CircularLeft, a.Polarity);
            // ToString joins antenna name, frequency, symbol rate, FEQ and polarity.
            Assert.Equal("Astra 11494 22000 9/10 CircularLeft", a.ToString());
        }
    }
}

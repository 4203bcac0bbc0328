/*
 * Models a named favourites list of programs and keeps both sides of the link: every program added
 * or loaded also gets this list in its FAVLists. A stored list is a length byte and an ISO-8859-5
 * name, then a TV section and a radio section. Each section is a UInt16 count followed by UInt16
 * indexes into NDFData.Programs, so that list must be fully loaded before any favourites list is
 * parsed. It must also keep its order between parsing and serializing. Edits set
 * Database.IsModified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SoltaLix.NDF
{
    public class FAVListInfo
    {
        /// <summary>
        /// Generated per instance and not serialized, so a list gets a new key each time it is
        /// loaded.
        /// </summary>
        private Guid key = Guid.NewGuid();
        private string name = string.Empty;
        private List<ProgramInfo> programs = new List<ProgramInfo>();

        private NDFData database;

        public FAVListInfo()
        {
        }

        public FAVListInfo(NDFData ndfData,byte[] data, ref int currentIndex)
        {
            this.database = ndfData;
            // Name
            byte nameLength = data[currentIndex];
            currentIndex++;
            // currentIndex is advanced past the name and both sections, so the next list can be
            // read from the same array.
            Name = System.Text.Encoding.GetEncoding("iso-8859-5").GetString(data, currentIndex, nameLength);
            currentIndex += nameLength;

            // TV
            LoadChannels(data, ref currentIndex);
            // Radio
            LoadChannels(data, ref currentIndex);
        }

        public bool AddProgram(ProgramInfo program)
        {
            if (!ContainsProgram(program))
            {
                Programs.Add(program);
                program.FAVLists.Add(this);

                Database.IsModified = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// newIndex counts positions after the removal: moving A in [A, B, C] to 2 gives [B, C, A].
        /// </summary>
        public void ChangeProgramOrder(ProgramInfo program, int newIndex)
        {
            if (!ContainsProgram(program))
                return;

            // move
            int oldIndex = Programs.IndexOf(program);
            Programs.RemoveAt(oldIndex);
            Programs.Insert(newIndex, program);

            this.Database.IsModified = true;
        }

        public void ChangeOrder(int newIndex)
        {
            int oldindex = Database.FAVLists.IndexOf(this);
            // Leaves the order alone, without marking the database modified, when this list is not
            // registered or already sits at newIndex.
            if(oldindex == -1 || oldindex == newIndex)
                return;

            Database.FAVLists.RemoveAt(oldindex);
            Database.FAVLists.Insert(newIndex, this);

            this.Database.IsModified = true;
        }

        public Guid Key
        {
            get { return this.key; }
        }

        public void RemoveProgram(ProgramInfo program)
        {
            int index = Programs.IndexOf(program);
            if (index != -1)
            {
                Programs.RemoveAt(index);
            }
            if (program.FAVLists.Contains(this))
            {
                program.FAVLists.Remove(this);
            }
            // Set even when the program was in neither list.
            Database.IsModified = true;
        }

        public ProgramInfo GetProgramByKey(Guid key)
        {
            return this.Programs.Where(p => p.Key == key).FirstOrDefault();
        }

        public bool ContainsProgram(ProgramInfo program)
        {
            return Programs.IndexOf(program) > -1;
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        protected NDFData Database
        {
            get { return this.database; }
        }

        public List<ProgramInfo> Programs
        {
            get { return programs; }
        }

        /// <summary>
        /// Writes the layout the byte-array constructor reads. Programs are written grouped by
        /// type, TV first, so a reload can change their order, and programs whose type is neither
        /// TV nor Radio are not written.
        /// </summary>
        public byte[] Serialize()
        {
            List<byte> result = new List<byte>();
            // length + name
            result.Add((byte)this.Name.Length);
            result.AddRange(System.Text.Encoding.GetEncoding("iso-8859-5").GetBytes(this.Name));
            // TV list
            SerializeChannels(this.Programs.Where(prog => prog.ProgramType == ProgramType.TV), ref result);
            // RADIO list
            SerializeChannels(this.Programs.Where(prog => prog.ProgramType == ProgramType.Radio), ref result);

            return result.ToArray();
        }

        private void SerializeChannels(IEnumerable<ProgramInfo> collection, ref List<byte> result)
        {
            // Count
            result.AddRange(BitConverter.GetBytes((ushort)collection.Count()));
            // channels
            foreach (ProgramInfo program in collection)
            {
                // A program missing from Database.Programs gives IndexOf -1, which the ushort cast
                // writes as 65535.
                result.AddRange(BitConverter.GetBytes((ushort)this.Database.Programs.IndexOf(program)));
            }
        }

        private void LoadChannels(byte[] data, ref int currentIndex)
        {
            int countProgram = BitConverter.ToUInt16(data, currentIndex);
            currentIndex += 2;
            // Each index is resolved against Database.Programs; an index past its end makes the
            // indexer throw partway through, after the earlier programs have already been added
            // and linked.
            while (countProgram > 0)
            {
                countProgram--;
                //indis
                UInt16 indis = BitConverter.ToUInt16(data, currentIndex);
                ProgramInfo program = this.Database.Programs[indis];
                Programs.Add(program);
                program.FAVLists.Add(this);
                currentIndex += 2;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}: programs count {1}", Name, this.Programs.Count);
        }
    }
}

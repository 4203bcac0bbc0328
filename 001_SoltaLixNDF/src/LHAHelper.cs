/*
 * Compresses and decompresses NDF payloads by running an lha.exe copied out of this assembly's
 * embedded resources. The payload is handled as an LZH archive whose header bytes differ from what
 * the archiver reads and writes. Decompress edits the header before extracting, and Compress
 * reverses those edits on the archiver's output; both recompute the header checksum afterwards.
 * Each call works in its own temp directory holding the archiver, the input and the output, and
 * deletes it whether the call succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SoltaLix.NDF
{
    public class LHAHelper
    {
        const string ArchiverName = "lha.exe";
        const string TempArchiveName = "CNDF.lzh";
        const string DecompressParams = "x CNDF.lzh";
        const string CompressParams = "a CNDF.lzh data -o5 -0";

        public LHAHelper()
        {
        }

        public byte[] Decompress(byte[] data)
        {
            string tmpDir = GetTempDirectory();
            byte[] ndfData = null;
            try
            {
                UnpackArchiver(tmpDir);
                CreateTemporaryValidLZHArchive(tmpDir, data);
                ndfData = DecompressInternal(tmpDir);
            }
            catch (Exception ex)
            {
                // Removes the temp directory before rethrowing; the finally block checks Exists,
                // so the directory is not deleted twice.
                Directory.Delete(tmpDir, true);
                throw ex;
            }
            finally
            {
                if (Directory.Exists(tmpDir))
                    Directory.Delete(tmpDir, true);
            }
            return ndfData;
        }

        public byte[] Compress(byte[] data)
        {
            string tmpDir = GetTempDirectory();
            byte[] ndfData = null;
            try
            {
                UnpackArchiver(tmpDir);
                CreateTemporaryDataFile(tmpDir, data);
                ndfData = CompressInternal(tmpDir);
            }
            catch (Exception ex)
            {
                Directory.Delete(tmpDir, true);
                throw ex;
            }
            finally
            {
                if (Directory.Exists(tmpDir))
                    Directory.Delete(tmpDir, true);
            }
            return ndfData;
        }

        private byte[] CompressInternal(string tempDir)
        {
            // RUN LHA
            using (Process lha = new Process())
            {
                lha.StartInfo.Arguments = CompressParams;
                lha.StartInfo.FileName = Path.Combine(tempDir, ArchiverName);
                lha.StartInfo.WorkingDirectory = tempDir;
                lha.StartInfo.CreateNoWindow = true;
                lha.StartInfo.RedirectStandardOutput = true;
                lha.StartInfo.UseShellExecute = false;
                lha.Start();
                // Draining the redirected output before WaitForExit keeps the child process from
                // blocking on a full pipe.
                lha.StandardOutput.ReadToEnd();
                lha.WaitForExit();
                if (lha.ExitCode != 0)
                    throw new Exception("Compression Error");
            }

            // GET PACKED NDF FILE
            List<byte> result = File.ReadAllBytes(Path.Combine(tempDir, TempArchiveName)).ToList();
            // Reverses the edits made in CreateTemporaryValidLZHArchive: byte 0 drops by 4 as four
            // bytes are removed at index 22, and byte 21 is cleared. The checksum is then
            // recomputed over the shorter span.
            result[0] -= 4;
            // remove lharc header
            result[21] = 0;
            result.RemoveAt(22);
            result.RemoveAt(22);
            result.RemoveAt(22);
            result.RemoveAt(22);
            FixCRC(result);
            return result.ToArray();
        }

        private void CreateTemporaryDataFile(string tempDir, byte[] data)
        {
            using (FileStream fs = File.Create(Path.Combine(tempDir, "data")))
            {
                fs.Write(data, 0, data.Length);
            }
        }

        private string GetTempDirectory()
        {
            // A GUID in the name keeps concurrent calls from sharing a directory.
            string dir = Path.Combine(Path.GetTempPath(), "NDF-" + Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        private void UnpackArchiver(string tempDir)
        {
            using (var stream = System.Reflection.Assembly.GetAssembly(typeof(LHAHelper)).GetManifestResourceStream("SoltaLix.NDF.Resources.lha.exe"))
            using (FileStream lha = File.Create(Path.Combine(tempDir, ArchiverName)))
            {
                byte[] buffer = new byte[16384];
                int count;
                // Copies the resource in 16 KB chunks and stops after the first read that returns
                // less than a full buffer.
                do
                {
                    count = stream.Read(buffer, 0, 16384);
                    lha.Write(buffer, 0, count);
                } while (count >= 16384);
            }
        }

        private void CreateTemporaryValidLZHArchive(string tempDir, byte[] data)
        {
            List<byte> contentList = new List<byte>(data);
            // fix lharc header
            contentList[0] += 1;
            contentList[21] = 1;
            contentList.Insert(22, 0x41);
            // Must run after the edits, since both the summed bytes and the length of the span
            // have changed.
            FixCRC(contentList);
            // write to disk
            using (FileStream archive = File.Create(Path.Combine(tempDir, TempArchiveName)))
            {
                archive.Write(contentList.ToArray(), 0, contentList.Count);
            }
        }

        /// <summary>
        /// The header checksum byte at index 1 is the byte sum of the data[0] bytes that start at
        /// index 2, indexes 2 through data[0]+1, wrapping modulo 256.
        /// </summary>
        private void FixCRC(List<byte> data)
        {
            //crc code
            byte sum = 0;
            for (int i = 2; i < data[0] + 2; i++)
            {
                sum += data[i];
            }
            data[1] = sum;
        }

        /// <summary>
        /// Extracts CNDF.lzh in the temp directory and returns the bytes of the file named A that
        /// it produces; a non-zero exit code or a missing file throws.
        /// </summary>
        private byte[] DecompressInternal(string tempDir)
        {
            // RUN LHA
            using (Process lha = new Process())
            {
                lha.StartInfo.Arguments = DecompressParams;
                lha.StartInfo.FileName = Path.Combine(tempDir, ArchiverName);
                lha.StartInfo.WorkingDirectory = tempDir;
                lha.StartInfo.CreateNoWindow = true;
                lha.StartInfo.RedirectStandardOutput = true;
                lha.StartInfo.UseShellExecute = false;
                lha.Start();
                lha.StandardOutput.ReadToEnd();
                lha.WaitForExit();
                if (lha.ExitCode != 0)
                    throw new Exception("Decompression error");
            }

            // GET UNPACKED NDF FILE
            return File.ReadAllBytes(Path.Combine(tempDir, "A"));
        }
    }
}

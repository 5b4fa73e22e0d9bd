using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Server
{
    public static class Packer
    {
        #region Constants
        public const int DATA_OFFSET = 0;
        public const int HEADER_LEN = 0;
        public const int TARGET_LEN = 1;
        public const int MCU_LEN = 1;
        public const int FBUFF_OFFSET_LEN = 4;
        public const int TARGET_OFFSET_LEN = 4;
        public const int MAJOR_VERSION_LEN = 1;
        public const int MINOR_VERSION_LEN = 1;
        public const int PATCH_VERSION_LEN = 1;
        public const int FW_SIZE_LEN = 4;
        public const int SUBHEADER_LEN = TARGET_LEN + MCU_LEN + FBUFF_OFFSET_LEN + TARGET_OFFSET_LEN + + MAJOR_VERSION_LEN + MINOR_VERSION_LEN + PATCH_VERSION_LEN + FW_SIZE_LEN;
        public const int CRC_LEN = 4;
        private const int HEADER_SIZE_INDEX = 0;
        #endregion
        public static Byte[] Decrypt_rks_fie(string input_rks_file, string password = "")
        {
            SharpAESCrypt.SharpAESCrypt.Decrypt(password, input_rks_file, @"C:\RenbeLio\Robotools\Project\Files\Temp\rk_decrypt_file.text", false, SharpAESCrypt.ProgressReportingMode.RaiseCompletedEvent);
            BinaryReader Reader = new BinaryReader(File.Open(@"C:\RenbeLio\Robotools\Project\Files\Temp\rk_decrypt_file.text", FileMode.Open, FileAccess.Read, FileShare.None));
            Reader.BaseStream.Position = DATA_OFFSET;
            Byte[] data = Reader.ReadBytes((int)(Reader.BaseStream.Length));
            Reader.Close();
            File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\rk_decrypt_file.text");
            if (password == "")
                return data;
            return data;
        }
        public static void Packer_rks_file(List<GlobalVariables.PackerFile> packer_files, string output_rks_file, string output_rks_file_name, string password)
        {
            try
            {
                File.Delete(output_rks_file);
                int amount_of_files = packer_files.Count;
                string date = (DateTime.Now.Date).ToString();
                List<char> header = new List<char>();
                header.Add(' ');
                header.Add(' ');
                header.AddRange("MTD".ToCharArray());
                header.Add(' ');
                header.Add(date[6]);
                header.Add(date[7]);
                header.Add(date[8]);
                header.Add(date[9]);
                header.Add(date[3]);
                header.Add(date[4]);
                header.Add(date[0]);
                header.Add(date[1]);
                header.Add(' ');
                header.AddRange(output_rks_file_name.ToCharArray());
                header.Add(' ');
                header.Add('1');
                header.Add(' ');
                header.Add(' ');
                header.Add(Convert.ToChar(amount_of_files));
                header[0] = Convert.ToChar(header.Count());
                File.AppendAllText(output_rks_file, string.Join("", header.ToArray()));
                foreach (GlobalVariables.PackerFile pak_file in packer_files)
                {
                    if (pak_file.Bin_file.Contains(".hex"))
                    {
                        System.IO.File.Copy(pak_file.Bin_file, @"C:\RenbeLio\Robotools\Project\Files\Temp\" + System.IO.Path.GetFileName(pak_file.Bin_file), true);
                        pak_file.Bin_file = @"C:\RenbeLio\Robotools\Project\Files\Temp\" + System.IO.Path.GetFileName(pak_file.Bin_file);
                        Convert_hex_file_to_bin_file(pak_file.Bin_file);
                        string new_bin_file = Path.ChangeExtension(pak_file.Bin_file, null) + ".bin";
                        pak_file.Bin_file = new_bin_file;
                    }
                    uint crc = 0;
                    RkSoftwareProgrammerCrc Crc = new RkSoftwareProgrammerCrc(0x04c11db7, 0xffffffff);
                    List<byte> single_file_data = new List<byte>();
                    long size_of_bin_file = new System.IO.FileInfo(pak_file.Bin_file).Length;
                    BinaryReader bin_reader = new BinaryReader(File.Open(pak_file.Bin_file, FileMode.Open, FileAccess.Read, FileShare.None));
                    bin_reader.BaseStream.Position = DATA_OFFSET;
                    Byte[] fw_data = bin_reader.ReadBytes((int)(bin_reader.BaseStream.Length));
                    bin_reader.Close();
                    List<Int32> crc_data = new List<Int32>(fw_data.Length / 4);
                    int index = 0;
                    crc = Crc.Crc_compute(fw_data, ref index, ref crc_data, "stm32fast", "big");
                    single_file_data.Add((Byte)pak_file.Target.GetHashCode());
                    single_file_data.Add(1);
                    Byte[] bytes = BitConverter.GetBytes(pak_file.Fbuff_offset);
                    single_file_data.Add(bytes[0]);
                    single_file_data.Add(bytes[1]);
                    single_file_data.Add(bytes[2]);
                    single_file_data.Add(bytes[3]);
                    bytes = BitConverter.GetBytes(pak_file.Target_offset);
                    single_file_data.Add(bytes[0]);
                    single_file_data.Add(bytes[1]);
                    single_file_data.Add(bytes[2]);
                    single_file_data.Add(bytes[3]);
                    single_file_data.Add(Convert.ToByte(pak_file.Version_major));
                    single_file_data.Add(Convert.ToByte(pak_file.Version_minor));
                    single_file_data.Add(Convert.ToByte(pak_file.Version_patch));
                    bytes = BitConverter.GetBytes((int)size_of_bin_file);
                    single_file_data.Add(bytes[0]);
                    single_file_data.Add(bytes[1]);
                    single_file_data.Add(bytes[2]);
                    single_file_data.Add(bytes[3]);
                    single_file_data.AddRange(fw_data);
                    bytes = BitConverter.GetBytes(crc);
                    single_file_data.Add(bytes[0]);
                    single_file_data.Add(bytes[1]);
                    single_file_data.Add(bytes[2]);
                    single_file_data.Add(bytes[3]);
                    GlobalFunctions.Append_all_bytes(output_rks_file, single_file_data.ToArray());
                }
            }
            catch (Exception Ex)
            {
                Manager.Catch_exception(Ex);
            }
        }
        public class Fw_file
        {
            public int target;
            public int STM32;
            public int fbuff_offset;
            public int target_offset;
            public int major;
            public int minor;
            public int patch;
            public int size;
            public int start_addr;
            public uint crc;

            public Fw_file() { }
        }
        public static List<Packer.Fw_file> Unpack_fw_info(byte[] rks_file_data)
        {
            if (rks_file_data.Length <= HEADER_SIZE_INDEX)
                throw new InvalidDataException("Bundle data is too short to contain a header.");
            int header_len = rks_file_data[HEADER_SIZE_INDEX];
            if (header_len < 1 || header_len > rks_file_data.Length)
                throw new InvalidDataException("Bundle header length is out of range.");
            int tot_files = rks_file_data[header_len - 1];
            List<Fw_file> files = new List<Fw_file>();
            int index = header_len;
            for (int cnt = 0; cnt < tot_files; cnt++)
            {
                if (index > rks_file_data.Length - SUBHEADER_LEN)
                    throw new InvalidDataException("Bundle image header exceeds the bundle data.");
                Fw_file file = new Fw_file();
                file.target = rks_file_data[index];
                index++;
                file.STM32 = rks_file_data[index];
                index++;
                file.fbuff_offset = BitConverter.ToInt32(rks_file_data.Skip(index).Take(index + 4 - index).ToArray(), 0);
                index += 4;
                file.target_offset = BitConverter.ToInt32(rks_file_data.Skip(index).Take(index + 4 - index).ToArray(), 0);
                index += 4;
                file.major = rks_file_data[index];
                index++;
                file.minor = rks_file_data[index];
                index++;
                file.patch = rks_file_data[index];
                index++;
                file.size = BitConverter.ToInt32(rks_file_data.Skip(index).Take(index + 4 - index).ToArray(), 0);
                index += 4;
                if (file.size < 0 || file.size > rks_file_data.Length - index - CRC_LEN)
                    throw new InvalidDataException("Bundle image size exceeds the bundle data.");
                file.start_addr = index;
                index += file.size;
                file.crc = (uint)BitConverter.ToInt32(rks_file_data.Skip(index).Take(index + 4 - index).ToArray(), 0);
                index += 4;
                files.Add(file);
            }
            return files;
        }
        public static void Convert_hex_file_to_bin_file(string file_path)
        {
            try
            {
                System.Diagnostics.Process Process_hex2bin = new System.Diagnostics.Process();
                string hex2bin_path = @"C:\RenbeLio\Robotools\Project\Files\\hex2bin.exe";
                Process_hex2bin.StartInfo.FileName = hex2bin_path;
                Process_hex2bin.StartInfo.Arguments = " " + "\"" + file_path + "\"";
                Process_hex2bin.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                Process_hex2bin.Start();
                Process_hex2bin.WaitForExit();
            }
            catch (Exception Ex)
            {
                Manager.Catch_exception(Ex);
            }
        }
    }
}

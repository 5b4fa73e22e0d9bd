using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Server
{
    public static class GlobalFunctions
    {
        // The robot's dates count seconds from the Unix epoch.
        private static readonly DateTime Robot_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Frame checksum: one's complement of the 8-bit sum of bytes 0 .. length-2 (the checksum is the last byte).
        /// </summary>
        public static byte Check_sum(byte[] packet, int length)
        {
            return (byte)RkSoftwareProgrammerCrc.Encode(0, packet.Take(length - 1).ToList());
        }

        // Multi-byte fields are big-endian (high byte first) in both directions.
        public static ushort Convert_byte_array_to_ushort_value(byte[] array, int start_index = 0)
        {
            return (ushort)(array[start_index] << 8 | array[start_index + 1]);
        }

        public static long Convert_byte_array_to_slong_value(byte[] array, int start_index)
        {
            return (int)Convert_byte_array_to_ulong_value(array, start_index);
        }

        public static long Convert_byte_array_to_ulong_value(byte[] array, int start_index)
        {
            return (uint)(array[start_index] << 24 | array[start_index + 1] << 16 | array[start_index + 2] << 8 | array[start_index + 3]);
        }

        public static int Convert_ulong_to_slong(long value)
        {
            return (int)(uint)value;
        }

        public static short Convert_ushort_to_short(ushort value)
        {
            return (short)value;
        }

        public static sbyte Convert_ubyte_to_sbyte(byte value)
        {
            return (sbyte)value;
        }

        public static byte[] Convert_short_value_to_byte_array(short value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        public static byte[] Convert_long_value_to_byte_array(uint value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        public static string Convert_date_robot_to_pc(long date)
        {
            return Robot_epoch.AddSeconds(date).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        public static string Convert_time_minutes_robot_to_pc(long minutes)
        {
            var time = TimeSpan.FromMinutes(minutes);
            return ((int)time.TotalHours).ToString("00") + ":" + time.Minutes.ToString("00");
        }

        // The RC mow-cycle interval is kept in hours.
        public static string Convert_mow_cycle_interval_robot_to_pc(int value)
        {
            return value % 24 == 0 ? value / 24 + " days" : value + " hours";
        }

        /// <summary>
        /// The cached EEPROM value of a parameter id (its default with get_default), -1 when the robot did not send it.
        /// </summary>
        public static long Get_eeprom_value_by_id(int id, List<GlobalVariables.APIEepromParameterType> eeprom_values = null, bool get_default = false)
        {
            var parameter = (eeprom_values ?? GlobalVariables.Eeprom_param_values)?.Find(item => item.Parameter_id == id);
            if (parameter == null)
                return -1;
            return get_default ? parameter.Parameter_default_value : parameter.Parameter_value;
        }

        public static DataTable Get_table_with_columns(string[] columns)
        {
            var table = new DataTable();
            foreach (var column in columns)
                table.Columns.Add(column);
            return table;
        }

        public static string Convert_enum_item_to_string(string enum_item)
        {
            return enum_item.Replace('_', ' ');
        }

        // The database complex string: items separated by ';', each "a,b,c=x,y,z" pairs range1[k] with range2[k].
        public static string Convert_db_complex_list_to_string(List<GlobalVariables.DBComplexStringParse> list)
        {
            return string.Join(";", list.Select(item => string.Join(",", item.range1) + "=" + string.Join(",", item.range2)));
        }

        public static List<GlobalVariables.DBComplexStringParse> Convert_db_complex_string_to_list(string text)
        {
            var list = new List<GlobalVariables.DBComplexStringParse>();
            foreach (var item in (text ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var sides = item.Split('=');
                var parse = new GlobalVariables.DBComplexStringParse();
                parse.range1.AddRange(Convert_db_string_format_to_List_int(sides[0]));
                if (sides.Length > 1)
                    parse.range2.AddRange(Convert_db_string_format_to_List_int(sides[1]));
                list.Add(parse);
            }
            return list;
        }

        public static List<int> Convert_db_string_format_to_List_int(string text)
        {
            return Convert_db_string_format_to_List(text).Select(item => int.Parse(item, CultureInfo.InvariantCulture)).ToList();
        }

        public static List<string> Convert_db_string_format_to_List(string text)
        {
            return (text ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item.Trim()).ToList();
        }

        public static void Append_all_bytes(string path, byte[] bytes)
        {
            using (var stream = new FileStream(path, FileMode.Append))
                stream.Write(bytes, 0, bytes.Length);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;

namespace Server
{
    public static class GlobalFunctions
    {
        public static byte Check_sum(byte[] packet, int length)
        {
            throw new NotImplementedException();
        }
        public static ushort Convert_byte_array_to_ushort_value(byte[] array, int start_index = 0)
        {
            throw new NotImplementedException();
        }
        public static long Convert_byte_array_to_slong_value(byte[] array, int start_index)
        {
            throw new NotImplementedException();
        }
        public static long Convert_byte_array_to_ulong_value(byte[] array, int start_index)
        {
            throw new NotImplementedException();
        }
        public static int Convert_ulong_to_slong(long value)
        {
            throw new NotImplementedException();
        }
        public static short Convert_ushort_to_short(ushort value)
        {
            throw new NotImplementedException();
        }
        public static sbyte Convert_ubyte_to_sbyte(byte value)
        {
            throw new NotImplementedException();
        }
        public static byte[] Convert_short_value_to_byte_array(short value)
        {
            throw new NotImplementedException();
        }
        public static byte[] Convert_long_value_to_byte_array(uint value)
        {
            throw new NotImplementedException();
        }
        public static string Convert_date_robot_to_pc(long date)
        {
            throw new NotImplementedException();
        }
        public static string Convert_time_minutes_robot_to_pc(long minutes)
        {
            throw new NotImplementedException();
        }
        public static string Convert_mow_cycle_interval_robot_to_pc(int value)
        {
            throw new NotImplementedException();
        }
        public static long Get_eeprom_value_by_id(int id, List<GlobalVariables.APIEepromParameterType> eeprom_values = null, bool get_default = false)
        {
            throw new NotImplementedException();
        }
        public static DataTable Get_table_with_columns(string[] columns)
        {
            throw new NotImplementedException();
        }
        public static string Convert_enum_item_to_string(string enum_item)
        {
            throw new NotImplementedException();
        }
        public static string Convert_db_complex_list_to_string(List<GlobalVariables.DBComplexStringParse> list)
        {
            throw new NotImplementedException();
        }
        public static List<GlobalVariables.DBComplexStringParse> Convert_db_complex_string_to_list(string text)
        {
            throw new NotImplementedException();
        }
        public static List<int> Convert_db_string_format_to_List_int(string text)
        {
            throw new NotImplementedException();
        }
        public static List<string> Convert_db_string_format_to_List(string text)
        {
            throw new NotImplementedException();
        }
        public static void Append_all_bytes(string path, byte[] bytes)
        {
            throw new NotImplementedException();
        }
    }
}

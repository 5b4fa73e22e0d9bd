using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Jobs 10 (Excel), 20 (robot settings files), 22 (dealer info), 26 (log, zip and file utilities) and 27 (name and enum
    /// catalogues) through Manager. The library's Windows paths (C:\RenbeLio\...\Temp\name) are single file names in the
    /// working directory under Mono (NOTES.md).
    /// </summary>
    [Collection("Stand-ins")]
    public class FileJobsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "files-" + Guid.NewGuid().ToString("N"));

        public FileJobsTests() => Directory.CreateDirectory(dir);

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The file a save wrote under Application_local_folder_path + folder: "serial - yyyy.MM.dd_HH.mm.ss.csv".</summary>
        private static string Saved(string folder, DateTime from)
        {
            string prefix = Manager.Application_local_folder_path + folder + Manager.Get_robot_info().Robot_serial_number + " - ";
            for (var t = from.AddSeconds(-1); t <= DateTime.Now.AddSeconds(1); t = t.AddSeconds(1))
                if (File.Exists(prefix + t.ToString("yyyy.MM.dd_HH.mm.ss") + ".csv"))
                    return prefix + t.ToString("yyyy.MM.dd_HH.mm.ss") + ".csv";
            return null;
        }

        private static DataTable Table()
        {
            var table = new DataTable();
            table.Columns.Add("Key");
            table.Columns.Add("English");
            table.Columns.Add("Count", typeof(int));
            table.Rows.Add("start", "Start the robot", 3);
            table.Rows.Add("stop", "Stop: now", -1);
            return table;
        }

        // ---------------------------------------------------------------- 10: Excel

        [Fact]
        public void Excel_export_is_imported_back_as_the_language_table()
        {
            Assert.True(Manager.Export_to_excel(Table(), "Translations", dir, "words"));
            using (var imported = new Published<LanguageTableEvent>())
            {
                Manager.Import_from_excel(dir + @"\words.xlsx", "Translations");

                DataTable back = imported.Last(timeout_ms: 5000)?.Translations;
                Assert.Equal(new[] { "Key", "English", "Count" }, back.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(new[] { "start|Start the robot|3", "stop|Stop: now|-1" },
                    back.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(Convert.ToString))));
            }
            File.Delete(dir + @"\words.xlsx");
        }

        [Fact]
        public void Excel_import_of_a_sheet_the_file_lacks_publishes_no_table()
        {
            Assert.True(Manager.Export_to_excel(Table(), "Translations", dir, "words"));
            using (var imported = new Published<LanguageTableEvent>())
            {
                Manager.Import_from_excel(dir + @"\words.xlsx", "Other");
                Assert.Null(imported.Last(timeout_ms: 1000));
            }
            File.Delete(dir + @"\words.xlsx");
        }

        // ---------------------------------------------------------------- 20: robot settings to and from file

        [Fact]
        public void Robot_settings_are_saved_to_files_and_loaded_back_into_the_robot()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            Assert.True(Manager.Set_robot_eeprom_param(12, 111, wait_for_ack: true), "set 12");
            Assert.True(Manager.Get_robot_eeprom_parameters(false, 10, 14), "get 10..14");
            User_settings_dictionary.Add(new UserSettingType { Param_index = 12, Param_name = "Setting 12" });
            try
            {
                var start = DateTime.Now;
                Assert.True(Manager.Save_robot_eeprom_to_file(), "eeprom file");
                Assert.True(Manager.Save_user_setting(), "user setting");   // takes the robot's values into the user settings
                Assert.True(Manager.Save_robot_setting(), "settings file");

                string eeprom = Saved(@"Temp\", start), settings = Saved(@"User Settings\", start);
                Assert.Contains(File.ReadAllLines(eeprom), line => line.StartsWith("12,") && line.EndsWith(",111"));  // id, name, default, value
                Assert.Equal("12,Setting 12,111" + Environment.NewLine, File.ReadAllText(settings));

                // On Windows the file is in the User Settings folder, which the list reads; under Mono its Windows name is a
                // file beside that folder (the name the list hands back), so the folder gets a copy of it.
                string folder = Manager.Application_local_folder_path + @"User Settings\";
                foreach (string old in Directory.GetFiles(folder))
                    File.Delete(old);
                string name = settings.Substring(folder.Length);
                File.Copy(settings, Path.Combine(folder, name));
                File.Delete(eeprom);

                Assert.Equal(name.Replace(".csv", ""), Manager.Get_robot_settings_List(get_dates_only: false).Keys.Single());
                Assert.True(Manager.Set_robot_eeprom_param(12, 222, wait_for_ack: true));
                using (var loaded = new Published<LoadSettingsResultEvent>())
                {
                    Manager.Load_robot_settings();   // the last settings file of this robot
                    Assert.True(loaded.Last().Success);
                }
                Assert.Equal(111, Manager.Get_robot_eeprom_parameter_value_by_index(12));
                File.Delete(settings);
            }
            finally
            {
                User_settings_dictionary.RemoveAll(s => s.Param_index == 12);
                foreach (string file in Directory.GetFiles(Manager.Application_local_folder_path + @"User Settings\"))
                    File.Delete(file);
            }
        }

        [Fact]
        public void Loading_robot_settings_from_a_missing_file_reports_failure()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            using (var loaded = new Published<LoadSettingsResultEvent>())
            {
                Manager.Load_robot_settings(Path.Combine(dir, "none.csv"));
                Assert.False(loaded.Last().Success);
            }
        }

        public class Settings_holder
        {
            public SerializableStringDictionary Options { get; set; }
            public string After { get; set; }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(2)]
        public void A_string_dictionary_member_reads_back_from_xml_with_the_member_after_it(int count)
        {
            var holder = new Settings_holder { Options = new SerializableStringDictionary(), After = "end" };
            for (int i = 0; i < count; i++)
                holder.Options["k" + i] = "v" + i;
            var xml = new XmlSerializer(typeof(Settings_holder));
            var text = new StringWriter();
            xml.Serialize(text, holder);

            var back = (Settings_holder)xml.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(count, back.Options.Count);
            Assert.Equal(count == 0 ? null : "v1", back.Options["k1"]);
            Assert.Equal("end", back.After);
        }

        // ---------------------------------------------------------------- 22: dealer info

        [Fact]
        public void Dealer_logo_is_kept_in_the_company_settings_and_returned()
        {
            string name = "logo-" + Guid.NewGuid().ToString("N") + ".png";
            string logo = Write(name, "first"), other = Write(Path.Combine("other", name), "second");
            string copy = Manager.Application_local_folder_path + @"Company Settings\" + name;
            try
            {
                Manager.Set_dealer_info(DealerDetails.Logo, logo);
                Assert.Equal(logo, Manager.Get_dealer_info().Logo_image_path);
                Assert.Equal("first", File.ReadAllText(copy));

                Manager.Set_dealer_info(DealerDetails.Logo, other);   // a logo of the same name: the kept copy stays
                Assert.Equal(other, Manager.Get_dealer_info().Logo_image_path);
                Assert.Equal("first", File.ReadAllText(copy));
            }
            finally
            {
                File.Delete(copy);
            }
        }

        // ---------------------------------------------------------------- 26: log, zip and file utilities

        [Fact]
        public void Log_line_old_logs_zip_move_and_delete_all_do_their_file_work()
        {
            string line = "job 26 " + Guid.NewGuid().ToString("N");
            Manager.Add_line_to_log_file("Test", line);
            string logs = Path.GetFullPath(Manager.Application_local_folder_path + @"Logs\");
            Assert.True(StandIns.Wait_until(() => Directory.GetFiles(Environment.CurrentDirectory)
                .Any(f => f.StartsWith(logs) && File.ReadAllText(f).Contains(": Test: " + line + ".")), 2000), "line not in the log");

            string old_log = Write(Path.Combine("logs", "old.txt"), "old"), new_log = Write(Path.Combine("logs", "new.txt"), "new");
            File.SetCreationTime(old_log, DateTime.Now.AddDays(-10));
            File.SetLastWriteTime(old_log, DateTime.Now.AddDays(-10)); // Mono reports the older of the file's times as its creation time
            Manager.Delete_old_log_file(Path.Combine(dir, "logs"), 7);
            Assert.False(File.Exists(old_log));
            Assert.True(File.Exists(new_log));

            Write(Path.Combine("packed", "a.txt"), "alpha");
            ZipFile.CreateFromDirectory(Path.Combine(dir, "packed"), Path.Combine(dir, "a.zip"));
            Manager.Extract_zip_file(Path.Combine(dir, "a.zip"), Path.Combine(dir, "unpacked"));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "unpacked", "a.txt")));

            Manager.Move_File(Path.Combine(dir, "unpacked", "a.txt"), Path.Combine(dir, "b.txt"), true);
            Assert.False(File.Exists(Path.Combine(dir, "unpacked", "a.txt")));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "b.txt")));

            Manager.Delete_all_files(dir);
            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }

        [Fact]
        public void Extracting_a_file_that_is_no_zip_extracts_nothing_and_throws_nothing()
        {
            string not_zip = Write("a.zip", "plain text");
            Manager.Extract_zip_file(not_zip, Path.Combine(dir, "unpacked"));
            Assert.False(Directory.Exists(Path.Combine(dir, "unpacked")) && Directory.GetFileSystemEntries(Path.Combine(dir, "unpacked")).Any());
        }

        // ---------------------------------------------------------------- 27: name and enum catalogues

        [Fact]
        public void Catalogues_name_the_robots_and_devices_messages_parameters_and_enums()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            Assert.Equal("API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP", Manager.Get_robot_eeprom_param_names()[55]);
            Assert.Equal("API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER", Manager.Get_robot_eeprom_string_names()[2]);
            Assert.Equal("enable_disable_debug", Manager.Get_robot_miscellaneous_names()[73]);
            Assert.Equal("switch_to_boot_mode", Manager.Get_robot_api_messages_names()[36]);
            Assert.Contains("lift_state", Manager.Get_enum_as_list("TelemetryIndex"));
            Assert.Equal("Get_ate_parameters", Manager.Get_enum_as_dictionary(DeviceType.Ate, RobotType.None, "MiscellaneousType")[77]);

            if (BIT_table == null)
                Manager.Insert_bit_table_to_list(new DataTable()); // the BIT catalogue comes from the database; none here
            var messages = Manager.Get_api_messges();
            Assert.True(messages.TryGetValue(DeviceType.Docking_station, RobotType.None, out var docking));
            Assert.Equal(new[] { "Set_signal_type", "Get_docking_station_parameters" },
                docking.Single(m => m.Id == 22).Sub_commands.Select(c => c.Name));
            Assert.True(messages.TryGetValue(DeviceType.Robot, RobotType.RK_robot, out var rk));
            Assert.Contains(rk, m => m.Name == "Eeprom_param_set");
        }

        [Fact]
        public void Enum_a_device_lacks_gives_an_empty_dictionary()
        {
            Assert.Empty(Manager.Get_enum_as_dictionary(DeviceType.Docking_station, RobotType.None, "TelemetryIndex"));
        }
    }
}

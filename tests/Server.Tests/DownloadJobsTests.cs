using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using Server.API;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The files check of Manager's background thread: with the network down it renews the connection, lists the FTP
    /// files tree (Check_for_new_files_to_download) and downloads what is missing or stale over HTTP from the files
    /// servers (stubs/hosts ftp.py and web.py) into Application_local_folder_path (one file name each under Mono); it also
    /// downloads the STM programmer's files over FTP and extracts the local database templates.
    /// </summary>
    [Collection("Stand-ins")]
    public class DownloadJobsTests
    {
        private static readonly string Served = Path.Combine(Environment.GetEnvironmentVariable("STANDIN_RUN_DIR") ?? "/tmp/standins", "files", "Files");

        [Fact]
        public void Background_thread_downloads_the_missing_and_stale_files_of_the_files_servers()
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            string missing = Manager.Application_local_folder_path + @"Test Images\RS\front.png";
            string stale = Manager.Application_local_folder_path + "Robotools Release Notes.txt";
            File.Delete(missing);
            File.WriteAllText(stale, "an older copy");

            byte[] served_png = File.ReadAllBytes(Path.Combine(Served, "Test Images", "RS", "front.png"));
            byte[] served_notes = File.ReadAllBytes(Path.Combine(Served, "Robotools Release Notes.txt"));
            Assert.True(Run_background_thread_until(() => File.Exists(missing) && File.ReadAllBytes(missing).SequenceEqual(served_png)
                                                          && File.ReadAllBytes(stale).SequenceEqual(served_notes)),
                        "files not downloaded; files servers found: " + Manager.Remote_files_server_connection);
            Assert.Equal("ftp://fsmain.example:2120/Files/", Manager.Ftp_server_folder_path);
        }

        [Fact]
        public void Background_thread_downloads_the_stm_programmer_files_and_extracts_the_local_db_templates()
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            string zip = Manager.Application_local_folder_path + "Local DB Tamplate.zip";
            string extracted = Path.Combine(Manager.Application_local_folder_path + @"Local DB\", "Local DB placeholder.txt"); // the served zip's one file
            string stm_file = @"C:\RenbeLio\STM Software Programmer\" + "\\placeholder.txt"; // Download_file_from_ftp's path, one name under Mono
            Array.ForEach(new[] { zip, extracted, stm_file }, File.Delete);

            Manager.Check_for_local_files(); // the programmer's folder is missing or incomplete
            Assert.False(Manager.Stm_files_exist);
            Assert.True(Run_background_thread_until(() => Manager.Stm_files_exist && File.Exists(stm_file) && File.Exists(extracted)),
                        "stm files or templates missing");
            Assert.Equal(File.ReadAllBytes(Path.Combine(Served, "STM Software Programmer", "placeholder.txt")), File.ReadAllBytes(stm_file));
            using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(Served, "Local DB Tamplate.zip")))
            using (var served = new StreamReader(archive.Entries.Single().Open()))
                Assert.Equal(served.ReadToEnd(), File.ReadAllText(extracted));
        }

        [Fact]
        public void Ftp_lists_give_the_paths_inside_the_folder_and_failures_reach_the_caller()
        {
            const string files = "ftp://fsmain.example:2120/Files/", closed = "ftp://127.0.0.1:2119/";
            var ftp = new FtpAPI("<user-name>", "<password>");
            Assert.Equal(new[] { "RS/front.png", "ate_wiring.png" }, ftp.Get_all_files(files + "Test Images/").Select(f => f.Path).OrderBy(p => p, StringComparer.Ordinal));
            Assert.Throws<WebException>(() => ftp.Get_all_files(files + "No Such Folder/"));
            Assert.Throws<WebException>(() => ftp.Get_info_files(files + "No Such Folder/"));
            Assert.Throws<WebException>(() => FtpAPI.Check_if_file_exist("a.txt", closed));
            Assert.False(FtpAPI.Upload_file_to_ftp_server(closed, Path.Combine(Served, "Robotools Release Notes.txt"), "a.txt"));
        }

        /// <summary>
        /// Wakes the background thread with the connection down, as at start-up, so that it renews it and checks the files
        /// servers before the other states; waits for the condition.
        /// </summary>
        static bool Run_background_thread_until(Func<bool> condition)
        {
            bool network_connection = Manager.Network_connection, sql_express = IsWorkingWithSQLExpress;
            int renew_communication_retry = Manager.Renew_communication_retry;
            try
            {
                // SQL Express keeps a failed remote SQL check off OleDb (see HostsTests)
                IsWorkingWithSQLExpress = true;
                Manager.Network_connection = false;
                Manager.Renew_communication_retry = 0;
                Manager.Robot_enable_get_settings();   // a client call that wakes the background thread
                return StandIns.Wait_until(condition, 60000);
            }
            finally
            {
                Manager.Network_connection = network_connection;
                Manager.Renew_communication_retry = renew_communication_retry;
                IsWorkingWithSQLExpress = sql_express;
            }
        }

        [Fact]
        public void Software_update_check_offers_the_release_for_the_robot_mainboard_from_the_files_server()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot); // mainboard version 4, software 258.7
            using (var updates = new Published<Events.SoftwareUpdatesEvent>())
            {
                Manager.Check_for_software_update();
                var update = updates.Last();
                Assert.False(update.Error, update.Error_message);
                Assert.True(update.Software_update);
                Assert.Equal("203.0", update.Upgrade_version);
                Assert.Equal("http://fsmain.example/rt/Files/Software Versions/RK/RK_2_03.bin", Manager.Robot_info.Software_update_version_path);
            }
        }
    }
}

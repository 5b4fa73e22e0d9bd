using System;
using System.IO;
using System.Linq;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The files check of Manager's background thread: with the network down it renews the connection, lists the FTP
    /// files tree (Check_for_new_files_to_download) and downloads what is missing or stale over HTTP from the files
    /// servers (stubs/hosts ftp.py and web.py) into Application_local_folder_path (one file name each under Mono).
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

            bool network_connection = Manager.Network_connection, sql_express = IsWorkingWithSQLExpress;
            int renew_communication_retry = Manager.Renew_communication_retry;
            try
            {
                // the connection is down, as at start-up: the next wake of the background thread renews it and checks
                // the files servers; SQL Express keeps a failed remote SQL check off OleDb (see HostsTests)
                IsWorkingWithSQLExpress = true;
                Manager.Network_connection = false;
                Manager.Renew_communication_retry = 0;
                Manager.Robot_enable_get_settings();   // a client call that wakes the background thread

                byte[] served_png = File.ReadAllBytes(Path.Combine(Served, "Test Images", "RS", "front.png"));
                byte[] served_notes = File.ReadAllBytes(Path.Combine(Served, "Robotools Release Notes.txt"));
                Assert.True(StandIns.Wait_until(() => File.Exists(missing) && File.ReadAllBytes(missing).SequenceEqual(served_png)
                                                      && File.ReadAllBytes(stale).SequenceEqual(served_notes), 60000),
                            "files not downloaded; files servers found: " + Manager.Remote_files_server_connection);
                Assert.Equal("ftp://fsmain.example:2120/Files/", Manager.Ftp_server_folder_path);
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

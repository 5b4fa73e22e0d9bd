using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Manager against the host stand-ins of stubs/hosts (files servers, ERP web service, SMTP), as a client calls it.
    /// </summary>
    [Collection("Stand-ins")]
    public class HostsTests
    {
        private static readonly string Mail_folder = Path.Combine(Environment.GetEnvironmentVariable("STANDIN_RUN_DIR") ?? "/tmp/standins", "mail");

        [Fact]
        public void Check_network_connection_reaches_the_main_files_servers_and_the_erp()
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            // Without a remote SQL server the method falls back to the local database: in Access mode that makes an
            // OleDbConnection, whose finalizer throws NotImplementedException under Mono and ends the process; in
            // SQL Express mode LocalDB is simply refused here.
            bool sql_express = IsWorkingWithSQLExpress;
            IsWorkingWithSQLExpress = true;
            Manager.Renew_communication_retry = 3; // the background thread's own renewal would reset the flags under the call
            try
            {
                Manager.Check_network_connection();
            }
            finally
            {
                IsWorkingWithSQLExpress = sql_express;
            }

            Assert.True(Manager.Remote_files_server_connection);
            Assert.Equal("http://fsmain.example/rt/Files/", Manager.Http_server_folder_path);
            Assert.Equal("ftp://fsmain.example:2120/Files/", Manager.Ftp_server_folder_path);
            Assert.True(Manager.Priotity_connection);
        }

        [Fact]
        public void Check_network_connection_reports_the_sql_server_down_and_no_local_database_to_fall_back_on()
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            var messages = new List<ServerPropertiesEvent>();
            EventHandler<BaseEventArgs> on_event = (sender, e) => { if (e is ServerPropertiesEvent p && p.Message != null) lock (messages) messages.Add(p); };
            bool sql_express = IsWorkingWithSQLExpress;
            IsWorkingWithSQLExpress = true; // see above: LocalDB, the SQL Express mirror, is refused here
            Manager.Renew_communication_retry = 3; // see above
            StandIns.Run("stop", "SqlServerStandIn/start-sql.sh");
            System.Data.SqlClient.SqlConnection.ClearAllPools(); // as in a client started while the server is down
            Publisher.Instance.Raise_custom_event += on_event;
            try
            {
                Assert.False(Manager.Check_network_connection());
                Assert.True(Manager.Remote_files_server_connection);
                Assert.False(Manager.Work_offline);
                lock (messages)
                {
                    Assert.Contains("SQL server connection test fail.", messages.Last().Message);
                    Assert.Contains("Local SQL connection test fail.", messages.Last().Message);
                    Assert.False(messages.Last().Network_connection);
                }
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= on_event;
                StandIns.Run("", "SqlServerStandIn/start-sql.sh");
                Assert.True(Manager.Check_network_connection());
                IsWorkingWithSQLExpress = sql_express;
            }
        }

        [Fact]
        public void Erp_checks_use_the_robots_of_the_erp_stand_in()
        {
            Assert.True(Manager.Check_priority_connection());
            Assert.True(Manager.Check_robot_serial_vs_priority("RS1000123"));
            Assert.False(Manager.Check_robot_serial_vs_priority("RS1999999"));
            Assert.False(Manager.Check_robot_serial_vs_priority("R?"));
            Assert.Equal(RobotType.RC_robot, Manager.Check_robot_type_vs_priority("RC2000123"));
            Assert.Equal(RobotType.RK_robot, Manager.Check_robot_type_vs_priority("RK5000123"));
        }

        [Fact]
        public void Send_feedback_delivers_a_mail_that_the_smtp_stand_in_keeps()
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            string subject = "Feedback " + Guid.NewGuid().ToString("N");
            var responses = new List<SendFeedbackResponseEvent>();
            EventHandler<BaseEventArgs> on_event = (sender, e) => { if (e is SendFeedbackResponseEvent r) lock (responses) responses.Add(r); };
            Publisher.Instance.Raise_custom_event += on_event;
            bool network_connection = Manager.Network_connection;
            try
            {
                // what Check_network_connection and the [Mail Configuration] table give a connected client
                Manager.Network_connection = true;
                Manager.Mails_configuration = new List<MailConfigurationType>
                {
                    new MailConfigurationType
                    {
                        Application_type = "tests", Feedback_type = 0, Source_mail = "robotools@mail.example", User_name = "robotools",
                        Password = "mail-password", Smtp = "smtp.example", Port = 2525, Max_size = 10485760,
                        Mail_adresses = new List<string> { "support@mail.example", "qa@mail.example" }
                    }
                };
                Manager.Send_feedback_mail_api = null;

                Manager.Send_Feedback(subject, "line 1</br>line 2", false, "0");

                string mail = null;
                Assert.True(StandIns.Wait_until(() => (mail = Directory.GetFiles(Mail_folder, "*.eml").Select(File.ReadAllText)
                                                                        .FirstOrDefault(m => m.Contains(subject))) != null));
                Assert.Contains("X-Envelope-To: support@mail.example, qa@mail.example", mail);
                Assert.Contains("From: robotools@mail.example", mail);
                Assert.Contains("line 1</br>line 2", mail);
                lock (responses) Assert.Contains(responses, r => r.Success);
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= on_event;
                Manager.Network_connection = network_connection;
                Manager.Send_feedback_mail_api = null;
            }
        }

        [Fact]
        public void Remote_access_reaches_the_relay_robot_and_closes_its_session()
        {
            var events = new List<BaseEventArgs>();
            EventHandler<BaseEventArgs> on_event = (sender, e) => { lock (events) events.Add(e); };
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            StandIns.Wait_for_settings_read();
            Manager.Release_device(DeviceType.Robot, ConnectionType.Serial_port);
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, RobotType.RC_robot);
            Publisher.Instance.Raise_custom_event += on_event;
            try
            {
                // the relay's RC robot, started by stubs/start.sh
                Manager.Remote_access(true, "RC2000123", "station 1");
                Assert.True(StandIns.Wait_until(() => Manager.Get_robot_info()?.Robot_serial_number == "RC2000123", 30000));
                Assert.Equal(RobotType.RC_robot, Manager.Get_robot_info().Robot_type);
                lock (events) Assert.Contains(events.OfType<RemoteAccessEvent>(), r => r.Is_open && !r.Progress && r.Session_id > 0);
                Manager.Remote_access(false, "", "");
                Assert.Null(Manager.Get_robot_info());

                // no station name, then a robot the relay does not know
                lock (events) events.Clear();
                Manager.Remote_access(true, "RC2000123", "");
                Assert.True(StandIns.Wait_until(() => { lock (events) return events.OfType<UserMessageEvent>().Any(); }));
                Assert.Equal(ConnectionType.Serial_port, Manager.Devices[0].Connection_type); // nothing changed
                Manager.Remote_access(true, "RC2999999", "station 1");
                Assert.True(StandIns.Wait_until(() => { lock (events) return events.OfType<RemoteAccessEvent>().Any(r => !r.Is_open); }));
                lock (events) Assert.DoesNotContain(events.OfType<RemoteAccessEvent>(), r => r.Is_open);
                Assert.IsNotType<HttpClientDevice>(Manager.Robot_api.Communication_device); // back on the serial link
                Assert.True(Manager.Robot_connector_keep_alive_enable && Manager.Robot_reset_sleep_counter_enable);
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= on_event;
                Manager.Remote_access(false, "", "");
            }
        }

        [Fact]
        public void Remote_access_from_a_client_with_an_rs_robot_reads_the_relay_robot()
        {
            StandIns.Connect_robot(StandIns.RS_PORT, RobotType.RS_robot);
            try
            {
                Manager.Remote_access(true, "RC2000123", "station 1");
                Assert.True(StandIns.Wait_until(() => Manager.Get_robot_info()?.Robot_type == RobotType.RC_robot
                    && Manager.Get_robot_info().Robot_serial_number == "RC2000123", 30000), "relay robot not read");
                StandIns.Wait_for_settings_read();
                Assert.Equal((20 * 37 + 11) % 200, Manager.Get_robot_eeprom_parameter_value_by_index(20)); // the stand-in's default rule
            }
            finally
            {
                Manager.Remote_access(false, "", "");
            }
            Thread.Sleep(500);
            int mark = File.ReadAllText("/tmp/standins/relay.log").Length;
            Thread.Sleep(1000);
            Assert.DoesNotContain("/rx ", File.ReadAllText("/tmp/standins/relay.log").Substring(mark)); // no device keeps polling the relay
        }
    }
}

using System.IO;
using System.Linq;
using System.Threading;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The notification jobs as a client meets them: Check_for_notifications asks the ERP stand-in (stubs/hosts/web.py,
    /// priority_robots.json) whether the connected robot is reported stolen and tells of a newer robot software; robot messages
    /// and clearing are published as UserNotificationEvents.
    /// </summary>
    [Collection("Stand-ins")]
    public class NotificationJobsTests
    {
        const string ERP_LOG = "/tmp/standins/web.log";

        [Fact]
        public void A_robot_the_erp_reports_stolen_raises_an_alert_and_the_notifications_are_cleared()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            StandIns.Wait_until(() => !Manager.Robot_get_setting_enable, 20000);
            int serial_id = Eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"];
            string serial = Manager.Get_robot_info().Robot_serial_number;
            using (var notifications = new Published<UserNotificationEvent>())
            {
                try
                {
                    int mark = File.ReadAllText(ERP_LOG).Length;
                    Manager.Check_for_notifications(); // the bench robot is not stolen
                    Assert.True(StandIns.Wait_until(() => File.ReadAllText(ERP_LOG).Substring(mark).Contains("CheckStolenRobot?SerialNumber=" + serial)));
                    Thread.Sleep(500);
                    Assert.DoesNotContain(notifications.Events, e => e.Notification.Contains("stolen"));

                    Assert.True(Manager.Set_robot_eeprom_string(serial_id, "RS1000999")); // the ERP's stolen robot
                    Assert.Equal("RS1000999", Manager.Get_robot_info().Robot_serial_number);
                    Manager.Check_for_notifications();
                    Assert.NotNull(notifications.Last(e => e.Notification.StartsWith("Alert: this robot has reported as stolen.")));

                    int before = notifications.Events.Count;
                    Manager.Clear_notification();
                    Assert.Contains(notifications.Events.Skip(before), e => e.Clear);
                }
                finally
                {
                    Manager.Set_robot_eeprom_string(serial_id, serial);
                }
            }
            Assert.Equal(serial, Manager.Get_robot_info().Robot_serial_number);
        }

        [Fact]
        public void A_robot_with_older_software_than_the_release_is_told_once_that_new_software_is_available()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot); // its software (release 0x0102) is older than the seed's RK release 2.03
            StandIns.Wait_until(() => !Manager.Robot_get_setting_enable, 20000);
            using (var notifications = new Published<UserNotificationEvent>())
            {
                Manager.Clear_notification();
                for (int check = 1; check <= 2; check++)
                {
                    int mark = File.ReadAllText(ERP_LOG).Length;
                    Manager.Check_for_notifications();
                    Assert.True(StandIns.Wait_until(() => File.ReadAllText(ERP_LOG).Substring(mark).Contains("CheckStolenRobot"))); // the check's last step
                }
                Thread.Sleep(300);
                Assert.Single(notifications.Events, e => e.Notification == "A new robot software is available");
            }
        }

        [Fact]
        public void A_robot_message_is_published_once_until_cleared_and_status_words_or_shown_notifications_are_not()
        {
            string[] mine = { "Passed", "Check the blades", "Failure 77" };
            using (var notifications = new Published<UserNotificationEvent>())
            {
                Manager.Clear_notification();
                Manager.Send_robot_message_Notification("Passed", RobotMessageType.User_message); // a test status word
                Manager.Send_notifications("Check the blades");
                Manager.Send_robot_message_Notification("Check the blades", RobotMessageType.Stop_reason); // shown already
                Manager.Send_robot_message_Notification("Failure 77", RobotMessageType.System_failure);
                Manager.Send_robot_message_Notification("Failure 77", RobotMessageType.System_failure); // the same again
                Manager.Clear_notification();
                Manager.Send_robot_message_Notification("Failure 77", RobotMessageType.System_failure);
                Manager.Clear_notification();

                var seen = notifications.Events
                    .Where(e => e.Clear || new[] { e.Notification, e.Robot_message, e.System_failure, e.Stop_reason }.Any(mine.Contains))
                    .Select(e => e.Clear ? "clear" : string.Join("|", e.Notification, e.Robot_message, e.System_failure, e.Stop_reason));
                Assert.Equal(new[] { "clear", "Check the blades|||", "||Failure 77|", "clear", "||Failure 77|", "clear" }, seen);
            }
        }
    }
}

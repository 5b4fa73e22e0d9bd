using Server;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    [Collection("Stand-ins")]
    public class RobotTests
    {
        [Fact]
        public void Rk_robot_is_found_and_an_eeprom_parameter_is_written_and_read_back()
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, RobotType.RK_robot, StandIns.RK_PORT);
            Manager.Find_robot(true, StandIns.RK_PORT);

            Assert.True(StandIns.Wait_until(() => Manager.Get_robot_info()?.Robot_type == RobotType.RK_robot));
            Assert.True(StandIns.Wait_until(() => !string.IsNullOrEmpty(Manager.Get_robot_info().Robot_serial_number)));

            Assert.True(Manager.Set_robot_eeprom_param(10, 123, wait_for_ack: true));
            Assert.True(Manager.Get_robot_eeprom_parameter_by_index(10));
            Assert.Equal(123, Manager.Get_robot_eeprom_parameter_value_by_index(10));
        }
    }
}

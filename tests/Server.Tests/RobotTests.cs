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
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);

            Assert.True(Manager.Set_robot_eeprom_param(10, 123, wait_for_ack: true));
            Assert.True(Manager.Get_robot_eeprom_parameter_by_index(10));
            Assert.Equal(123, Manager.Get_robot_eeprom_parameter_value_by_index(10));
        }
    }
}

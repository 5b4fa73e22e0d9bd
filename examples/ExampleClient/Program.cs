// A client's part: announce the client, find the robot on the port given as the argument, print its configuration,
// one EEPROM parameter and a few telemetry events, then close the port.
using System;
using System.Linq;
using System.Threading;
using Server;
using Server.Events;
using static Server.GlobalVariables;

namespace ExampleClient
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "/dev/ttyUSB7";
            int telemetry_events = 0;

            Publisher.Instance.Raise_custom_event += (sender, e) =>
            {
                if (e is TelemetryResponseEvent telemetry && telemetry_events++ < 3)
                    Console.WriteLine("telemetry: " + string.Join(", ", telemetry.Telemetry_data_dictionary.Take(6)
                        .Select(item => item.Key + "=" + telemetry.Response_info[2].api_parameters[item.Value].parameter)));
                else if (!(e is TelemetryResponseEvent))
                    Console.WriteLine("event: " + e.GetType().Name);
            };

            Manager.Client_up(ClientType.Robotools, "ExampleClient", "1.0", 1);
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, RobotType.RK_robot, port);
            Manager.Find_robot(true, port);

            for (int i = 0; i < 100 && string.IsNullOrEmpty(Manager.Get_robot_info()?.Robot_serial_number); i++)
                Thread.Sleep(100);
            var robot = Manager.Get_robot_info();
            if (robot == null)
            {
                Console.WriteLine("no robot on " + port);
                return 1;
            }
            Console.WriteLine("robot: " + robot.Robot_type + ", serial " + robot.Robot_serial_number + ", mainboard " + robot.Mainboard_serial_number
                + ", software " + robot.Software_release_id + "." + robot.Software_test_id);

            if (Manager.Get_robot_eeprom_parameter_by_index(10))
                Console.WriteLine("EEPROM parameter 10 = " + Manager.Get_robot_eeprom_parameter_value_by_index(10));

            for (int i = 0; i < 3; i++)
                Manager.Get_robot_telemetry();

            Manager.Close_com_port(true);
            Console.WriteLine("port closed");
            return 0;
        }
    }
}

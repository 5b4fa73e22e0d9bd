using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>Analysis of a robot debug file given by path (an SD-card log: rows stamped " T*HH:mm:ss:ff").</summary>
    [Collection("Stand-ins")] // the names of the debug rows come from the SQL Server stand-in
    public class DebugFileTests : IDisposable
    {
        readonly string path = Path.Combine(Path.GetTempPath(), "debug-" + Guid.NewGuid().ToString("N") + ".txt");

        public DebugFileTests() => File.WriteAllText(path, string.Join("\n",
            "Robot S/N RK5000123",
            "Date 05/03/2024 14:30:00",
            "100 1 1 2466 12 T*14:30:01:00",
            "auto oper stop 1: 5 T*14:30:02:00",
            "T*14:30:02:10",
            "bumper hit",
            "100 1 1 2470 13 T*14:30:03:00",
            "auto oper stop 1: 7",
            "wire lost T*14:30:04:00") + "\n");

        public void Dispose() => File.Delete(path);

        static DebugFileAnalizeEvent Analyze(string path, TimeSpan? time_span = null)
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            if (Debug_info_Table == null)
                Manager.Check_network_connection();
            DebugFileAnalizeEvent analysis = null;
            EventHandler<BaseEventArgs> handler = (sender, e) => analysis = e as DebugFileAnalizeEvent ?? analysis;
            Publisher.Instance.Raise_custom_event += handler;
            try
            {
                Manager.Load_debug_file(RobotType.RK_robot, path, time_span);
            }
            finally
            {
                Publisher.Instance.Raise_custom_event -= handler;
            }
            return analysis;
        }

        [Fact]
        public void A_debug_file_is_repaired_dated_and_split_into_named_rows_and_free_text()
        {
            var analysis = Analyze(path);
            var motors = analysis.Standard_debug_file_data.Single();
            Assert.Equal("Motors", motors.Debug_name); // debug type 1 of RK robots
            var left = motors.Debug_parameters.Single(p => p.Name == "Left current");
            Assert.Equal(new[] { 2466.0, 2470.0 }, left.Values.Select(v => v.Value));
            Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 1), left.Values[0].Timestamp); // the date of the file's Date line
            Assert.Contains("bumper hit => bumper hit T*14:30:02:50", analysis.Fixed_debugs); // between its neighbours
            Assert.Contains("T*14:30:02:10 => Removed.", analysis.Fixed_debugs); // a stamp without text
            Assert.Contains(analysis.Undefined_debug_file_data, d => d.String == "wire lost" && d.DateTime == new DateTime(2024, 3, 5, 14, 30, 4));
        }

        [Fact]
        public void A_log_crossing_midnight_keeps_its_days_its_stop_messages_and_the_times_of_its_window()
        {
            File.WriteAllText(path, string.Join("\n", "Robot S/N RK5000123", "Date 05/03/2024 23:59:00",
                "100 1 1 2466 12 T*23:59:59:00", "wire lost T*23:50:00:00", "auto oper stop: x T*23:59:59:40",
                "x auto oper stop: 2 T*23:59:59:50", "100 1 1 2470 13 T*00:00:01:00", "100 2 1 5 T*bad", "unfixable"));
            Stop_reasons = new List<StopReasonType> { new StopReasonType { Robot_type = RobotType.RK_robot, Stop_reason_id = 2, User_message = "Low battery" } };
            DebugFileAnalizeEvent analysis;
            try { analysis = Analyze(path, new TimeSpan(23, 59, 0)); }
            finally { Stop_reasons = null; }

            var left = analysis.Standard_debug_file_data.First().Debug_parameters.Single(p => p.Name == "Left current");
            Assert.Equal(new DateTime(2024, 3, 6, 0, 0, 1), left.Values[1].Timestamp); // the next day
            Assert.Contains(analysis.Undefined_debug_file_data, d => d.String == "auto oper stop: Low battery" && d.DateTime == new DateTime(2024, 3, 5, 23, 59, 59, 500));
            Assert.Contains(analysis.Undefined_debug_file_data, d => d.String == "auto oper stop: x");
            Assert.DoesNotContain(analysis.Undefined_debug_file_data, d => d.String == "wire lost"); // outside the window
            Assert.Contains("unfixable => Removed.", analysis.Fixed_debugs);
        }

        [Fact]
        public void Stop_lines_are_found_and_the_lines_around_them_kept()
        {
            Assert.Equal(new List<string>
            {
                Path.GetFileName(path) + " auto oper stop 1: 5 T*14:30:02:00",
                Path.GetFileName(path) + " auto oper stop 1: 7wire lost T*14:30:04:00" // an unstamped stop line takes the next line
            }, Manager.Serach_stop_operation(path));
            Assert.Equal(File.ReadAllLines(path), Manager.Cut_debug_by_time_stamp(path, "auto oper stop 1: 7"));
        }

        [Fact]
        public void The_navigation_state_takes_the_first_fifteen_sensor_values()
        {
            Manager.Analayze_navigation_debug(Enumerable.Range(100, 16).Select(i => (double)i).ToList());
            Assert.Equal(Enumerable.Range(0, 15).ToDictionary(i => i, i => 100.0 + i), RobotState.Robot_sensors_state);
        }
    }
}

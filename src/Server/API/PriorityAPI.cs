using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Server.API
{
    /// <summary>
    /// Client of the ERP ("Priority") web service that holds the robots' serial numbers, mainboard versions and the stolen-robot flag.
    ///
    /// Host: the code names the service host testersmain.synodor.com (Manager.Tables.cs); the base URL is the constant
    /// PRIORITY_SERVICE_URL = "http://testersmain.example/PriorityService/" (port 80; /etc/hosts points testersmain.example at 127.0.0.1).
    ///
    /// Requests (UTF-8, values URL-encoded):
    ///   GET  {base}GetRobotData?SerialNumber={sn}
    ///   GET  {base}CheckStolenRobot?SerialNumber={sn}
    ///   POST {base}UpdateMainboardVersion   application/x-www-form-urlencoded: SerialNumber, RobotType (int), MainboardSerialNumber, MainboardVersion (int)
    ///   POST {base}UpdateParameters         application/x-www-form-urlencoded: SerialNumber, RobotType (int), MainboardVersion (int),
    ///                                       MainboardSerialNumber, Procedure (a PriorityUpadateParamsProcedure name, e.g. Mainboard_replacement)
    ///
    /// Response: HTTP 200, text/plain; one "Key=Value" per line (CRLF or LF), in a fixed order; callers index the lines.
    ///   Every answer starts with
    ///     [0] Status=&lt;code&gt;      200 = done; 220 = the ERP is not reachable from the service; 250 = the service is in maintenance
    ///     [1] ErrorMsg=&lt;text&gt;    empty when done; e.g. "No Data Found", "Parameter input is not valid",
    ///                               "You are not authorized to use this service,please contact LanviRel ."
    ///   GetRobotData (20 lines): [2] SerialNumber, [3] PartNumber, [4] PartDescription, [5] Stolen (True/False), [6] MainboardSerialNumber,
    ///     [7] MainboardVersion, [8] SoftwareVersionId, [9] ProductionDate (yyyy-MM-dd), [10] ShipmentDate, [11] Customer, [12] Dealer,
    ///     [13] Country, [14] WarrantyEndDate, [15] ModelId, [16] ModelName, [17] BrandId, [18] LastUpdate,
    ///     [19] Platform ("RS Robot", "RC Robot", "RX Robot", "RK Robot")
    ///   CheckStolenRobot (6 lines): [2] SerialNumber, [3] MainboardSerialNumber, [4] ReportDate, [5] Stolen (True/False)
    ///   UpdateMainboardVersion (4 lines): [2] SerialNumber, [3] MainboardVersion
    ///   UpdateParameters (4 lines): [2] SerialNumber, [3] SoftwareVersionId (the robot's software version id, an unsigned number)
    ///
    /// When the request itself fails (time-out, name resolution, HTTP error status) the returned array holds one line: the exception
    /// message, e.g. "The operation has timed out" or "The remote name could not be resolved: 'testersmain.example'".
    /// </summary>
    public static class PriorityAPI
    {
        public const string PRIORITY_SERVICE_URL = "http://testersmain.example/PriorityService/";

        private const int DEFAULT_TIMEOUT = 10000;
        private const string STATUS_OK = "200";
        private const string REPLACEMENT_FAILED = "Replacement procedure was: Unsuccessful";

        public static string Update_priority_parameters(string robot_serial_number, int robot_type, int mainboard_version, string mainboard_serial_number, PriorityUpadateParamsProcedure procedure)
        {
            try
            {
                string[] returned_data = Post("UpdateParameters", new Dictionary<string, string>
                {
                    { "SerialNumber", robot_serial_number },
                    { "RobotType", robot_type.ToString() },
                    { "MainboardVersion", mainboard_version.ToString() },
                    { "MainboardSerialNumber", mainboard_serial_number },
                    { "Procedure", procedure.ToString() }
                }, DEFAULT_TIMEOUT);

                string error = Get_error(returned_data);
                if (error != null)
                    return REPLACEMENT_FAILED + Environment.NewLine + error;

                string software_version_id = Get_value(returned_data, "SoftwareVersionId");
                uint id;
                if (software_version_id == null || !uint.TryParse(software_version_id, out id))
                    return REPLACEMENT_FAILED + Environment.NewLine + "No software version id for the robot";
                return id.ToString();
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Update_priority_parameters");
                return REPLACEMENT_FAILED + Environment.NewLine + ex.Message;
            }
        }

        /// <summary>
        /// Stores the robot's mainboard serial number and version; returns string.Empty when done, else the reason to show the user
        /// </summary>
        public static string Update_priority_mainboard_version(string robot_serial_number, int robot_type, string mainboard_serial_number, int mainboard_version)
        {
            try
            {
                string[] returned_data = Post("UpdateMainboardVersion", new Dictionary<string, string>
                {
                    { "SerialNumber", robot_serial_number },
                    { "RobotType", robot_type.ToString() },
                    { "MainboardSerialNumber", mainboard_serial_number },
                    { "MainboardVersion", mainboard_version.ToString() }
                }, DEFAULT_TIMEOUT);

                string error = Get_error(returned_data);
                return error == null ? string.Empty : "Priority update failed: " + error;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Update_priority_mainboard_version");
                return "Priority update failed: " + ex.Message;
            }
        }

        public static string[] Check_stolen_robot_flag(string robot_serial_number)
        {
            return Get("CheckStolenRobot?SerialNumber=" + Uri.EscapeDataString(robot_serial_number ?? string.Empty), DEFAULT_TIMEOUT);
        }

        public static string[] Get_all_robot_data_from_priority(string robot_serial_number, int timeout = DEFAULT_TIMEOUT)
        {
            return Get("GetRobotData?SerialNumber=" + Uri.EscapeDataString(robot_serial_number ?? string.Empty), timeout);
        }

        /// <summary>
        /// null when the answer says done, else the error text (ErrorMsg, the status code, or the request's failure message)
        /// </summary>
        private static string Get_error(string[] returned_data)
        {
            string status = Get_value(returned_data, "Status");
            if (status == null)
                return returned_data.Length > 0 ? returned_data[0] : "No answer";
            string error_message = Get_value(returned_data, "ErrorMsg");
            if (!string.IsNullOrEmpty(error_message))
                return error_message;
            if (status != STATUS_OK)
                return "Status " + status;
            return null;
        }

        private static string Get_value(string[] returned_data, string key)
        {
            string line = returned_data.FirstOrDefault(l => l.StartsWith(key + "=", StringComparison.Ordinal));
            return line == null ? null : line.Substring(key.Length + 1);
        }

        private static string[] Get(string operation, int timeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PRIORITY_SERVICE_URL + operation);
                request.Method = "GET";
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;
                return Read_response(request);
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "PriorityAPI", 0, operation);
                return new string[] { ex.Message };
            }
        }

        private static string[] Post(string operation, Dictionary<string, string> form, int timeout)
        {
            try
            {
                string body = string.Join("&", form.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
                byte[] body_bytes = Encoding.UTF8.GetBytes(body);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PRIORITY_SERVICE_URL + operation);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body_bytes.Length;
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;
                using (Stream request_stream = request.GetRequestStream())
                {
                    request_stream.Write(body_bytes, 0, body_bytes.Length);
                }
                return Read_response(request);
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "PriorityAPI", 0, operation);
                return new string[] { ex.Message };
            }
        }

        private static string[] Read_response(HttpWebRequest request)
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return Parse_response(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// The answer's lines, without empty lines
        /// </summary>
        internal static string[] Parse_response(string body)
        {
            return (body ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                                         .Select(line => line.TrimEnd('\r'))
                                         .Where(line => line.Length > 0)
                                         .ToArray();
        }

        public enum PriorityUpadateParamsProcedure
        {
            Mainboard_replacement
        }
    }
}

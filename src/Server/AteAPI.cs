/*
 * Builds command packets for a test-station device and decodes its replies, on top of the shared
 * RobotAPI link. The public methods turn a request into a small byte payload and pass it to
 * Robot_send_miscellaneous under a MiscellaneousType subcommand number. Drive_motors_enable is the
 * exception: it sends a drive_motor packet directly. Incoming packets reach the two
 * Analyze_incoming_* overrides: A2D readings go into A2d_parameters, and miscellaneous replies
 * either signal the shared acknowledge event or first copy status fields into Response_info.
 * Wait_for_acknowledge blocks on that same event, so it only completes when the matching analyzer
 * sets it. Build_api_messages separately describes these commands, their parameters and their
 * value lists as data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Google.Protobuf;
using System.Management;
using Google.Protobuf.Collections;
using System.Collections.Concurrent;
using System.Threading;
using System.Net.Sockets;
using System.IO.Compression;
using Newtonsoft.Json;

namespace Server
{
    /// <summary>
    /// Passes DeviceType.Ate and RobotType.None to the base class, so the base sees a device with
    /// no robot kind; everything specific to this device lives in this class's enums, payload
    /// builders and reply parsers.
    /// </summary>
    public class AteAPI : RobotAPI
    {
        /// <summary>
        /// Only the names go into the A2d descriptor, through Enum.GetNames, so the list is just
        /// ["Mainboard_version", "Garden_current"]; the jump of Garden_current to 3 does not show
        /// in it.
        /// </summary>
        public enum A2dIndex
        {
            Mainboard_version,
            Garden_current = 3,
        }

        public enum GardenType
        {
            Wire_cut,
            A,
            B,
        }

        /// <summary>
        /// Each member's value is its length in hundreds of meters, 0 through 11, and that value is
        /// sent as a single byte; for example, Three_hundred_meter goes out as 3.
        /// </summary>
        public enum GardenLength
        {
            Zero_garden,
            One_hundred_meter,
            Two_hundred_meter,
            Three_hundred_meter,
            Four_hundred_meter,
            Five_hundred_meter,
            Six_hundred_meter,
            Seven_hundred_meter,
            Eight_hundred_meter,
            Nine_hundred_meter,
            One_thousand_meter,
            One_thousand_one_hundred_meter,
        }

        /// <summary>
        /// Starts at 1, so the byte sent for a thickness is its ohm count: 1, 2 or 3.
        /// </summary>
        public enum WireThickness
        {
            One_ohm = 1,
            Two_ohm,
            Three_ohm,
        }

        /// <summary>
        /// Values 1 through 6 are only used as switch labels in Switch_pneumatic_pistons; the byte
        /// actually sent is the port number that method maps each one to.
        /// </summary>
        public enum PneumaticPistons
        {
            Pneumatic_pistons_1 = 1,
            Pneumatic_pistons_2,
            Pneumatic_pistons_3,
            Pneumatic_pistons_4,
            Pneumatic_pistons_5,
            Pneumatic_pistons_6,
        }

        /// <summary>
        /// As with the pistons, these values select a port in Switch_high_amper_relays and are not
        /// sent themselves.
        /// </summary>
        public enum HighAmperRelays
        {
            Relay_1 = 1,
            Relay_2,
            Relay_3,
            Relay_4,
            Relay_5,
            Relay_6,
        }

        public enum OutputRealys
        {
            Relay_5v_1a = 1,
            Relay_5v_2a,
            Relay_3_3v_1a,
            Relay_3_3v_2a,
        }

        /// <summary>
        /// close is 0 and open is 1, the same bytes Convert.ToByte gives for false and true in the
        /// open flags the senders build.
        /// </summary>
        public enum GardenState
        {
            close,
            open,
        }

        /// <summary>
        /// The order matches both the reply layout read in Analyze_incoming_miscellaneous_message
        /// and the api_parameters slots 0 to 4 it fills there.
        /// </summary>
        public enum AteParametersIndex
        {
            Garden_a_state,
            Garden_b_state,
            last_garden,
            Mainboard_version,
            Garden_current
        }

        /// <summary>
        /// Because the first member is 72, the members run from 72 to 84. The number is sent as the
        /// subcommand, and a reply carries it back as the ushort at offset 6, which selects the
        /// branch in the analyzer.
        /// </summary>
        public enum MiscellaneousType
        {
            Set_configuration_port_input_output = 72,
            Set_port_enable_disable,
            Ate_config_garden,
            Close_all_garden,
            Open_leds,
            Get_ate_parameters,
            Switch_garden_type,
            Inverse_garden,
            Switch_garden_length,
            Switch_wire_thickness,
            Switch_pneumatic_pistons,
            Switch_high_amper_relay,
            Switch_output_relay,
        }

        /// <summary>
        /// These are single-bit flags, so several LEDs go into one Open_leds call by OR-ing them;
        /// for example, Led_2 | Led_4 gives 5.
        /// </summary>
        public enum AteLeds 
        {
            Led_2 = 1,
            Led_3 = 2,
            Led_4 = 4,
            Led_5 = 8,
        }

        /// <summary>
        /// The largest value here, 24, sets how many Response_info entries the constructor creates.
        /// </summary>
        public enum ApiMessageId
        {
            A2d = 1,
            Miscellaneous = 22,
            drive_motor = 24,
        }

        /// <summary>
        /// Hides the base member of the same name. Build_api_messages replaces its contents on
        /// every call.
        /// </summary>
        public new static List<GlobalVariables.ApiMessageCommandType> ApiMessages;

        /// <summary>
        /// Marked volatile so the unlocked first check in Instance sees a fully published object.
        /// </summary>
        private static volatile AteAPI instance;

        private static readonly object lockObj = new object();

        /// <summary>
        /// Caps how many A2D readings are kept; any readings beyond 14 in a packet are ignored.
        /// </summary>
        private const int MAX_A2D_PARAMETERS = 14;

        /// <summary>
        /// Static, so every AteAPI object shares one event. Each constructor call replaces it. The
        /// analyzer sets it when a reply arrives, and Wait_for_acknowledge waits on it.
        /// </summary>
        private static AutoResetEvent Acknowledge_recived_auto_reset_event;
        public enum MotorDirection
        {
            Forward = 1,
            Backwards,
        }
        /// <summary>
        /// Slot i holds the i-th reading of the most recent A2D packet. Slots past that packet's
        /// count keep the values from earlier packets.
        /// </summary>
        public int[] A2d_parameters;
        


        /// <summary>
        /// Uses double-checked locking: the lock is taken only while no object exists yet. Once one
        /// exists, connection_type and com_port are ignored and the existing object is returned.
        /// </summary>
        public static AteAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Checked again inside the lock because another thread may have created the
                    // object between the first check and taking the lock.
                    if (instance == null)
                    {
                        instance = new AteAPI(connection_type, com_port);
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// The constructor is public, so objects can also be made without Instance.
        /// </summary>
        public AteAPI(GlobalVariables.ConnectionType connection_type = GlobalVariables.ConnectionType.Serial_port, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Ate, GlobalVariables.RobotType.None, com_port)
        {
            // Makes Instance return the most recently constructed object, including ones created
            // directly rather than through Instance.
            instance = this;
            // Starts signaled. Wait_for_acknowledge resets the event before waiting, so this
            // initial state never counts as a reply.
            Acknowledge_recived_auto_reset_event = new AutoResetEvent(true);
            A2d_parameters = new int[MAX_A2D_PARAMETERS];
            // The loop runs from 0 to 24 inclusive and appends 25 entries, each tagged with its
            // own index. The miscellaneous analyzer then reaches the Miscellaneous entry as
            // Response_info[22].
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max();i++)
            {
                GlobalVariables.ResponseInfoType response_info_i = new GlobalVariables.ResponseInfoType();
                response_info_i.api_message_id = i;
                Response_info.Add(response_info_i);
            };
        }

        /// <summary>
        /// Describes the three top-level messages as data: the name, the numeric id, the names of
        /// response fields, and typed parameters with their option lists. The Miscellaneous entry
        /// also nests one descriptor per subcommand it lists.
        /// </summary>
        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {

            ApiMessages = new List<GlobalVariables.ApiMessageCommandType>();

            #region Build a2d message
            // A2d carries no parameters, only response field names.
            ApiMessages.Add(
                new GlobalVariables.ApiMessageCommandType(
                    ApiMessageId.A2d.ToString(),
                    (int)ApiMessageId.A2d,
                    Enum.GetNames(typeof(A2dIndex)).ToList()
                )
            );
            #endregion

            #region Build drive_motor message
            // The parameters are listed as left direction, left PWM, right direction, right PWM,
            // which is the same byte order Drive_motors_enable puts into its payload. Both PWM
            // entries end in 0, 99, in line with the existing note.
            ApiMessages.Add(
                new GlobalVariables.ApiMessageCommandType(
                    ApiMessageId.drive_motor.ToString(),
                    (int)ApiMessageId.drive_motor,
                    null,
                    new List<GlobalVariables.ApiMessageParameterType>(){//99PWM is the MAXIMUM!!!!!
                            new GlobalVariables.ApiMessageParameterType("Left_Drive_Direction", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 2,2),
                            new GlobalVariables.ApiMessageParameterType("Left_PWM", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0,99),
                            new GlobalVariables.ApiMessageParameterType("Right_drive_direction", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 2,2),
                            new GlobalVariables.ApiMessageParameterType("Right_PWM", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0,99),
                        }
                )
            );
            #endregion

            #region Build Miscellaneous message
            // The top-level names cover every MiscellaneousType member, but nested descriptors are
            // given only for the subcommands listed below. Each nested entry reuses its enum's
            // names and values as the selectable list.
            ApiMessages.Add(
                new GlobalVariables.ApiMessageCommandType(
                    ApiMessageId.Miscellaneous.ToString(),
                    (int)ApiMessageId.Miscellaneous,
                    Enum.GetNames(typeof(MiscellaneousType)).ToList(),
                    null,
                    new List<GlobalVariables.ApiMessageCommandType>()
                    {
                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Ate_config_garden.ToString(),
                            (int)MiscellaneousType.Ate_config_garden,
                            null,
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("Garden_type", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenType)).ToList(),
                                                                            Enum.GetValues(typeof(GardenType)).Cast<int>().ToList(), 0, 0, 2),
                                new GlobalVariables.ApiMessageParameterType("Garden_lenth", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenLength)).ToList(),
                                                                            Enum.GetValues(typeof(GardenLength)).Cast<int>().ToList(), 0,0,12),
                                new GlobalVariables.ApiMessageParameterType("Wire_thickness", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(WireThickness)).ToList(),
                                                                            Enum.GetValues(typeof(WireThickness)).Cast<int>().ToList(), (int)WireThickness.Two_ohm, 1,3),
                            }
                        ),

                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Get_ate_parameters.ToString(),
                            (int)MiscellaneousType.Get_ate_parameters,
                            Enum.GetNames(typeof(AteParametersIndex)).ToList()
                        ),

                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Open_leds.ToString(),
                            (int)MiscellaneousType.Open_leds,
                            Enum.GetNames(typeof(AteParametersIndex)).ToList(),
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("Leds", GlobalVariables.ApiMessageParameterType.ParameterType.Short, GlobalVariables.ApiMessageParameterType.ParameterOptions.Bitmap,
                                                                            Enum.GetNames(typeof(AteLeds)).ToList(),
                                                                            Enum.GetValues(typeof(AteLeds)).Cast<int>().ToList(), 0,1,4),
                                new GlobalVariables.ApiMessageParameterType("open_close", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenState)).ToList(),
                                                                            Enum.GetValues(typeof(GardenState)).Cast<int>().ToList(), 0, 0, 1)
                            }
                        ),

                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Switch_garden_type.ToString(),
                            (int)MiscellaneousType.Switch_garden_type,
                            null,
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("Garden_type", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenType)).ToList(),
                                                                            Enum.GetValues(typeof(GardenType)).Cast<int>().ToList(), 0, 0, 2)
                            }
                        ),

                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Switch_garden_length.ToString(),
                            (int)MiscellaneousType.Switch_garden_length,
                            null,
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("Garden_lenth", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenLength)).ToList(),
                                                                            Enum.GetValues(typeof(GardenLength)).Cast<int>().ToList(), 0,0,12)
                            }
                        ),

                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Switch_wire_thickness.ToString(),
                            (int)MiscellaneousType.Switch_wire_thickness,
                            null,
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("Wire_thickness", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(WireThickness)).ToList(),
                                                                            Enum.GetValues(typeof(WireThickness)).Cast<int>().ToList(), (int)WireThickness.Two_ohm, 1,3)
                            }
                        ),

                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Switch_pneumatic_pistons.ToString(),
                            (int)MiscellaneousType.Switch_pneumatic_pistons,
                            null,
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("Pneumatic_piston_number", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(PneumaticPistons)).ToList(),
                                                                            Enum.GetValues(typeof(PneumaticPistons)).Cast<int>().ToList(), 1,1,6),
                                new GlobalVariables.ApiMessageParameterType("open_close", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenState)).ToList(),
                                                                            Enum.GetValues(typeof(GardenState)).Cast<int>().ToList(), 0, 0, 1)
                            }
                        ),
       
                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Switch_high_amper_relay.ToString(),
                            (int)MiscellaneousType.Switch_high_amper_relay,
                            null,
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("High_amper_relay_number", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(HighAmperRelays)).ToList(),
                                                                            Enum.GetValues(typeof(HighAmperRelays)).Cast<int>().ToList(), 1,1,6),
                                new GlobalVariables.ApiMessageParameterType("open_close", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenState)).ToList(),
                                                                            Enum.GetValues(typeof(GardenState)).Cast<int>().ToList(), 0, 0, 1)
                            }
                        ),
                        new GlobalVariables.ApiMessageCommandType(
                            MiscellaneousType.Switch_output_relay.ToString(),
                            (int)MiscellaneousType.Switch_output_relay,
                            null,
                            new List<GlobalVariables.ApiMessageParameterType>()
                            {
                                new GlobalVariables.ApiMessageParameterType("output_relay_number", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(OutputRealys)).ToList(),
                                                                            Enum.GetValues(typeof(OutputRealys)).Cast<int>().ToList(), 1,1,4),
                                new GlobalVariables.ApiMessageParameterType("open_close", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                            Enum.GetNames(typeof(GardenState)).ToList(),
                                                                            Enum.GetValues(typeof(GardenState)).Cast<int>().ToList(), 0, 0, 1)
                            }
                        )
                    }
                )
            );
            #endregion

            // Returns the same list that is now stored in the static ApiMessages.
            return ApiMessages;

        }

        /// <summary>
        /// Builds a four-byte payload in this order: garden type, length code, ohm value, open
        /// flag. For example, (A, Two_hundred_meter, Two_ohm, true) gives [1, 2, 2, 1]. It is sent
        /// as subcommand 74, and the call's boolean result is returned unchanged.
        /// </summary>
        public bool Ate_config_garden(GardenType garden_type, GardenLength garden_length, WireThickness wire_thicknes = WireThickness.One_ohm, bool open = true)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)garden_type);
            payload.Add((byte)garden_length);
            payload.Add((byte)wire_thicknes);
            // Convert.ToByte gives 1 for true and 0 for false.
            payload.Add(Convert.ToByte(open));
            // The last argument is 2000 here, against 500 for most single-setting switches below.
            if (Robot_send_miscellaneous((int)MiscellaneousType.Ate_config_garden, payload, true, 2000))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends only the wire thickness byte, under Switch_wire_thickness (81).
        /// </summary>
        public bool Ate_config_wire(WireThickness wire_thicknes)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)wire_thicknes);
            if (Robot_send_miscellaneous((int)MiscellaneousType.Switch_wire_thickness, payload, true, 2000))
                return true;
            else
                return false;
        }

        /// <summary>
        /// This overload shares its name with the full garden setup, but it sends only the length
        /// code under Switch_garden_length (80).
        /// </summary>
        public bool Ate_config_garden(GardenLength garden_length)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)garden_length);
            if (Robot_send_miscellaneous((int)MiscellaneousType.Switch_garden_length, payload, true, 2000))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends the same subcommand (78) and one-byte payload as Switch_garden_type, but passes
        /// 2000 instead of 500 as the last argument.
        /// </summary>
        public bool Ate_config_garden_type(GardenType garden_type)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)garden_type);
            if (Robot_send_miscellaneous((int)MiscellaneousType.Switch_garden_type, payload, true, 2000))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Passes a null payload. The reply's five fields are parsed into
        /// Response_info[22].api_parameters by the Get_ate_parameters branch of the analyzer.
        /// </summary>
        public bool Get_ate_parameters()
        {
            if (Robot_send_miscellaneous((int)MiscellaneousType.Get_ate_parameters, null, true, 2000))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends an empty, non-null payload, so subcommand 75 carries no data bytes.
        /// </summary>
        public bool Close_all_gardens()
        {
            List<byte> payload = new List<byte>();
            if (Robot_send_miscellaneous((int)MiscellaneousType.Close_all_garden, payload, true, 500))
                return true;
            else
                return false;
        }

        public bool Switch_garden_type(GardenType garden_type)
        {
            // Convert.ToByte on the enum produces its underlying value; for example, B becomes 2.
            List<byte> payload = new List<byte>() { Convert.ToByte(garden_type)};
            if (Robot_send_miscellaneous((int)MiscellaneousType.Switch_garden_type, payload, true, 500))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only the low 16 bits of bitmap are sent; any higher bits are dropped. The 5000 passed as
        /// the last argument is the largest used in this class.
        /// </summary>
        public bool Open_leds(int bitmap, bool open)
        {
            // BitConverter returns the int's bytes in host order, which is low byte first on
            // little-endian machines.
            byte[] bitmap_array = BitConverter.GetBytes(bitmap);
            // Writes byte 1 and then byte 0, so on a little-endian host the high byte of the
            // 16-bit mask goes first. For example, bitmap 5 with open true gives [0, 5, 1].
            List<byte> payload = new List<byte>() { bitmap_array[1],bitmap_array[0],Convert.ToByte(open)};
            if (Robot_send_miscellaneous((int)MiscellaneousType.Open_leds, payload, true, 5000))
                return true;
            else
                return false;
        }

        /// <summary>
        /// The direction and PWM arguments arrive in a different order from the one the payload
        /// uses. Nothing is awaited and no result is returned.
        /// </summary>
        public override void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            // Reorders the arguments to left direction, left PWM, right direction, right PWM,
            // matching the drive_motor descriptor.
            List<byte> payload = new List<byte>() { left_direction, left_pwm, right_direction, right_pwm };
            // Builds and sends the packet directly, passing 0 for both of the two middle
            // arguments, instead of going through Robot_send_miscellaneous.
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.drive_motor, 0, 0, payload));
        }

        /// <summary>
        /// The payload is a count byte followed by four bytes per port: 1, port, 0, open flag. For
        /// example, ports [57, 58] with open true give [2, 1, 57, 0, 1, 1, 58, 0, 1].
        /// </summary>
        private bool Open_close_ports(List<byte> ports, bool open)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)ports.Count);
            for (byte i = 0; i < ports.Count; i++)
            {
                payload.Add(1); //electric_current
                payload.Add(ports.ElementAt(i));//port
                payload.Add(0); //pwm
                payload.Add(Convert.ToByte(open)); //open/close
            }
            if (Robot_send_miscellaneous((int)MiscellaneousType.Set_port_enable_disable, payload, true, 500))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Uses the same count-then-four-bytes layout as Open_close_ports, but the last byte of
        /// each group is the input flag, and the packet goes under subcommand 72.
        /// </summary>
        private bool Configuration_input_output_ports(List<byte> ports, bool input)
        {
            List<byte> payload = new List<byte>();
            payload.Add((byte)ports.Count);
            for (byte i = 0; i < ports.Count; i++)
            {
                payload.Add(1);//electric_current
                payload.Add(ports.ElementAt(i));//port
                payload.Add(0);//pwm
                payload.Add(Convert.ToByte(input));//input/output
            }
            if (Robot_send_miscellaneous((int)MiscellaneousType.Set_configuration_port_input_output, payload, true, 500))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends a single open flag under Inverse_garden (79).
        /// </summary>
        public bool capsize_garden(bool open)
        {
            List<byte> payload = new List<byte>() { Convert.ToByte(open) };
            if (Robot_send_miscellaneous((int)MiscellaneousType.Inverse_garden, payload, true, 500))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps pistons 1 to 6 onto ports 57 to 62 and sends [port, open]. For example, piston 3
        /// opened sends [59, 1].
        /// </summary>
        public bool Switch_pneumatic_pistons(PneumaticPistons pneumatic_piston, bool open)
        {
            // Stays 0 if the value matches no case, so a value outside the enum is sent as port 0.
            byte port = 0;
            switch (pneumatic_piston)
            {
                case PneumaticPistons.Pneumatic_pistons_1:
                    port = 57;
                    break;
                case PneumaticPistons.Pneumatic_pistons_2:
                    port = 58;
                    break;
                case PneumaticPistons.Pneumatic_pistons_3:
                    port = 59;
                    break;
                case PneumaticPistons.Pneumatic_pistons_4:
                    port = 60;
                    break;
                case PneumaticPistons.Pneumatic_pistons_5:
                    port = 61;
                    break;
                case PneumaticPistons.Pneumatic_pistons_6:
                    port = 62;
                    break;
            }
            List<byte> payload = new List<byte>() { Convert.ToByte(port), Convert.ToByte(open) };
            if (Robot_send_miscellaneous((int)MiscellaneousType.Switch_pneumatic_pistons, payload, true, 500))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps each high-current relay to a port through a fixed table (86, 91, 92, 80, 34, 29).
        /// The payload is [port, open], sent under subcommand 83.
        /// </summary>
        public bool Switch_high_amper_relays(HighAmperRelays high_amper_relay, bool open)
        {
            byte port = 0;
            switch (high_amper_relay)
            {
                case HighAmperRelays.Relay_1:
                    port = 86;
                    break;
                case HighAmperRelays.Relay_2:
                    port = 91;
                    break;
                case HighAmperRelays.Relay_3:
                    port = 92;
                    break;
                case HighAmperRelays.Relay_4:
                    port = 80;
                    break;
                case HighAmperRelays.Relay_5:
                    port = 34;
                    break;
                case HighAmperRelays.Relay_6:
                    port = 29;
                    break;
            }
            List<byte> payload = new List<byte>() { Convert.ToByte(port), Convert.ToByte(open) };
            if (Robot_send_miscellaneous((int)MiscellaneousType.Switch_high_amper_relay, payload, true, 500))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Shares its name with the method above, and the argument's enum type decides which one
        /// runs. This version maps output relays to ports 83, 84, 88 and 90 and sends them under
        /// Switch_output_relay (84).
        /// </summary>
        public bool Switch_high_amper_relays(OutputRealys output_relay, bool open)
        {
            byte port = 0;
            switch (output_relay)
            {
                case OutputRealys.Relay_5v_1a:
                    port = 83;
                    break;
                case OutputRealys.Relay_5v_2a:
                    port = 84;
                    break;
                case OutputRealys.Relay_3_3v_1a:
                    port = 88;
                    break;
                case OutputRealys.Relay_3_3v_2a:
                    port = 90;
                    break;
            }
            List<byte> payload = new List<byte>() { Convert.ToByte(port), Convert.ToByte(open) };
            if (Robot_send_miscellaneous((int)MiscellaneousType.Switch_output_relay, payload, true, 500))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Reads the subcommand number at offset 6 to decide how to handle the reply. Every
        /// acknowledgement-only subcommand just releases the waiter. A subcommand not listed does
        /// nothing, so a caller waiting for it runs out its timeout.
        /// </summary>
        public override void Analyze_incoming_miscellaneous_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // The subcommand occupies bytes 6 and 7, so any data fields start at offset 8.
            MiscellaneousType response_type = (MiscellaneousType)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6));
            switch (response_type)
            {
                case MiscellaneousType.Set_configuration_port_input_output:
                case MiscellaneousType.Set_port_enable_disable:
                case MiscellaneousType.Close_all_garden:
                case MiscellaneousType.Open_leds:
                case MiscellaneousType.Switch_garden_type:
                case MiscellaneousType.Inverse_garden:
                case MiscellaneousType.Switch_garden_length:
                case MiscellaneousType.Switch_wire_thickness:
                case MiscellaneousType.Ate_config_garden:
                case MiscellaneousType.Switch_pneumatic_pistons:
                case MiscellaneousType.Switch_high_amper_relay:
                case MiscellaneousType.Switch_output_relay:
                    Acknowledge_recived_auto_reset_event.Set();
                    break;
                case MiscellaneousType.Get_ate_parameters:
                    // Three single bytes at offsets 8, 9 and 10 fill slots 0 to 2, in
                    // AteParametersIndex order.
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[0].parameter = incoming_packet[8];//garden_a_state
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[1].parameter = incoming_packet[9];//garden_b_state
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[2].parameter = incoming_packet[10];//last_garden
                    // The two 16-bit fields come from bytes 11–12 and 13–14, so this reply must be
                    // at least 15 bytes long.
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[3].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11);//mainboard_version
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[4].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13);//garden_current
                    // The event is set only after all five slots are written, so a released waiter
                    // reads the new values.
                    Acknowledge_recived_auto_reset_event.Set();
                    break;
            }
        }
        /// <summary>
        /// Byte 6 holds the reading count, and each reading is a ushort starting at offset 7. For
        /// example, a count of 3 reads offsets 7, 9 and 11.
        /// </summary>
        public override void Analyze_incoming_a2d_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            short parameters_number = incoming_packet[6];
            // The loop stops at the stated count, at the 14-slot array, or when the packet has no
            // room for both bytes. For i = 2, that last check needs 7 + 4 + 1 = 12 < Length, which
            // means a packet of at least 13 bytes.
            for (int i = 0; i < parameters_number && i < A2d_parameters.Length && 7 + i * 2 + 1 < incoming_packet.Length; i++)
            {
                A2d_parameters[i] = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 7 + i * 2);
            }
        }

        /// <summary>
        /// The method's result is WaitOne's result: true if the analyzer set the event within
        /// max_waiting_time milliseconds, false otherwise.
        /// </summary>
        public override bool Wait_for_acknowledge(int max_waiting_time = 500)
        {
            // Clears any leftover signal, such as the constructor's initial one or an earlier
            // reply, so only a Set made after this point can release the wait.
            Acknowledge_recived_auto_reset_event.Reset();
            // An AutoResetEvent resets itself when it releases a waiter, so each Set satisfies
            // exactly one wait.
            if (!Acknowledge_recived_auto_reset_event.WaitOne(max_waiting_time))
                return false;
            else
                return true;
        }
    }
}

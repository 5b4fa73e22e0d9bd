/*
 * Stand-in for the robot device (RK, RS, RC, RX or RT) on its serial connector (protocol.md §4-§7). It keeps in
 * memory what the robot keeps: EEPROM parameters 0..550 with their defaults (the RK operation and battery-run-time logs
 * live there, ids 190-259 and 81-130), EEPROM strings 0..17 (serial numbers), its configuration and software
 * version, motors, battery, clock, user/failure/stop messages, BIT runs, the weekly program, the SD card (a
 * folder) and its stored firmware image (the ROM CRC is computed over it). An RK robot (and any robot started
 * with --long) answers in long frames, takes RK BIT requests and switches to its boot loader (RkBootLoader.cs)
 * on message 36; the others answer in short frames and take a firmware image from their programmer in the page
 * protocol of stubs/OutsideLibraries/PageProtocol.cs (PageLoader.cs).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    public sealed class Robot : Device
    {
        const int HighestParameterId = 550, HighestStringId = 17, Empty = -1;
        const int BootModeMessage = 36;
        const int Idle = 0, Operating = 1, Sleeping = 2, Charging = 3, FinalTest = 4;
        static readonly string[] Kinds = { "RS", "RC", "RX", "RT", "RK" }; // RobotType 1..5 (protocol.md §3)
        // RK log columns (RkAPI.Commands.cs:430-500): first id of each 10-slot column; the first column is the date (-1 = free slot).
        static readonly int[] OperationLog = { 190, 250, 200, 210, 220, 230, 240 }; // date, day count, time, battery, run minutes, stop reason, zone
        static readonly int[] BatteryLog = { 81, 91, 101, 111, 121 };              // date, battery, start time, day count, controller time

        sealed class Bit
        {
            public int Id, Type, State = 1;
            public short[] Inputs;
            public long Error;
        }

        readonly string kind;
        readonly byte robotType;
        readonly string sdFolder;
        readonly int[] parameters = new int[HighestParameterId + 1];
        readonly int[] defaults = new int[HighestParameterId + 1];
        readonly string[] strings;
        readonly string[] stringDefaults;
        readonly RkBootLoader bootLoader;
        readonly PageLoader pageLoader;
        readonly Timer debugTimer;
        byte[] image;

        // Configuration (protocol.md §6.1, worked examples §11).
        int softwareConfiguration = 3, softwareRelease = 0x0102, mainboardVersion = 4, modelId = 0x0010, brandId = 1, softwareTestId = 7;
        int monitorRelease = 0x0203, monitorTestId = 8, bleSoftwareId = 9, uiSoftwareId = 0x0405, wireSignalType = 1;

        // Motors, motion and power.
        int leftDirection, leftPwm, rightDirection, rightPwm, mowDirection, mowPwm, driveOvercurrent, mowOvercurrent;
        double leftTicks, rightTicks, heading, distance, batteryPercent = 87, lastAdvance;

        // Operation state.
        int operationState, operationZone, lastButton = 0xFF, resetCount, sleepCounter = 3000, multimeterCurrent;
        bool gsmOn, debugOn, debugOverUsb;
        DateTime lastDebugSwitch = DateTime.MinValue, sleepCounterSet = DateTime.UtcNow, operationStarted, booted = DateTime.UtcNow;
        TimeSpan clockOffset;
        byte[] weeklyProgram = { 0xFF, 0x01, 0x15, 0x21, 0x43, 0x65, 0x07, 0x01, 0x02, 0x58, 0x04, 0xB0, 0x00, 0x3C, 0x00, 0x78 };

        // Waiting for the next user_message request (protocol.md §6.9): bit0 status message, bit1 failure, bit2 stop reason.
        int messageFlags, statusMessageId, stopReason, failureId;
        Bit bit;
        Timer bitTimer;

        public Robot(Link link, string kind, string sdFolder, string imagePath, bool longForm) : base(link)
        {
            this.kind = kind;
            this.sdFolder = sdFolder;
            robotType = (byte)(Array.IndexOf(Kinds, kind) + 1);
            LongForm = longForm;
            image = imagePath != null ? File.ReadAllBytes(imagePath) : Generated(65536, robotType);
            for (int id = 0; id <= HighestParameterId; id++)
                defaults[id] = DefaultParameter(id);
            Array.Copy(defaults, parameters, defaults.Length);
            stringDefaults = DefaultStrings();
            strings = (string[])stringDefaults.Clone();
            if (LongForm)
            {
                SeedLogs();
                bootLoader = new RkBootLoader(link);
                bootLoader.Install(0, image, softwareRelease >> 8, softwareRelease & 0xFF, softwareTestId);
                bootLoader.Install(1, Generated(16384, 11), monitorRelease >> 8, monitorRelease & 0xFF, monitorTestId);
                bootLoader.Install(2, Generated(8192, 12), 1, 0, 0);
                bootLoader.Install(3, Generated(8192, 13), uiSoftwareId >> 8, uiSoftwareId & 0xFF, 0);
                bootLoader.Left += BootLoaderLeft;
            }
            else
            {
                pageLoader = new PageLoader(link, kind == "RS" || kind == "RC" ? 'R' : 'T');
                pageLoader.Programmed += PagesProgrammed;
                pageLoader.Run += Reset;
            }
            SeedSdCard();
            debugTimer = new Timer(_ => DebugTick(), null, 500, 500);
        }

        byte[] Image => bootLoader != null ? bootLoader.Slots[0].Image : image;

        public override void Feed(byte b)
        {
            if (bootLoader != null && bootLoader.Active)
            {
                lock (Sync)
                    bootLoader.Feed(b);
                return;
            }
            if (pageLoader != null && !Framing)
                lock (Sync)
                    if (pageLoader.Take(b))
                        return;
            base.Feed(b);
        }

        protected override void Handle(Request r)
        {
            Console.WriteLine("rx " + r);
            if (operationState == Sleeping && r.Id != 16)
                operationState = Idle; // any request wakes the robot
            switch (r.Id)
            {
                case 1: Reply(r, A2d()); break;
                case 2: Telemetry(r); break;
                case 3: StartBit(r); break;
                case 6: Reply(r, new Bytes().U32(Lookup(parameters, r.U16(0)))); break;
                case 12: Reply(r, new Bytes().U32(Lookup(defaults, r.U16(0)))); break;
                case 7: SetParameter(r, r.U16(0), r.S32(3)); break;
                case 8: FactoryDefault(r.U8(0)); Ack(r); break;
                case 9: Reply(r, new Bytes().Text(r.U16(0) <= HighestStringId ? strings[r.U16(0)] : "")); break;
                case 11: lastButton = r.U8(0); Report(1, status: 0x100 + lastButton); Reply(r, new byte[0]); break;
                case 13: StopMotors(); operationState = FinalTest; Ack(r); break;
                case 14: Reset(); Ack(r); break;
                case 15: Configuration(r); break;
                case 16: StopMotors(); operationState = Sleeping; Ack(r); break;
                case 17: StopMotors(); operationState = Charging; AppendBatteryLog(); Ack(r); break;
                case 18: operationState = Idle; Ack(r); break;
                case 19: Mow(r); Ack(r); break;
                case 21: Automatic(r.U8(0), r.U8(1)); Ack(r); break;
                case 22: Miscellaneous(r); break;
                case 23: SetString(r); break;
                case 24: Drive(r.U8(0), r.U8(1), r.U8(2), r.U8(3)); Ack(r); break;
                case 25:
                case 32: Range(r, parameters); break;
                case 30: Range(r, defaults); break;
                case 26: RemoteControl(r); Ack(r); break;
                case 27: UserMessage(r); break;
                case 28: SpecialInformation(r); break;
                case 29: ExternalData(r); Ack(r); break;
                case 31:
                    for (int i = 2; i + 3 < r.Data.Length; i += 4)
                        SetParameter(null, r.U16(0) + (i - 2) / 4, r.S32(i));
                    Ack(r);
                    break;
                case 34: Reply(r, new Bytes().U16(RomCrc(Image))); break;
                case BootModeMessage when bootLoader != null:
                    StopMotors();
                    bootLoader.Enter(); // no answer: the host switches to DFU frames (protocol.md §9.1)
                    Console.WriteLine("boot mode");
                    break;
                case 5: SetSleepCounter(sleepCounter); Ack(r); break; // Dummy keeps the robot awake
                case 10:
                case 20:
                case 33: Ack(r); break;
                default: Ack(r, Failed); break;
            }
        }

        // ---------------------------------------------------------------- configuration, EEPROM, strings

        void Configuration(Request r)
        {
            var body = new Bytes().U8(robotType).U8(softwareConfiguration).U16(softwareRelease).U8(mainboardVersion);
            if (LongForm)
            {
                body.U16(modelId).U16(brandId).U8(softwareTestId).U16(monitorRelease).U8(monitorTestId).U8(bleSoftwareId).U16(uiSoftwareId).U8(wireSignalType);
                Reply(r, body);
            }
            else
                Send(15, body); // the short configuration reply carries no packet ids
        }

        static int Lookup(int[] table, int id) => id <= HighestParameterId ? table[id] : Empty;

        void SetParameter(Request r, int id, int value)
        {
            if (id <= HighestParameterId)
                parameters[id] = value;
            if (r != null)
                Ack(r, id <= HighestParameterId ? Success : Failed);
        }

        /// <summary>Range reads: the values of ids first..last, FFFFFFFF for ids the robot lacks (protocol.md §6.3).</summary>
        void Range(Request r, int[] table)
        {
            int first = r.U16(0), count = Math.Min(r.U16(2) - first + 1, LongForm ? 125 : 62);
            var values = new Bytes();
            for (int i = 0; i < count; i++)
                values.U32(Lookup(table, first + i));
            Reply(r, values);
        }

        /// <summary>1 software, 2 hardware, 4 release, 6 upgrade: defaults; 5 out of the box: strings too; 3 erase: empty EEPROM.
        /// A hardware default keeps the serial numbers: the mainboard replacement writes the robot's just before it (Manager.Robot.cs).</summary>
        void FactoryDefault(int type)
        {
            for (int id = 0; id <= HighestParameterId; id++)
                parameters[id] = type == 3 ? Empty : defaults[id];
            if (type == 5)
                Array.Copy(stringDefaults, strings, strings.Length);
        }

        void SetString(Request r)
        {
            int id = r.U16(0), length = Math.Min(r.U8(3), Math.Max(0, r.Data.Length - 4));
            if (id <= HighestStringId)
                strings[id] = Encoding.ASCII.GetString(r.Data, 4, length);
            Ack(r, id <= HighestStringId ? Success : Failed);
        }

        int DefaultParameter(int id)
        {
            switch (id)
            {
                case 1: case 2: case 3: case 7: return 1;        // on/off, drive configuration, SD card, Bluetooth
                case 8: case 9: case 55: case 78: case 305: return 0; // wake-ups, watchdog reason, debug bitmap, sleep, GSM
                case 342: return modelId;
            }
            if (LongForm && id >= 81 && id <= 130)
                return id <= 100 ? Empty : ushort.MaxValue;
            if (LongForm && id >= 190 && id <= 259)
                return id < 200 || id >= 250 ? Empty : id < 220 ? ushort.MaxValue : byte.MaxValue;
            return (id * 37 + 11) % 200;
        }

        string[] DefaultStrings()
        {
            var list = new List<string>
            {
                kind + " mainboard V" + mainboardVersion, kind + robotType + "000123", "MB" + robotType + "000456",
                "mail.example", "robot@mail.example", "robot", "secret", "client.example", "internet", "user", "pass",
                "http.example", "25", "8997201000000000001", "0011223344A1", "0011223344A2", "0011223344A3"
            };
            if (LongForm)
                list.Insert(0, ""); // RK string ids start at 1 (RkAPI.Enums.cs EepromStringId)
            while (list.Count <= HighestStringId)
                list.Add("");
            return list.Take(HighestStringId + 1).ToArray();
        }

        // ---------------------------------------------------------------- logs (RK EEPROM columns)

        static int Days(DateTime t) => (int)(t.Date - new DateTime(1970, 1, 1)).TotalDays;
        static int LogDate(DateTime t) => Days(t) * 86400; // the log date columns hold seconds since 1970 (GlobalFunctions.Convert_date_robot_to_pc)

        void SeedLogs()
        {
            var today = DateTime.Now.Date;
            for (int i = 0; i < 5; i++)
            {
                var day = today.AddDays(i - 5);
                AppendLog(OperationLog, LogDate(day), 100 + i, 9 * 60 + 15 * i, 25000 - 100 * i, 60 + 5 * i, 1, 0);
                AppendLog(BatteryLog, LogDate(day), 25200 - 50 * i, 8 * 60, 100 + i, 480 + 10 * i);
            }
        }

        /// <summary>Writes one row into the first free slot of a 10-slot log, dropping the oldest row when all are used.</summary>
        void AppendLog(int[] columns, params int[] values)
        {
            int slot = 0;
            while (slot < 10 && parameters[columns[0] + slot] != Empty)
                slot++;
            if (slot == 10)
            {
                foreach (int column in columns)
                    Array.Copy(parameters, column + 1, parameters, column, 9);
                slot = 9;
            }
            for (int c = 0; c < columns.Length; c++)
                parameters[columns[c] + slot] = values[c];
        }

        void AppendOperationLog(int reason)
        {
            if (!LongForm)
                return;
            var now = RobotClock;
            int minutes = (int)(DateTime.UtcNow - operationStarted).TotalMinutes;
            AppendLog(OperationLog, LogDate(now), Days(now) - Days(booted), (int)now.TimeOfDay.TotalMinutes, BatteryMv, minutes, reason, operationZone);
        }

        void AppendBatteryLog()
        {
            if (!LongForm)
                return;
            var now = RobotClock;
            int runMinutes = (int)(DateTime.UtcNow - booted).TotalMinutes;
            AppendLog(BatteryLog, LogDate(now), BatteryMv, (int)now.TimeOfDay.TotalMinutes, Days(now) - Days(booted), runMinutes);
        }

        // ---------------------------------------------------------------- motors, power, readings

        DateTime RobotClock => DateTime.Now + clockOffset;
        static int Signed(int direction, int pwm) => direction == 2 ? -pwm : pwm;
        int BatteryMv => 21000 + (int)(42 * batteryPercent) + Noise.Next(-15, 16);
        int BatteryMa => operationState == Charging ? 2000 : -(300 + 12 * (leftPwm + rightPwm) + 25 * mowPwm);
        int DriveCurrent(int pwm) => pwm == 0 ? 0 : 12 * pwm + Noise.Next(-10, 11);
        int MowCurrent => mowPwm == 0 ? 0 : 25 * mowPwm + Noise.Next(-20, 21);
        int Temperature => Wave(31 + (leftPwm + rightPwm + mowPwm) / 30.0, 2, 600, 0.4);

        /// <summary>Integrates odometers, heading, distance and battery since the last call.</summary>
        void Advance()
        {
            double now = Seconds, dt = now - lastAdvance;
            lastAdvance = now;
            double left = Signed(leftDirection, leftPwm), right = Signed(rightDirection, rightPwm);
            leftTicks += 2 * left * dt;
            rightTicks += 2 * right * dt;
            distance += Math.Abs(left + right) / 2 * dt;
            heading = ((heading + (left - right) * 0.9 * dt) % 360 + 360) % 360;
            batteryPercent += operationState == Charging ? 0.5 * dt : -(0.002 + (Math.Abs(left) + Math.Abs(right) + mowPwm) / 40000.0) * dt;
            batteryPercent = Math.Max(0, Math.Min(100, batteryPercent));
        }

        void StopMotors()
        {
            Advance();
            leftPwm = rightPwm = mowPwm = 0;
        }

        /// <summary>Drive pwm is a percentage; above 100 the overcurrent protection stops the motors and reports failure 6.</summary>
        void Drive(int ld, int lp, int rd, int rp)
        {
            Advance();
            leftDirection = ld;
            leftPwm = lp;
            rightDirection = rd;
            rightPwm = rp;
            driveOvercurrent = (lp > 100 ? 1 : 0) | (rp > 100 ? 2 : 0);
            if (driveOvercurrent != 0)
                Failure(6);
        }

        /// <summary>4 bytes: u16 time, pwm, direction (RC/RK Mow_motors_enable); 8 bytes: RK Robot_set_mow_pwm (direction [6], pwm [7]).</summary>
        void Mow(Request r)
        {
            Advance();
            bool rk = r.Data.Length >= 8;
            mowPwm = r.U8(rk ? 7 : 2);
            mowDirection = r.U8(rk ? 6 : 3);
            mowOvercurrent = mowPwm > 100 ? 1 : 0;
            if (mowOvercurrent != 0)
                Failure(7);
        }

        /// <summary>Base layout: ids = flags, direction, data = speed; RK layout: data = flags, direction, speed, 00 00.</summary>
        void RemoteControl(Request r)
        {
            bool rk = r.Data.Length >= 5;
            int flags = rk ? r.U8(0) : r.Id1, direction = rk ? r.U8(1) : r.Id2, speed = rk ? r.U8(2) : r.U8(0);
            double left, right;
            switch (direction)
            {
                case 0: left = 1; right = 1; break;
                case 22: left = 1; right = 0.5; break;
                case 45: left = 1; right = -1; break;
                case 67: left = -1; right = -0.5; break;
                case 90: left = -1; right = -1; break;
                case 112: left = -0.5; right = -1; break;
                case 135: left = -1; right = 1; break;
                case 157: left = 0.5; right = 1; break;
                default: left = 0; right = 0; break;
            }
            Drive(left < 0 ? 2 : 1, (int)Math.Abs(left * speed), right < 0 ? 2 : 1, (int)Math.Abs(right * speed));
            mowPwm = (flags & 2) != 0 ? 80 : 0;
        }

        /// <summary>Mode 0 stops (stop reason 1, an operation log row); modes 1.. start mowing in the given zone (status message = mode).</summary>
        void Automatic(int mode, int zone)
        {
            if (mode == 0)
            {
                if (operationState == Operating)
                {
                    AppendOperationLog(1);
                    Report(4, stop: 1);
                }
                StopMotors();
                operationState = Idle;
                return;
            }
            Drive(1, 50, 1, 50);
            mowPwm = 80;
            operationState = Operating;
            operationZone = zone;
            operationStarted = DateTime.UtcNow;
            Report(1, status: mode);
        }

        void Reset()
        {
            StopMotors();
            resetCount++;
            booted = DateTime.UtcNow;
            operationState = Idle;
            debugOn = false;
            bit = null;
            messageFlags = 0;
        }

        void Failure(int id)
        {
            StopMotors();
            if (operationState == Operating)
                AppendOperationLog(2);
            operationState = Idle;
            Report(2, failure: id);
            if (LongForm && bit != null && bit.State == 1)
            {
                bit.State = 4;
                bit.Error |= 1L << id;
                Send(3, new Bytes { 0x50, 0x50 }.Concat(BitPayload(id, 2, 4, bit.Error, new short[0])).ToList()); // failure report, [9] = 2
            }
        }

        void Report(int flags, int status = 0, int stop = 0, int failure = 0)
        {
            messageFlags |= flags;
            if ((flags & 1) != 0) statusMessageId = status;
            if ((flags & 2) != 0) failureId = failure;
            if ((flags & 4) != 0) stopReason = stop;
        }

        /// <summary>Reports what happened since the last request once, then clears it (flags 0: nothing to report).</summary>
        void UserMessage(Request r)
        {
            var body = new Bytes().U8(messageFlags).U16(statusMessageId).U16(stopReason).U16(failureId);
            if (LongForm)
                Reply(r, body);
            else
                Send(27, body); // the short user-message reply carries no packet ids
            messageFlags = statusMessageId = stopReason = failureId = 0;
        }

        void ExternalData(Request r)
        {
            int type = r.U16(0);
            if (type == 2)
                multimeterCurrent = r.S32(2);
            else if (r.Data.Length >= 9) // 1 date and time (RS/RC send FF FF, protocol.md §10.9)
            {
                var clock = new DateTime(r.U16(4), Math.Max(1, r.U8(3)), Math.Max(1, r.U8(2)), r.U8(7), r.U8(8), 0);
                clockOffset = clock - DateTime.Now;
            }
        }

        List<int> A2dValues()
        {
            Advance();
            int battery = BatteryMv, temperature = Temperature, dl = DriveCurrent(leftPwm), dr = DriveCurrent(rightPwm), mow = MowCurrent;
            int lift = Wave(512, 4, 7, 2), charge = operationState == Charging ? 28000 : 0;
            if (kind == "RS")
                return new List<int>
                {
                    Wave(45, 5, 900, 1), temperature, battery / 6, 2 * battery / 6, 3 * battery / 6, 4 * battery / 6, 5 * battery / 6, battery, 0, 0,
                    0, Wave(20, 0, 1, 3), Wave(20, 0, 1, 3), 0, charge, Wave(140, 10, 11, 3), mow / 2, dl, dr, mow / 2, temperature + 4, temperature + 4,
                    mainboardVersion, temperature - 2, 24000, 0, 0, Math.Abs(BatteryMa), (int)distance & 0xFFFF, Math.Abs(BatteryMa) / 10
                };
            return new List<int>
            {
                Math.Abs(BatteryMa), mainboardVersion, dr, dl, temperature + 3, lift, lift, mow / 2, mow / 2, lift, lift,
                temperature + 5, temperature + 5, 0, temperature - 4, charge, battery, 150 + Math.Abs(BatteryMa) / 10
            };
        }

        Bytes A2d()
        {
            var values = A2dValues();
            var body = new Bytes().U8(values.Count);
            values.ForEach(v => body.U16(v));
            return body;
        }

        /// <summary>RK: the 196-byte telemetry frame (protocol.md §6.6); RS/RC: an empty telemetry reply.</summary>
        void Telemetry(Request r)
        {
            if (!LongForm)
            {
                Reply(r, new byte[0]);
                return;
            }
            Advance();
            var t = new byte[187]; // frame bytes 8..194
            void Put(int offset, int size, long value)
            {
                for (int i = 0; i < size; i++)
                    t[offset - 8 + i] = (byte)(value >> 8 * (size - 1 - i));
            }
            var clock = RobotClock;
            int lift = Wave(512, 4, 7, 2), temperature = Temperature;
            Put(9, 2, lift); Put(11, 2, lift); Put(13, 2, lift); Put(186, 2, lift);
            Put(19, 1, lastButton); Put(20, 1, softwareConfiguration); Put(21, 2, softwareRelease); Put(23, 1, mainboardVersion);
            Put(24, 1, leftPwm); Put(25, 1, rightPwm); Put(26, 2, DriveCurrent(leftPwm)); Put(28, 2, DriveCurrent(rightPwm));
            Put(30, 1, leftPwm / 2); Put(31, 1, rightPwm / 2); Put(32, 1, driveOvercurrent);
            Put(33, 1, mowPwm); Put(34, 2, MowCurrent); Put(36, 1, mowOvercurrent);
            Put(37, 2, Wave(0, 0, 1, 12)); Put(39, 2, Wave(0, 0, 1, 12)); Put(41, 2, Wave(1000, 0, 1, 12));
            Put(43, 1, 1); Put(44, 1, Wave(120, 8, 13, 2)); Put(45, 1, Wave(118, 8, 13, 2)); Put(50, 1, 1);
            Put(55, 2, (int)heading); Put(57, 4, (long)distance); Put(61, 4, (long)leftTicks); Put(65, 4, (long)rightTicks);
            Put(69, 2, BatteryMv); Put(71, 2, BatteryMa); Put(73, 1, operationState == Charging ? 2 : 1);
            Put(74, 2, operationState == Charging ? 28000 : 0); Put(76, 2, operationState == Charging ? 2000 : 0);
            Put(87, 1, temperature); Put(89, 1, (leftDirection == 2 ? 1 : 0) | (rightDirection == 2 ? 2 : 0) | (mowDirection == 2 ? 4 : 0));
            Put(92, 1, (int)(DateTime.UtcNow - booted).TotalSeconds); Put(95, 1, softwareTestId);
            Put(98, 4, (long)clock.TimeOfDay.TotalSeconds); Put(102, 4, Days(clock)); Put(106, 1, modelId); Put(107, 1, bleSoftwareId);
            Put(170, 2, 35 * mowPwm); Put(172, 2, 35 * mowPwm); Put(178, 2, temperature + 5);
            Put(183, 2, (int)(50 * batteryPercent)); Put(185, 1, (int)batteryPercent); Put(193, 2, temperature - 3);
            Reply(r, t);
        }

        void SpecialInformation(Request r)
        {
            int type = r.U8(0);
            var values = type == 1 ? new[] { BatteryMv, BatteryMa, Temperature }
                : type == 2 ? new[] { leftPwm, rightPwm, mowPwm }
                : type == 3 ? new[] { operationState, SleepRemaining, resetCount }
                : type == 4 ? new[] { multimeterCurrent }
                : new int[0];
            var body = new Bytes().U8(type);
            foreach (int v in values)
                body.U16(v);
            Reply(r, body);
        }

        string Mac => "0C1A2B3C4D" + robotType.ToString("X2"); // the Bluetooth module's address, 12 hex digits

        int SleepRemaining => Math.Max(0, sleepCounter - (int)(DateTime.UtcNow - sleepCounterSet).TotalSeconds);

        void SetSleepCounter(int value)
        {
            sleepCounter = value;
            sleepCounterSet = DateTime.UtcNow;
        }

        // ---------------------------------------------------------------- miscellaneous (protocol.md §5.2, §6.7)

        void Miscellaneous(Request r)
        {
            int sub = r.U16(0);
            var data = r.Data.Skip(2).ToArray();
            int First() => data.Length > 0 ? data[0] : 0;
            var reply = new Bytes();
            switch (sub)
            {
                case 0: // RS sends 0 for keep-alive and sleep-counter reset alike (protocol.md §5.2)
                case 28: SetSleepCounter(sleepCounter); break; // keep-alive restarts the sleep counter
                case 71: SetSleepCounter(data.Length >= 2 ? data[0] << 8 | data[1] : 3000); break;
                case 3: reply.U16(HighestParameterId).U16(HighestStringId); break;
                case 4: reply.U16(150 + Math.Abs(BatteryMa) / 10); break;
                case 7: reply.U16(30).U16(3200).U8(1).U16(110); break;
                case 11: reply.U8(operationState).U8(lastButton).U8(gsmOn ? 1 : 0).U16(SleepRemaining).U16(resetCount); break;
                case 13: reply.AddRange(weeklyProgram); break;
                case 61: Array.Copy(data, weeklyProgram, Math.Min(data.Length, weeklyProgram.Length)); break;
                case 14: messageFlags = 0; break;
                case 15:
                case 16:
                    if (!LongForm)
                    {
                        SendShort(AckBle, new Bytes { 22, r.Id1, r.Id2 }.U16(sub)); // the BLE module took it (protocol.md §6.11)
                        return;
                    }
                    reply.U8(0);
                    break;
                case 17: reply.U8(0).Text(Mac); break;
                case 21: reply.U8(0); break;
                case 27: reply.Text(Mac); break;
                case 29: reply.U16(Enumerable.Range(0, HighestParameterId + 1).Count(id => parameters[id] != defaults[id])); break;
                case 32: reply.U16(RomCrc(Image.Skip(Image.Length / 4 * (First() & 3)).Take(Image.Length / 4).ToArray())).U16(First()); break;
                case 38: gsmOn = First() != 0; break;
                case 42: reply.U8(wireSignalType).U16(9600).U16(19200).U16(Wave(100, 3, 17)).U16(Wave(100, 3, 19)).U16(40); break;
                case 43: reply.U16(monitorRelease).U8(monitorTestId); break;
                case 51: reply.AddRange(data); break;
                case 54:
                    for (int i = 0; i < 20; i++)
                        reply.U16(Wave(300 + 20 * i, 15, 30 + i, 3));
                    break;
                case 65: reply.U8(2).U16(gsmOn ? 1 : 0).U16(gsmOn ? Wave(-70, 4, 40) : 0); break;
                case 73: SwitchDebug(First() != 0); break;
                case 77: SdCard(r, data); return;
                case 79 when LongForm && bit != null: Send(3, new Bytes { 0x50, 0x50 }.Concat(BitPayload(bit)).ToList()); return;
            }
            MiscReply(r, reply);
        }

        /// <summary>RK sends two Misc 73 frames back to back: enable, then "link is USB"; a single frame (RS, BLE) is the enable.</summary>
        void SwitchDebug(bool value)
        {
            bool second = LongForm && (DateTime.UtcNow - lastDebugSwitch).TotalMilliseconds < 300;
            lastDebugSwitch = second ? DateTime.MinValue : DateTime.UtcNow;
            if (second)
                debugOverUsb = value;
            else
                debugOn = value;
            Console.WriteLine("debug " + (debugOn ? "on" : "off") + (debugOverUsb ? " (usb)" : ""));
        }

        /// <summary>While debug is on: a Debug_text line and a Debug_binary row (i16: prefix 100, type 1, row 1, values) every 500 ms.</summary>
        void DebugTick()
        {
            lock (Sync)
            {
                if (!debugOn || (bootLoader != null && bootLoader.Active))
                    return;
                Advance();
                string line = $"t={Seconds:F1} bat={BatteryMv} cur={BatteryMa} L={Signed(leftDirection, leftPwm)} R={Signed(rightDirection, rightPwm)}"
                    + $" mow={mowPwm} state={operationState}\r\n";
                SendShort(DebugText, Encoding.ASCII.GetBytes(line));
                var values = new Bytes().U8(2);
                foreach (int v in new[] { 100, 1, 1, BatteryMv / 10, leftPwm, rightPwm, mowPwm, Temperature })
                    values.U16(v);
                SendShort(DebugBinary, values);
            }
        }

        // ---------------------------------------------------------------- SD card (RK Misc 77, protocol.md §6.8)

        void SeedSdCard()
        {
            if (Directory.Exists(sdFolder))
                return;
            Directory.CreateDirectory(sdFolder);
            var day = DateTime.Now.Date.AddDays(-1);
            File.WriteAllText(Path.Combine(sdFolder, "LOG0001.TXT"), string.Concat(Enumerable.Range(0, 40).Select(i =>
                $"{day.AddMinutes(9 * 60 + i):yyyy-MM-dd HH:mm} zone=0 battery={25200 - 10 * i} state=mowing\r\n")));
            File.WriteAllText(Path.Combine(sdFolder, "ERR0001.TXT"), $"{day.AddHours(11):yyyy-MM-dd HH:mm} failure=6 drive overcurrent\r\n");
        }

        FileInfo[] SdFiles() => new DirectoryInfo(sdFolder).GetFiles().OrderBy(f => f.Name, StringComparer.Ordinal).ToArray();

        /// <summary>1 list (one reply per file, then END with the count), 2 content (chunks, then END), 3 delete one, 4 delete all.</summary>
        void SdCard(Request r, byte[] data)
        {
            int command = data.Length > 0 ? data[0] : 0;
            string name = Path.GetFileName(Encoding.UTF8.GetString(data.Skip(1).TakeWhile(b => b != 0).ToArray()));
            string path = Path.Combine(sdFolder, name);
            var files = SdFiles();
            switch (command)
            {
                case 1:
                    for (int i = 0; i < files.Length; i++)
                    {
                        var t = files[i].LastWriteTime;
                        int date = (t.Year - 1980) << 9 | t.Month << 5 | t.Day, time = t.Hour << 11 | t.Minute << 5 | t.Second / 2;
                        MiscReply(r, new Bytes().U16(i + 1).U32(files[i].Length).U32(date).U32(time).Text(files[i].Name));
                        Thread.Sleep(10);
                    }
                    MiscReply(r, new Bytes().U16(files.Length).Concat(new byte[12]).Concat(Encoding.ASCII.GetBytes("END")).ToList());
                    break;
                case 2:
                    var content = name.Length > 0 && File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
                    for (int start = 0, end; start < content.Length; start = end)
                    {
                        end = Math.Min(content.Length, start + 200);
                        while (end < content.Length && (content[end] & 0xC0) == 0x80)
                            end--; // never split a UTF-8 character
                        MiscReply(r, content.Skip(start).Take(end - start).ToList());
                        Thread.Sleep(10);
                    }
                    MiscReply(r, Encoding.ASCII.GetBytes("END"));
                    break;
                case 3:
                    bool found = name.Length > 0 && File.Exists(path);
                    if (found)
                        File.Delete(path);
                    MiscReply(r, new Bytes().U8(found ? 0 : 1));
                    break;
                case 4:
                    foreach (var file in files)
                        file.Delete();
                    MiscReply(r, new Bytes().U8(0));
                    break;
                default:
                    MiscReply(r);
                    break;
            }
        }

        // ---------------------------------------------------------------- BIT (protocol.md §5.3, §6.4)

        /// <summary>
        /// Acknowledges with 50 50, then runs the test for 200 ms. A test passes unless an input value is negative
        /// (input k negative sets error bit k); the outputs report the inputs as measured, one per input. Calibration state
        /// requests (type 2) are answered at once: calibrated.
        /// </summary>
        void StartBit(Request r)
        {
            int at = LongForm ? 1 : 0, type = r.U8(at), id = r.U8(at + 1), count = r.U8(at + 2);
            var inputs = Enumerable.Range(0, count).Select(i => (short)r.U16(at + 3 + 2 * i)).ToArray();
            Ack(r);
            if (type == 2)
            {
                Reply(r, LongForm ? BitPayload(id, 2, 3, 0, new short[0]) : new Bytes().U16(0));
                return;
            }
            var started = new Bit { Id = id, Type = type, Inputs = inputs };
            bit = started;
            bitTimer?.Dispose();
            bitTimer = new Timer(_ => FinishBit(started), null, 200, Timeout.Infinite);
        }

        void FinishBit(Bit finished)
        {
            lock (Sync)
            {
                if (bit != finished || finished.State != 1)
                    return;
                for (int k = 0; k < finished.Inputs.Length && k < 32; k++)
                    if (finished.Inputs[k] < 0)
                        finished.Error |= 1L << k;
                finished.State = finished.Error == 0 ? 3 : 4;
                Console.WriteLine($"bit {finished.Id} " + (finished.State == 3 ? "passed" : "failed"));
                if (LongForm)
                {
                    Send(3, new Bytes { 0x50, 0x50 }.Concat(BitPayload(finished)).ToList());
                    return;
                }
                var body = new Bytes { 0x50, 0x50 }.U16(finished.Error == 0 ? 0 : 1);
                if (finished.Inputs.Length > 0) // smart result: n_out, n_in, errors, warnings, inputs, outputs
                {
                    body.U16(2 * finished.Inputs.Length).U16(finished.Inputs.Length).U32(finished.Error).U32(0);
                    foreach (short v in finished.Inputs.Concat(finished.Inputs))
                        body.U16(v);
                }
                Send(3, body);
            }
        }

        Bytes BitPayload(Bit b) => BitPayload(b.Id, b.Type, b.State, b.Error, b.Inputs);

        /// <summary>RK result from [8]: id, type, state, stage, fail stage, user message, errors, n_in, n_out, inputs, outputs.</summary>
        static Bytes BitPayload(int id, int type, int state, long error, short[] inputs)
        {
            var body = new Bytes().U8(id).U8(type).U8(state).U8(0).U8(state == 4 ? 1 : 0).U16(0).U32(error).U8(inputs.Length).U8(inputs.Length);
            foreach (short v in inputs.Concat(inputs))
                body.U16(v);
            return body;
        }

        // ---------------------------------------------------------------- firmware

        /// <summary>The CRC-32 of protocol.md §9.4 folded to 16 bits (high half XOR low half); never 0, which the host ignores.</summary>
        static int RomCrc(byte[] data)
        {
            uint crc = RkBootLoader.Crc32(0xFFFFFFFF, data);
            int folded = (int)((crc >> 16) ^ (crc & 0xFFFF));
            return folded == 0 ? 1 : folded;
        }

        static byte[] Generated(int size, int seed)
        {
            var bytes = new byte[size];
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        /// <summary>The programmer's pages are in and their CRC matched: they are the stored image now (the ROM CRC follows it).</summary>
        void PagesProgrammed(byte[] programmed)
        {
            image = programmed;
            StopMotors();
            Console.WriteLine($"image stored: {image.Length} bytes, ROM CRC {RomCrc(image):X4}");
        }

        /// <summary>Back from the boot loader: the configuration reports the versions now installed.</summary>
        void BootLoaderLeft()
        {
            var controller = bootLoader.Slots[0];
            softwareRelease = (int)(controller.Major << 8 | controller.Minor) & 0xFFFF;
            softwareTestId = (int)controller.Patch & 0xFF;
            monitorRelease = (int)(bootLoader.Slots[1].Major << 8 | bootLoader.Slots[1].Minor) & 0xFFFF;
            monitorTestId = (int)bootLoader.Slots[1].Patch & 0xFF;
            uiSoftwareId = (int)(bootLoader.Slots[3].Major << 8 | bootLoader.Slots[3].Minor) & 0xFFFF;
            Reset();
            Console.WriteLine($"left boot mode: release {softwareRelease:X4}, ROM CRC {RomCrc(Image):X4}");
        }
    }
}

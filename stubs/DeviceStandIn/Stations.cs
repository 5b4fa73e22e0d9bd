/*
 * Stand-in for the ATE test station, docking station and multimeter devices (protocol.md §4.2-§4.3, §5.4, §7.3-§7.5).
 * They answer in short frames. Requests that a device does not know (a robot's configuration request during
 * discovery, for one) get no answer, so none of them is ever taken for a robot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceStandIn
{
    /// <summary>
    /// Stand-in for the ATE test station (AteAPI in src/Server/AteAPI.cs): gardens (type 0 wire cut, 1 A, 2 B;
    /// length 0..11 = 0..1100 m; wire 1..3 ohm), LEDs, pneumatic pistons, high-current and output relays, ports and
    /// the two drive motors. Every Miscellaneous request is answered with a Miscellaneous reply repeating its sub-type;
    /// 77 adds the station's parameters. The garden current follows from the garden set up: 6 V over
    /// (2 ohm + wire x (length + 1)), while the active garden is open (state 1), else 0. A2d reports 14 values:
    /// garden current mA, supply mV, LED bitmap, pistons 1-6, high-current relays 1-6 and output relays 1-4 (bitmaps),
    /// left and right motor (direction << 8 | pwm), garden A, garden B, garden type, length, wire, inverse flag.
    /// </summary>
    public sealed class AteStation : Device
    {
        const int MainboardVersion = 2;
        int gardenType = 1, gardenLength, wire = 1, gardenA, gardenB, lastGarden = 1, leds, inverse;
        int leftDirection, leftPwm, rightDirection, rightPwm;
        readonly Dictionary<int, int> ports = new Dictionary<int, int>(); // pistons and relays are ports: 1 open

        public AteStation(Link link) : base(link) { }

        int GardenCurrent => (gardenType == 1 && gardenA == 1) || (gardenType == 2 && gardenB == 1)
            ? Wave(6000.0 / (2 + wire * (gardenLength + 1)), 0, 1, 3) : 0;

        protected override void Handle(Request r)
        {
            Console.WriteLine("rx " + r);
            switch (r.Id)
            {
                case 1:
                    var values = new List<int> { GardenCurrent, Wave(24000, 60, 50, 20), leds, Bitmap(57, 58, 59, 60, 61, 62), Bitmap(86, 91, 92, 80, 34, 29),
                        Bitmap(83, 84, 88, 90), leftDirection << 8 | leftPwm, rightDirection << 8 | rightPwm,
                        gardenA, gardenB, gardenType, gardenLength, wire, inverse };
                    var body = new Bytes().U8(values.Count);
                    values.ForEach(v => body.U16(v));
                    Reply(r, body);
                    break;
                case 22: Miscellaneous(r); break;
                case 24: // drive_motor: 1 forward, 2 backwards, pwm per side
                    leftDirection = r.U8(0);
                    leftPwm = r.U8(1);
                    rightDirection = r.U8(2);
                    rightPwm = r.U8(3);
                    Ack(r);
                    break;
            }
        }

        int Bitmap(params int[] portList) => portList.Select((port, i) => ports.TryGetValue(port, out int open) && open != 0 ? 1 << i : 0).Sum();

        void Open(int garden, int open)
        {
            gardenType = garden;
            lastGarden = garden;
            gardenA = garden == 1 ? open : 0;
            gardenB = garden == 2 ? open : 0;
        }

        void Miscellaneous(Request r)
        {
            int sub = r.U16(0);
            var reply = new Bytes();
            switch (sub)
            {
                case 73: // n x (01, port, 00, open); 72 (input/output configuration) is only acknowledged
                    for (int i = 0; i < r.U8(2); i++)
                        ports[r.U8(4 + 4 * i)] = r.U8(6 + 4 * i);
                    break;
                case 74:
                    gardenLength = r.U8(3);
                    wire = r.U8(4);
                    Open(r.U8(2), r.U8(5));
                    break;
                case 75: gardenA = gardenB = 0; break;
                case 76:
                    int bitmap = r.U16(2);
                    leds = r.U8(4) != 0 ? leds | bitmap : leds & ~bitmap;
                    break;
                case 77: reply.U8(gardenA).U8(gardenB).U8(lastGarden).U16(MainboardVersion).U16(GardenCurrent); break;
                case 78: Open(r.U8(2), 1); break;
                case 79: inverse = r.U8(2); break;
                case 80: gardenLength = r.U8(2); break;
                case 81: wire = r.U8(2); break;
                case 82:
                case 83:
                case 84: ports[r.U8(2)] = r.U8(3); break;
            }
            MiscReply(r, reply);
        }
    }

    /// <summary>
    /// Stand-in for the docking station (DockingStationAPI, protocol.md §7.4 PROPOSED): Misc 69 sets the wire signal
    /// type (1..3), Misc 70 reports signal type, wire loop state (1 closed), wire current (mA) and supply (mV);
    /// A2d reports current, supply and signal type. The wire current depends on the signal type (400 mA per step).
    /// </summary>
    public sealed class DockingStation : Device
    {
        int signalType = 1;

        public DockingStation(Link link) : base(link) { }

        int WireCurrent => signalType == 0 ? 0 : Wave(400 * signalType, 15, 20, 5);

        protected override void Handle(Request r)
        {
            Console.WriteLine("rx " + r);
            int supply = Wave(28000, 80, 45, 20);
            if (r.Id == 1)
                Reply(r, new Bytes().U8(3).U16(WireCurrent).U16(supply).U16(signalType));
            else if (r.Id == MiscellaneousId && r.U16(0) == 69)
            {
                signalType = r.U8(2);
                MiscReply(r);
            }
            else if (r.Id == MiscellaneousId && r.U16(0) == 70)
                MiscReply(r, new Bytes().U8(signalType).U8(1).U16(WireCurrent).U16(supply));
            else if (r.Id == MiscellaneousId)
                MiscReply(r);
        }
    }

    /// <summary>
    /// Stand-in for the multimeter (MultimeterAPI, protocol.md §7.5 PROPOSED): A2d answers one value, the measured
    /// current in mA, which drifts slowly around 1500 mA.
    /// </summary>
    public sealed class Multimeter : Device
    {
        public Multimeter(Link link) : base(link) { }

        protected override void Handle(Request r)
        {
            Console.WriteLine("rx " + r);
            if (r.Id == 1)
                Reply(r, new Bytes().U8(1).U16(Wave(1500, 120, 60, 8)));
        }
    }
}

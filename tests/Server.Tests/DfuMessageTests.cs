using System;
using System.Linq;
using Google.Protobuf;
using Xunit;

namespace Server.Tests
{
    public class DfuMessageTests
    {
        // One message per oneof case, each with non-default field values so every field goes on the wire.
        private static DfuMessage[] OneOfEachCase() => new[]
        {
            new DfuMessage { Data = new Data { Data_ = ByteString.CopyFrom(1, 2, 3, 0xFF) } },
            new DfuMessage { StartDfu = new StartDfu { Nop = true } },
            new DfuMessage { GetDfuInfo = new GetDfuInfo { Nop = true } },
            new DfuMessage { SetDfuTarget = new SetDfuTarget { WhichFw = FwType.UiApp } },
            new DfuMessage { FwInfo = new FwInfo { Target = FwType.Gsm, Size = 70000, Crc = 0xDEADBEEF, Major = 1, Minor = 2, Patch = 3 } },
            new DfuMessage { GetFwXstatus = new GetFwTransferStatus { WhichFw = FwType.Monitor, Type = TransferType.Target } },
            new DfuMessage { SetFwXstatus = new SetFwTransferStatus { WhichFw = FwType.Dock, Type = TransferType.Target,
                Status = new FwTransferStatus { BlockSize = 4096, StartAddr = 0x08020000, Offset = 8192, CrcAtOffset = 0xFFFFFFFF } } },
            new DfuMessage { FwXstatus = new FwTransferStatus { BlockSize = 256, Offset = 512 } },
            new DfuMessage { GetFwInfo = new GetFwInfo { WhichFw = FwType.Rble, Type = InfoType.Current } },
            new DfuMessage { SetFwInfo = new SetFwInfo { Type = InfoType.Current, Info = new FwInfo { Target = FwType.Mble, Size = 1024 } } },
            new DfuMessage { Ping = new Ping { Echo = 0x1234 } },
            new DfuMessage { DfuInfo = new DfuInfo { DfuState = DfuState.DfuLoading, FlashBuffSize = 4096, FwType = FwType.UiLoader } },
            new DfuMessage { LoadToTarget = new LoadToTarget { WhichFw = FwType.Monitor } },
            new DfuMessage { Abort = new Abort { Abort_ = true } },
            new DfuMessage { Response = new Response { Val = ResponseType.Noack } },
        };

        [Fact]
        public void Every_case_round_trips_through_its_bytes()
        {
            var messages = OneOfEachCase();
            var allCases = Enum.GetValues(typeof(DfuMessage.MessageTypeOneofCase)).Cast<DfuMessage.MessageTypeOneofCase>()
                .Where(c => c != DfuMessage.MessageTypeOneofCase.None);
            Assert.Equal(allCases.OrderBy(c => c), messages.Select(m => m.MessageTypeCase).OrderBy(c => c));

            foreach (var message in messages)
            {
                byte[] bytes = message.ToByteArray();
                Assert.Equal(bytes.Length, message.CalculateSize());
                var parsed = DfuMessage.Parser.ParseFrom(bytes);
                Assert.Equal(message.MessageTypeCase, parsed.MessageTypeCase);
                Assert.Equal(message, parsed);
                // Equality compares field values; the re-encoding must also match byte for byte.
                Assert.Equal(bytes, parsed.ToByteArray());
                // ToString goes through the descriptors, so RkBootReflection must accept the registered property names.
                Assert.StartsWith("{", parsed.ToString());
            }
        }

        [Fact]
        public void Known_messages_encode_to_expected_bytes()
        {
            // Field 11 (ping), length 3: field 1 varint 0x1234 = B4 24. Same bytes as protoc 23.3's Ping.
            Assert.Equal(new byte[] { 0x5A, 0x03, 0x08, 0xB4, 0x24 },
                new DfuMessage { Ping = new Ping { Echo = 0x1234 } }.ToByteArray());
            // SetFwInfo has no field 1: type is field 2 (tag 10), info field 3 (tag 1A).
            Assert.Equal(new byte[] { 0x52, 0x06, 0x10, 0x01, 0x1A, 0x02, 0x08, 0x05 },
                new DfuMessage { SetFwInfo = new SetFwInfo { Type = InfoType.Current, Info = new FwInfo { Target = FwType.Mble } } }.ToByteArray());
            // Defaults are not written: Response{ACK} is an empty body.
            Assert.Equal(new byte[] { 0x7A, 0x00 }, new DfuMessage { Response = new Response() }.ToByteArray());
        }

        [Fact]
        public void A_received_payload_that_is_no_message_is_dropped()
        {
            var programmer = (RkSoftwareProgrammer)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(RkSoftwareProgrammer));
            programmer.Analyze_incoming_communication_packet(null, new System.Collections.Generic.List<byte> { 0x0A, 0x05, 0x0A }); // data cut short
        }
    }
}

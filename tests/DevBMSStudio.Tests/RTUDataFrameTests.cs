/*
 * Builds Modbus-style RTU frames and parses replies checked against the request that was sent. The
 * tests cover request bytes with their CRC, the expected reply lengths, and how reply data is
 * decoded into DigitVarModel values and clock fields. They also expect CRC errors, wrong addresses
 * and exception codes to throw with readable text, and they parse parallel-bus frames in both
 * directions.
 */
using System;
using System.Linq;
using DevBMSStudio.DataBLL;
using DevBMSStudio.DataModels;
using Xunit;

namespace DevBMSStudio.Tests
{
    public class RTUDataFrameTests
    {
        /// <summary>
        /// Turns space-separated hex pairs into bytes, e.g. "01 04" gives { 0x01, 0x04 }.
        /// </summary>
        private static byte[] Hex(string text) => text.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        private static DigitVarModel Digit(string unit, decimal scale, int byteIndex, bool hasSign = false, int byteNum = 2)
        {
            return new DigitVarModel { VarUnit = unit, VarScale = scale, VarByteNum = byteNum, VarByteIndex = byteIndex, HasSign = hasSign };
        }

        [Fact]
        public void PiaReplyIsParsedAgainstItsRequestAndDecoded()
        {
            var request = new RTUDataFrame(0x01, RTUCommandClass.ReadHoldingCommand, 0x1000, 3);
            // The request supplies the start address and the expected device address.
            var reply = RTUDataFrame.RTUFormat(Hex("01 04 06 14 A0 FF 9C 03 02 92 95"), request);

            Assert.Equal(6, reply.LENGTH);
            Assert.Equal(0x1000, reply.BeginningAddress);
            Assert.Equal("01 04 06 14 A0 FF 9C 03 02 92 95", reply.ToViewHexString());

            // byteIndex is a byte offset into INFO: 0, 2 and 4 pick the three 2-byte values.
            var totalV = Digit("V", 0.01m, 0);
            var current = Digit("A", 0.01m, 2);
            var temperature = Digit("℃", 0.1m, 4, true);
            foreach (var digit in new[] { totalV, current, temperature })
                digit.UpdateValue(reply.INFO, "℉");

            // 0x14A0 is 5280, and 5280 × 0.01 = 52.80.
            Assert.Equal("52.80 V", totalV.VarValueStrUnit);
            // 0xFF9C comes out as -100 here, giving -1.00, even though HasSign is left false.
            Assert.Equal(-1.00m, current.VarValue);
            Assert.Equal("-1.00", current.VarValueStr);
            // 77.0 ℉ from the device shown in ℃.
            Assert.Equal("25.0", temperature.VarValueStr);

            // Three- and four-byte channels are read whole; a positive 32-bit current is no 16-bit complement.
            var capacity = Digit("Ah", 1, 0, byteNum: 3);
            var energy = Digit("Wh", 1, 0, byteNum: 4);
            var wideCurrent = Digit("A", 1, 0, true, 4);
            foreach (var digit in new[] { capacity, energy, wideCurrent })
                digit.UpdateValue(reply.INFO);
            // The first three bytes 14 A0 FF are read big-endian.
            Assert.Equal(0x14A0FF, capacity.VarValue);
            Assert.Equal(0x14A0FF9C, energy.VarValue);
            Assert.Equal(0x14A0FF9C, wideCurrent.VarValue);
        }

        [Fact]
        public void RequestsAreBuiltWithByteCountByteOrderAndCrc()
        {
            var read = new RTUDataFrame(0x01, RTUCommandClass.ReadHoldingCommand, 0x1000, 16);
            // The register count 16 is sent as 00 10, after the start address 10 00.
            Assert.Equal(Hex("01 04 10 00 00 10 F5 06"), read.GetSendByteArray());
            // 37 = address, function and byte count (3) + 16 registers × 2 bytes (32) + 2 CRC
            // bytes.
            Assert.Equal(37, read.AckTotalLength);
            // 20 coils pack into 3 bytes, and 3 + 3 + 2 = 8.
            Assert.Equal(8, new RTUDataFrame(0x01, RTUCommandClass.ReadCoilStatus, 0x1200, 20).AckTotalLength);

            // The clock layout: year little-endian, then one byte a field and a filler.
            var time = new DateTime(2024, 12, 14, 10, 30, 45);
            var write = new RTUDataFrame(0x01, RTUCommandClass.WriteHoldingCommand, 0x1500, 4,
                new SendParaInfo { Value = time.Year, ByteNum = 2, isLittleEdian = true },
                new SendParaInfo { Value = time.Month, ByteNum = 1 }, new SendParaInfo { Value = time.Day, ByteNum = 1 },
                new SendParaInfo { Value = time.Hour, ByteNum = 1 }, new SendParaInfo { Value = time.Minute, ByteNum = 1 },
                new SendParaInfo { Value = time.Second, ByteNum = 1 }, new SendParaInfo { Value = 0xFF, ByteNum = 1 });
            // 2024 is 0x07E8, sent low byte first as E8 07; then 12, 14, 10, 30 and 45 give 0C 0E
            // 0A 1E 2D, and FF fills the eighth byte of the four registers.
            Assert.Equal(Hex("01 10 15 00 00 04 08 E8 07 0C 0E 0A 1E 2D FF AA 02"), write.GetSendByteArray());
            // A write reply echoes address, function, start and count plus CRC, which makes 8
            // bytes.
            Assert.Equal(8, write.AckTotalLength);

            var clock = RTUDataFrame.RTUFormat(Hex("01 04 08 E8 07 0C 0E 0A 1E 2D FF 0A E0"), new RTUDataFrame(0x01, 0x04, 0x1500, 4));
            // Reads the same eight bytes back into the DateTime that was written.
            Assert.Equal(time, clock.GetDateTime(0, 8));

            // The first six bytes of the write plus a CRC make an echo reply, and the register
            // count 4 is read back from it.
            var echo = RTUDataFrame.RTUFormat(write.GetSendByteArray().Take(6).Concat(Hex("C5 C6")).ToArray(), write);
            Assert.Equal(4, echo.AskNumber);
        }

        [Fact]
        public void FaultyAndExceptionRepliesThrowWithTheirText()
        {
            var request = new RTUDataFrame(0x01, RTUCommandClass.ReadHoldingCommand, 0x1600, 0x55AA);

            // Only the last CRC byte differs from the valid reply above.
            Assert.Contains("CRC", Assert.Throws<Exception>(() => RTUDataFrame.RTUFormat(Hex("01 04 06 14 A0 FF 9C 03 02 92 96"), request)).Message);
            // A reply from device 01 is checked against a request sent to device 02.
            Assert.Throws<Exception>(() => RTUDataFrame.RTUFormat(Hex("01 04 06 14 A0 FF 9C 03 02 92 95"), new RTUDataFrame(0x02, 0x04, 0x1000, 3)));
            // 0x84 is function 0x04 with the 0x80 error bit set, and code 02 gives this text.
            Assert.Equal("Illegal data address", Assert.Throws<Exception>(() => RTUDataFrame.RTUFormat(Hex("01 84 02 C2 C1"), request)).Message);
            // Exception code 0x81 maps to a message about history data.
            Assert.Contains("history data", Assert.Throws<Exception>(() => RTUDataFrame.RTUFormat(Hex("01 84 81 83 60"), request)).Message);

            // An empty history reply: no data, and its record count reads as 0.
            var empty = RTUDataFrame.RTUFormat(Hex("01 04 00 22 C0"), request);
            Assert.Equal(0, empty.LENGTH);
            Assert.Equal(0, empty.GetIntData(0, 4));
            // A start address of 0x1600 is classed as history data.
            Assert.Equal(InfoType.HIA, RTUDataFrame.GetInfoType(request.BeginningAddress));
        }

        [Fact]
        public void ParallelBusFramesAreParsedAndBadOnesThrow()
        {
            // true parses the frame as a request: address, function, start and count.
            var request = RTUDataFrame.RTUFormat(Hex("01 04 10 00 00 10 F5 06"), true);
            Assert.Equal(1, request.ControlAddress);
            Assert.Equal(0x1000, request.BeginningAddress);
            Assert.Equal(16, request.AskNumber);

            // false parses it as a response: address, function, byte count 4, the data, then the
            // CRC.
            var response = RTUDataFrame.RTUFormat(Hex("02 01 04 11 22 33 44 79 24"), false);
            Assert.Equal(2, response.ControlAddress);
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, response.INFO);
            // The first two data bytes read big-endian as 0x1122.
            Assert.Equal(0x1122, response.GetIntData(0, 2));

            // The same response with its last CRC byte changed must throw.
            Assert.Throws<Exception>(() => RTUDataFrame.RTUFormat(Hex("02 01 04 11 22 33 44 79 25"), false));
        }
    }
}

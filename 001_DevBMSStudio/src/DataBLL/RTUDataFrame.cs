/*
 * Builds Modbus RTU request bytes from station, function, start register, count and, for write
 * commands, SendParaInfo values, ending with CRC-16. RTUFormat checks a received frame's CRC,
 * station, function code and length, then keeps its data bytes in INFO, which GetIntData,
 * GetByteData, GetStringData and GetDateTime read by position. A parsed frame keeps its raw bytes,
 * so ToViewHexString shows what was received, while a built frame shows the request it sends.
 * AckTotalLength gives the reply size a request expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevBMSStudio.Common;
using DevBMSStudio.Properties;

namespace DevBMSStudio.DataBLL
{
    /// <summary>
    /// One Modbus RTU frame: a request built from its fields, or a reply parsed by RTUFormat.
    /// </summary>
    public class RTUDataFrame
    {
        public byte ControlAddress { get; set; }
        public byte RtuCommand { get; set; }
        public ushort BeginningAddress { get; set; }
        public ushort AskNumber { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// 应答超时(ms)
        /// </summary>
        public int CommandReadTimeout { get; set; } = Settings.Default.CommOverTime * 1000;

        /// <summary>
        /// 应答数据字节
        /// </summary>
        public List<byte> INFO { get; set; } = new List<byte>();

        /// <summary>
        /// 应答数据字节数
        /// </summary>
        public int LENGTH { get; set; }

        /// <summary>
        /// Only read when a write request is built; parsed frames pass no values and hold an empty
        /// array.
        /// </summary>
        private readonly SendParaInfo[] datas;
        /// <summary>
        /// Null for frames built in code; RTUFormat sets it to the bytes it parsed.
        /// </summary>
        private byte[] frameBytes;

        public RTUDataFrame(byte controlAddress, byte rtuCommand, ushort beginningAddress, ushort askNumber, params SendParaInfo[] datas)
        {
            ControlAddress = controlAddress;
            RtuCommand = rtuCommand;
            BeginningAddress = beginningAddress;
            AskNumber = askNumber;
            this.datas = datas;
        }

        private static bool IsWrite(byte command)
        {
            return command == RTUCommandClass.WriteHoldingCommand || command == RTUCommandClass.WriteCoilStatus;
        }

        public byte[] GetSendByteArray()
        {
            // Start and count go high byte first, as Modbus sends registers.
            var bytes = new List<byte> { ControlAddress, RtuCommand, (byte)(BeginningAddress >> 8), (byte)BeginningAddress, (byte)(AskNumber >> 8), (byte)AskNumber };
            if (IsWrite(RtuCommand))
            {
                // Data byte count: two values of 2 bytes each give 4.
                bytes.Add((byte)datas.Sum(d => d.ByteNum));
                foreach (SendParaInfo data in datas)
                {
                    for (int i = 0; i < data.ByteNum; i++)
                    {
                        // Value 0x1234 with ByteNum 2 is sent as 12 34, or as 34 12 when
                        // isLittleEdian is set.
                        int shift = data.isLittleEdian ? i : data.ByteNum - 1 - i;
                        bytes.Add((byte)(data.Value >> (8 * shift)));
                    }
                }
            }
            // The CRC goes low byte first, as Modbus RTU sends it.
            ushort crc = CRC16(bytes, bytes.Count);
            bytes.Add((byte)crc);
            bytes.Add((byte)(crc >> 8));
            return bytes.ToArray();
        }

        /// <summary>
        /// 正确应答的总长度
        /// </summary>
        public int AckTotalLength
        {
            get
            {
                // Station, function, byte count and CRC take 5 bytes, plus 2 per register: 16
                // registers give 37. Coils pack 8 to a byte, rounded up: 10 coils give 2 bytes, 7
                // in all; other commands expect the 8-byte echo.
                if (RtuCommand == RTUCommandClass.ReadHoldingCommand)
                    return 5 + 2 * AskNumber;
                if (RtuCommand == RTUCommandClass.ReadCoilStatus)
                    return 5 + (AskNumber + 7) / 8;
                return 8;
            }
        }

        public static InfoType GetInfoType(ushort address)
        {
            // Only the high byte picks the block: 0x1234 & 0xFF00 is 0x1200. An unknown block
            // throws.
            switch (address & 0xFF00)
            {
                case RTUStartAddr.PIARTUAddr: return InfoType.PIA;
                case RTUStartAddr.PIBRTUAddr: return InfoType.PIB;
                case RTUStartAddr.PICRTUAddr: return InfoType.PIC;
                case RTUStartAddr.SPARTUAddr: return InfoType.SPA;
                case RTUStartAddr.SFARTUAddr: return InfoType.SFA;
                case RTUStartAddr.SCARTUAddr: return InfoType.SCA;
                case RTUStartAddr.HIARTUAddr: return InfoType.HIA;
                case RTUStartAddr.VIARTUAddr: return InfoType.VIA;
                case RTUStartAddr.PCTRTUAddr: return InfoType.PCT;
                default: throw new ArgumentOutOfRangeException(nameof(address), $"Address 0x{address:X4} is in no block");
            }
        }

        /// <summary>
        /// CRC-16/Modbus of the first length bytes.
        /// </summary>
        private static ushort CRC16(IList<byte> data, int length)
        {
            // Starts at 0xFFFF and shifts low bit first with the reflected polynomial 0xA001.
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        private static void CheckCRC(byte[] frame)
        {
            // Needs room for the two CRC bytes plus some content.
            if (frame.Length < 4)
                throw new Exception("Frame too short");
            ushort crc = CRC16(frame, frame.Length - 2);
            // Low byte first, matching GetSendByteArray.
            if (frame[frame.Length - 2] != (byte)crc || frame[frame.Length - 1] != (byte)(crc >> 8))
                throw new Exception("CRC error");
        }

        private static string ErrorText(byte code)
        {
            // Turns the Modbus exception code into text; unknown codes show in hex.
            switch (code)
            {
                case ErrorCode.illegalCode: return "Illegal function";
                case ErrorCode.illegalAddress: return "Illegal data address";
                case ErrorCode.illegalVaue: return "Illegal data value";
                case ErrorCode.SDF: return "Slave device failure";
                case ErrorCode.CPBN: return "Acknowledged, processing not finished";
                case ErrorCode.SDB: return "Slave device busy";
                case ErrorCode.MPE: return "Memory parity error";
                case ErrorCode.GPU: return "Gateway path unavailable";
                case ErrorCode.GTF: return "Gateway target device failed to respond";
                case ErrorCode.NHR: return "No history data";
                default: return $"Exception code 0x{code:X2}";
            }
        }

        /// <summary>
        /// Parses the reply to request: read replies give their data, write replies echo the start and count.
        /// </summary>
        public static RTUDataFrame RTUFormat(byte[] reply, RTUDataFrame request)
        {
            // CRC comes first, so a garbled frame reports a CRC error, not a misleading station or
            // function error.
            CheckCRC(reply);
            if (reply[0] != request.ControlAddress)
                throw new Exception("Station address error");
            // An exception reply has the function's high bit set, with the code in byte 2: request
            // 0x03 answered with 0x83.
            if (reply[1] == (request.RtuCommand | 0x80))
                throw new Exception(ErrorText(reply[2]));
            if (reply[1] != request.RtuCommand)
                throw new Exception("Function code error");

            // Start and count come from the request, since a read reply carries neither.
            var frame = new RTUDataFrame(reply[0], reply[1], request.BeginningAddress, request.AskNumber);
            frame.frameBytes = reply;
            if (IsWrite(reply[1]))
            {
                // A write reply echoes station, function, start and count, plus CRC: 8 bytes, and
                // INFO holds the four echoed bytes.
                if (reply.Length != 8)
                    throw new Exception("Length error");
                frame.BeginningAddress = (ushort)(reply[2] << 8 | reply[3]);
                frame.AskNumber = (ushort)(reply[4] << 8 | reply[5]);
                frame.INFO = reply.Skip(2).Take(4).ToList();
                frame.LENGTH = frame.INFO.Count;
            }
            else
            {
                // Byte 2 counts the data bytes: 0x20 means a 37-byte frame.
                frame.LENGTH = reply[2];
                if (reply.Length != frame.LENGTH + 5)
                    throw new Exception("Length error");
                frame.INFO = reply.Skip(3).Take(frame.LENGTH).ToList();
            }
            return frame;
        }

        /// <summary>
        /// Parses a frame heard on the parallel bus: a request (station, function, start, count)
        /// or a response (station, function, byte count, data).
        /// </summary>
        public static RTUDataFrame RTUFormat(byte[] frame, bool isRequest)
        {
            CheckCRC(frame);
            // The frame itself does not say which side sent it, so the caller must.
            if (isRequest)
            {
                // Requests are taken in the 8-byte form, with start and count big-endian at bytes
                // 2 to 5.
                if (frame.Length != 8)
                    throw new Exception("Length error");
                var request = new RTUDataFrame(frame[0], frame[1], (ushort)(frame[2] << 8 | frame[3]), (ushort)(frame[4] << 8 | frame[5]));
                request.frameBytes = frame;
                return request;
            }

            // A response carries no start or count, so both stay 0.
            var response = new RTUDataFrame(frame[0], frame[1], 0, 0);
            response.frameBytes = frame;
            response.LENGTH = frame[2];
            if (frame.Length != response.LENGTH + 5)
                throw new Exception("Length error");
            response.INFO = frame.Skip(3).Take(response.LENGTH).ToList();
            return response;
        }

        /// <summary>
        /// Big-endian integer of len data bytes; bytes past the end of INFO are not read.
        /// </summary>
        public int GetIntData(int start, int len)
        {
            int value = 0;
            // With INFO 01 02, start 0 and len 2 give 0x0102, 258; with len 4 the loop stops after
            // two bytes and still gives 258.
            for (int i = start; i < start + len && i < INFO.Count; i++)
                value = (value << 8) | INFO[i];
            return value;
        }

        public byte GetByteData(int index)
        {
            // Index into the data bytes only, not the whole frame.
            return INFO[index];
        }

        /// <summary>
        /// ASCII text of len data bytes, padding zeros dropped.
        /// </summary>
        public string GetStringData(int start, int len)
        {
            // Zeros are removed anywhere in the text, not only at the end.
            return Encoding.ASCII.GetString(INFO.Skip(start).Take(len).ToArray()).Replace("\0", "");
        }

        /// <summary>
        /// The clock layout ReqSetBoardTimeFrame writes: year (2 bytes, little-endian), month, day,
        /// hour, minute, second.
        /// </summary>
        public DateTime GetDateTime(int start, int len)
        {
            // The year is low byte first; a field out of range makes the DateTime constructor
            // throw.
            return new DateTime(INFO[start] | INFO[start + 1] << 8, INFO[start + 2], INFO[start + 3], INFO[start + 4], INFO[start + 5], INFO[start + 6]);
        }

        public string ToViewHexString()
        {
            // Parsed frames show the received bytes; built ones show the request with a freshly
            // computed CRC.
            byte[] bytes = frameBytes ?? GetSendByteArray();
            return BLLCommon.GetMessage(bytes, bytes.Length);
        }
    }
}

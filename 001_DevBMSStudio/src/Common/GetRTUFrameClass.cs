/*
 * Builds request frames for a pack. Each static method picks a device address, a read or write
 * command, a start address and a count. It packs any outgoing values into SendParaInfo items and
 * sets a localized Comment from Application.Current.Resources. Most methods address
 * BLLCommon.studioCtrl.CurrentDeviceAddress, the pack-info readers use CurCommPackIndex, and the
 * manufacturer read takes the address as a parameter, so that shared state must be set before
 * calling. The methods only return frames and leave sending to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevBMSStudio.DataBLL;
using DevBMSStudio.DataModels;

namespace DevBMSStudio.Common
{
    public class GetRTUFrameClass
    {
        /// <summary>
        /// Two fixed 16-bit patterns, each the byte-swap of the other, reused as the control value,
        /// the adjust trigger and the first/next selector for history reads.
        /// </summary>
        private const ushort CTRLPARAONOFF = 0x55AA;
        private const ushort CTRLPARAOFFON = 0xAA55;

        /// <summary>
        /// Unlike the other builders, takes the target address from the caller instead of from the
        /// shared controller state, and reads 0x33 holding registers starting at the VIA block
        /// address.
        /// </summary>
        public static RTUDataFrame ReqManuFactureFrame(byte addr)
        {
            var rtuFrame = new RTUDataFrame(addr, RTUCommandClass.ReadHoldingCommand, RTUStartAddr.VIARTUAddr, 0x0033);
            rtuFrame.Comment = Application.Current.Resources["CSAcquire"] + " " + Application.Current.Resources["CSDeviceManInfor"];
            return rtuFrame;
        }

        /// <summary>
        /// The three pack-info readers address CurCommPackIndex rather than CurrentDeviceAddress
        /// and take their counts from the controller's PIARTUNum, PIBRTUNum and PICRTUNum, cast to
        /// ushort.
        /// </summary>
        public static RTUDataFrame ReqPackInfoAFrame()
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurCommPackIndex, RTUCommandClass.ReadHoldingCommand, RTUStartAddr.PIARTUAddr, (ushort)BLLCommon.studioCtrl.PIARTUNum);
            // The pack index is printed in decimal, so index 3 shows as Pack#3.
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " PIA(Pack#{0})", BLLCommon.studioCtrl.CurCommPackIndex);
            return rtuFrame;
        }

        public static RTUDataFrame ReqPackInfoBFrame()
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurCommPackIndex, RTUCommandClass.ReadHoldingCommand, RTUStartAddr.PIBRTUAddr, (ushort)BLLCommon.studioCtrl.PIBRTUNum);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " PIB(Pack#{0})", BLLCommon.studioCtrl.CurCommPackIndex);
            return rtuFrame;
        }

        public static RTUDataFrame ReqPackInfoCFrame()
        {
            // The C block is read with the coil-status command, not as holding registers.
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurCommPackIndex, RTUCommandClass.ReadCoilStatus, RTUStartAddr.PICRTUAddr, (ushort)BLLCommon.studioCtrl.PICRTUNum);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " PIC(Pack#{0})", BLLCommon.studioCtrl.CurCommPackIndex);
            return rtuFrame;
        }
        
        /// <summary>
        /// Maps CtrlType to a 2-byte command value: "OnOff" sends 0x55AA labelled CSClose, "OffOn"
        /// sends 0xAA55 labelled CSOpen, and any other string sends 0x55AA with an empty label; the
        /// match is case-sensitive. The value is written as one register at ctrlVar.RTUAddress.
        /// </summary>
        public static RTUDataFrame SetTeleCtrlFrame(CtrlVarModel ctrlVar)
        {
            var sendData = new SendParaInfo();
            sendData.ByteNum = 2;
            string ctrlTypeStr;

            if (ctrlVar.CtrlType == "OnOff")
            {
                sendData.Value = CTRLPARAONOFF;
                ctrlTypeStr = Application.Current.Resources["CSClose"] as string;
            }
            else if (ctrlVar.CtrlType == "OffOn")
            {
                sendData.Value = CTRLPARAOFFON;
                ctrlTypeStr = Application.Current.Resources["CSOpen"] as string;
            }
            else
            {
                sendData.Value = CTRLPARAONOFF;
                ctrlTypeStr = "";
            }

            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, ctrlVar.RTUAddress, 0x0001, sendData);
            // The address is shown in hex with at least two digits, so 0x5 prints as 0x05.
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSExecute"] + " Pack#{0}【{1}】{2}"+ Application.Current.Resources["CSCommand"] + "(Address:0x{3:X2})", BLLCommon.studioCtrl.CurrentDeviceAddress, ctrlVar.CtrlName, ctrlTypeStr, ctrlVar.RTUAddress);
            return rtuFrame;
        }

        /// <summary>
        /// First passes 0x55AA and Next passes 0xAA55 as the fourth constructor argument of the
        /// read at the HIA start address, and the comment text likewise picks CSFirst or CSNext.
        /// </summary>
        public static RTUDataFrame ReqHIAFrame(ReqHistoryType _type)
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadHoldingCommand, RTUStartAddr.HIARTUAddr, _type == ReqHistoryType.First ? CTRLPARAONOFF : CTRLPARAOFFON);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " " + (_type == ReqHistoryType.First ? Application.Current.Resources["CSFirst"] as string : Application.Current.Resources["CSNext"]) + Application.Current.Resources["CSHistoricalAlarms"] + "(Pack#{0})", BLLCommon.studioCtrl.CurrentDeviceAddress);

            return rtuFrame;
        }

        /// <summary>
        /// Reads SPARTUNum holding registers from the SPA start address in one request.
        /// </summary>
        public static RTUDataFrame ReqIntParameterFrame()
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadHoldingCommand, RTUStartAddr.SPARTUAddr, (ushort)BLLCommon.studioCtrl.SPARTUNum);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " " + Application.Current.Resources["CSAll"] + "Int " + Application.Current.Resources["CSParameters"] + "(Pack#{0})", BLLCommon.studioCtrl.CurrentDeviceAddress);
            return rtuFrame;
        }

        /// <summary>
        /// Reads SFARTUNum coil states from the SFA start address in one coil-status request.
        /// </summary>
        public static RTUDataFrame ReqBitParameterFrame()
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadCoilStatus, RTUStartAddr.SFARTUAddr, (ushort)BLLCommon.studioCtrl.SFARTUNum);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " " + Application.Current.Resources["CSAll"] + Application.Current.Resources["CSFunctionSwitch"] + Application.Current.Resources["CSParameters"] + "(Pack#{0})", BLLCommon.studioCtrl.CurrentDeviceAddress);
            return rtuFrame;
        }

        /// <summary>
        /// Writes one register at the parameter's RTUAddress: the value sent is
        /// intPara.ConvertBack(CP_ParaTmprType) with a width of VarByteNum bytes, while the comment
        /// shows VarValue.
        /// </summary>
        public static RTUDataFrame SetSingleIntParamFrame(ParaIntVarModel intPara)
        {
            var sendData = new SendParaInfo() { ByteNum = intPara.VarByteNum, Value = intPara.ConvertBack(BLLCommon.studioCtrl.CP_ParaTmprType) };
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, intPara.RTUAddress, 0x0001, sendData);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSSet"] + " Pack#{0}" + Application.Current.Resources["CSParameters"] + "【{1}】:{2}", BLLCommon.studioCtrl.CurrentDeviceAddress, intPara.VarName, intPara.VarValue);
            return rtuFrame;
        }

        /// <summary>
        /// Single-register read at the same RTUAddress that SetSingleIntParamFrame writes.
        /// </summary>
        public static RTUDataFrame ReqSingleIntParamFrame(ParaIntVarModel intPara)
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadHoldingCommand, intPara.RTUAddress, 0x0001);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " Pack#{0}" + Application.Current.Resources["CSParameters"] + "【{1}】", BLLCommon.studioCtrl.CurrentDeviceAddress, intPara.VarName);
            return rtuFrame;
        }

        /// <summary>
        /// Reads one coil at the switch's RTUAddress.
        /// </summary>
        public static RTUDataFrame ReqSingleBitParamFrame(ParaBitVarModel srcPara)
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadCoilStatus, srcPara.RTUAddress, 0x0001);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " Pack#{0}" + Application.Current.Resources["CSFunctionSwitch"] + "【{1}】", BLLCommon.studioCtrl.CurrentDeviceAddress, srcPara.VarName);
            return rtuFrame;
        }

        public static RTUDataFrame SetSingleBitParamFrame(ParaBitVarModel srcPara)
        {
            // ON writes coil 1 and OFF writes 0.
            var sendData = new SendParaInfo() { ByteNum = 1, Value = srcPara.VarValue == FunSwitchStatus.ON ? 1 : 0 };
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteCoilStatus, srcPara.RTUAddress, 0x0001, sendData);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSSet"] + " Pack#{0}" + Application.Current.Resources["CSFunctionSwitch"] + "【{1}】{2}", BLLCommon.studioCtrl.CurrentDeviceAddress, srcPara.VarName, srcPara.VarValue);
            return rtuFrame;
        }

        /// <summary>
        /// Writes every int parameter in one request: one 2-byte value per list entry, with the
        /// count equal to the list length and the start address equal to the lowest RTUAddress.
        /// Values are placed in list order from that address. Every value is sent as 2 bytes
        /// regardless of VarByteNum, and an empty list makes Min throw.
        /// </summary>
        public static RTUDataFrame SetAllIntParamsFrame(ref List<ParaIntVarModel> spaList)
        {
            var sendDatas = new List<SendParaInfo>();

            for (int i = 0; i < spaList.Count; i++)
            {
                sendDatas.Add(new SendParaInfo() { ByteNum = 2, Value = spaList[i].ConvertBack(BLLCommon.studioCtrl.CP_ParaTmprType) });
            }
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, spaList.Min(d => d.RTUAddress), (ushort)spaList.Count, sendDatas.ToArray());
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSSet"] + " " + Application.Current.Resources["CSAll"] + Application.Current.Resources["CSParameters"] + "(Pack#{0})", BLLCommon.studioCtrl.CurrentDeviceAddress);
            return rtuFrame;
        }


        /// <summary>
        /// Packs all switches into bytes, one byte per ByteIndex up to the largest, with each
        /// switch setting bit BitIndex of its byte. For example, switches (byte 0, bit 2, ON) and
        /// (byte 1, bit 0, OFF) give the bytes 0x04 and 0x00 and a coil count of 2. The count is
        /// the number of switches and the start is the lowest RTUAddress; an empty list makes Max
        /// throw.
        /// </summary>
        public static RTUDataFrame SetAllBitParamsFrame(ref List<ParaBitVarModel> sfaList)
        {
            var sendDatas = new List<SendParaInfo>();
            int byteCnt = sfaList.Max(d => d.ByteIndex) + 1;
            for (int i = 0; i < byteCnt; i++)
            {
                sendDatas.Add(new SendParaInfo() { ByteNum = 1, Value = 0 });
            }


            foreach (var sfa in sfaList)
            {
                // Clears the target bit before OR-ing in the new state, so when two entries share
                // a ByteIndex and BitIndex the later entry's state is kept.
                sendDatas[sfa.ByteIndex].Value &= ~(0x01 << sfa.BitIndex);
                // Uses the same mapping as the single-switch write: ON sets the bit.
                sendDatas[sfa.ByteIndex].Value |= (sfa.VarValue == FunSwitchStatus.ON ? 1 : 0) << sfa.BitIndex;
            }
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteCoilStatus, sfaList.Min(d => d.RTUAddress), (ushort)sfaList.Count, sendDatas.ToArray());
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSSet"] + " " + Application.Current.Resources["CSAll"] + "Bit" + Application.Current.Resources["CSParameters"] + "(Pack#{0})", BLLCommon.studioCtrl.CurrentDeviceAddress);
            return rtuFrame;
        }


        /// <summary>
        /// Writes the device name as 20 one-byte character codes against a count of 0xA at the
        /// fixed address 0x170A. "AB" becomes 65, 66 and eighteen zeros, and names longer than 20
        /// characters are cut off. ReqDeviceNamesFrame reads the same address and count.
        /// </summary>
        public static RTUDataFrame SetDeviceNamesFrame(string modualName)
        {
            var sendData = new SendParaInfo[0x14];
            for (int i = 0; i < sendData.Length; i++)
            {
                sendData[i] = new SendParaInfo();
            }


            for (int i = 0; i < 20; i++)
            {
                sendData[i].ByteNum = 1;
                if (i < modualName.Length)
                    sendData[i].Value = modualName[i];
                else
                    sendData[i].Value = 0;
            }

            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, 0x170A, 0xA, sendData);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSSet"] + " Pack#{0}" + Application.Current.Resources["CSPartModel"] + "【{1}】", BLLCommon.studioCtrl.CurrentDeviceAddress, modualName);
            return rtuFrame;
        }

        public static RTUDataFrame ReqDeviceNamesFrame()
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadHoldingCommand, 0x170A, 0xA);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSAcquire"] + " Pack#{0}" + Application.Current.Resources["CSPartModel"], BLLCommon.studioCtrl.CurrentDeviceAddress);
            return rtuFrame;
        }


        /// <summary>
        /// 获取Pack从机系统时间
        /// </summary>
        /// <returns></returns>
        public static RTUDataFrame ReqReadBoardTimeFrame()
        {
            // Reads 4 registers from the SCA address, the same span that ReqSetBoardTimeFrame
            // writes.
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadHoldingCommand, RTUStartAddr.SCARTUAddr, 0x0004);
            rtuFrame.Comment = Application.Current.Resources["CSAcquire"] + " " + Application.Current.Resources["UIRemoteTime"];
            return rtuFrame;
        }

        /// <summary>
        /// 设置Pack从机时间
        /// </summary>
        public static RTUDataFrame ReqSetBoardTimeFrame(DateTime dateTime)
        {
            // Seven items totalling 8 bytes fill the 4 registers: a 2-byte year flagged
            // little-endian, then one byte each for month, day, hour, minute and second, then a
            // constant 0xFF. A time of 14:07:09 contributes 14, 7 and 9.
            var sendDatas = new SendParaInfo[0x07];
            for (int i = 0; i < sendDatas.Length; i++)
            {
                sendDatas[i] = new SendParaInfo();
            }
            sendDatas[0].Value = dateTime.Year;
            sendDatas[0].ByteNum = 2;
            sendDatas[0].isLittleEdian = true;
            sendDatas[1].Value = dateTime.Month;
            sendDatas[1].ByteNum = 1;
            sendDatas[2].Value = dateTime.Day;
            sendDatas[2].ByteNum = 1;
            sendDatas[3].Value = dateTime.Hour;
            sendDatas[3].ByteNum = 1;
            sendDatas[4].Value = dateTime.Minute;
            sendDatas[4].ByteNum = 1;
            sendDatas[5].Value = dateTime.Second;
            sendDatas[5].ByteNum = 1;
            sendDatas[6].Value = 0xFF;
            sendDatas[6].ByteNum = 1;

            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, RTUStartAddr.SCARTUAddr, 0x0004, sendDatas);
            rtuFrame.Comment = Application.Current.Resources["CSSet"] + " " + Application.Current.Resources["UIRemoteTime"];
            return rtuFrame;
        }


        /// <summary>
        /// A CtrlType other than "Normal" (compared case-sensitively) writes the fixed 0x55AA
        /// pattern instead of a value. "Normal" writes ConvertBack() without the CP_ParaTmprType
        /// argument that the parameter writes pass. The comment shows VarValue to three decimals,
        /// so 1.5 reads 1.500, followed by VarUnit.
        /// </summary>
        public static RTUDataFrame ReqAdjustFrame(ParaIntVarModel setVar)
        {
            var sendData = new SendParaInfo();
            sendData.ByteNum = 2;
            if (setVar.CtrlType != "Normal")
            {
                sendData.Value = CTRLPARAONOFF;
            }
            else
            {
                sendData.Value = setVar.ConvertBack();
            }
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, setVar.RTUAddress, 0x0001, sendData);
            rtuFrame.Comment = string.Format(Application.Current.Resources["CSExecute"] + " 【{0}】" + Application.Current.Resources["UIAdjustment"] + "{1:F3}{2}", setVar.VarName, setVar.VarValue, setVar.VarUnit);
            return rtuFrame;
        }

        /// <summary>
        /// Writes two timestamps and an interval as 9 registers at the fixed address 0x1504. Each
        /// timestamp has the same layout as ReqSetBoardTimeFrame: a little-endian 2-byte year, five
        /// single bytes and 0xFF, 8 bytes in all. The interval follows as a 2-byte little-endian
        /// value, giving 18 bytes in total. An interval of 0 selects the CSStop text for the
        /// comment.
        /// </summary>
        public static RTUDataFrame ReqSetScheduleRecordFrame(DateTime startDateTime, DateTime endDateTime, int interval)
        {
            var sendDatas = new SendParaInfo[0x0F];
            for (int i = 0; i < sendDatas.Length; i++)
            {
                sendDatas[i] = new SendParaInfo();
            }
            sendDatas[0].Value = startDateTime.Year;
            sendDatas[0].ByteNum = 2;
            sendDatas[0].isLittleEdian = true;
            sendDatas[1].Value = startDateTime.Month;
            sendDatas[1].ByteNum = 1;
            sendDatas[2].Value = startDateTime.Day;
            sendDatas[2].ByteNum = 1;
            sendDatas[3].Value = startDateTime.Hour;
            sendDatas[3].ByteNum = 1;
            sendDatas[4].Value = startDateTime.Minute;
            sendDatas[4].ByteNum = 1;
            sendDatas[5].Value = startDateTime.Second;
            sendDatas[5].ByteNum = 1;
            sendDatas[6].Value = 0xFF;
            sendDatas[6].ByteNum = 1;

            sendDatas[7].Value = endDateTime.Year;
            sendDatas[7].ByteNum = 2;
            sendDatas[7].isLittleEdian = true;
            sendDatas[8].Value = endDateTime.Month;
            sendDatas[8].ByteNum = 1;
            sendDatas[9].Value = endDateTime.Day;
            sendDatas[9].ByteNum = 1;
            sendDatas[10].Value = endDateTime.Hour;
            sendDatas[10].ByteNum = 1;
            sendDatas[11].Value = endDateTime.Minute;
            sendDatas[11].ByteNum = 1;
            sendDatas[12].Value = endDateTime.Second;
            sendDatas[12].ByteNum = 1;
            sendDatas[13].Value = 0xFF;
            sendDatas[13].ByteNum = 1;
            sendDatas[14].Value = interval;
            sendDatas[14].ByteNum = 2;
            sendDatas[14].isLittleEdian = true;

            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, 0x1504, 0x0009, sendDatas);
            rtuFrame.Comment = string.Format(interval == 0 ? (string)Application.Current.Resources["CSStop"] : (string)Application.Current.Resources["CSStart"] + (string)Application.Current.Resources["CSTimingRecord"]);
            return rtuFrame;
        }

        /// <summary>
        /// Writes a code string as 30 one-byte character codes against a count of 0x0F at a
        /// caller-chosen address. Shorter strings are zero-padded and longer ones are cut off after
        /// 30 characters. The caller's comment is appended directly after the CSSet text with no
        /// separator.
        /// </summary>
        public static RTUDataFrame SetRTUS_NFrame(string _strCode, ushort beginningAddr, string comment)
        {
            var sendData = new SendParaInfo[0x1E];
            for (int i = 0; i < sendData.Length; i++)
            {
                sendData[i] = new SendParaInfo();
            }


            for (int i = 0; i < 30; i++)
            {
                sendData[i].ByteNum = 1;
                if (i < _strCode.Length)
                    sendData[i].Value = _strCode[i];
                else
                    sendData[i].Value = 0;
            }

            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, beginningAddr, 0x000F, sendData);
            rtuFrame.Comment = Application.Current.Resources["CSSet"] + comment;
            return rtuFrame;
        }


        /// <summary>
        /// Read counterpart of SetRTUS_NFrame: 0x0F registers from beginningAddr.
        /// </summary>
        public static RTUDataFrame GetRTUS_NFrame(ushort beginningAddr, string comment)
        {

            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadHoldingCommand, beginningAddr, 0x000F);
            rtuFrame.Comment = Application.Current.Resources["CSAcquire"] + comment;
            return rtuFrame;
        }

        /// <summary>
        /// Reads 0x23 registers from the PCT address; SetPCSProtocolFrame writes the first of them.
        /// </summary>
        public static RTUDataFrame ReqPCSControlFrame()
        {
            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.ReadHoldingCommand, RTUStartAddr.PCTRTUAddr, 0x0023);
            rtuFrame.Comment = Application.Current.Resources["CSAcquire"] + " PCS-Control-Info";
            return rtuFrame;
        }

        /// <summary>
        /// Writes protocolIndex as a single 2-byte value into the first register of the PCT block.
        /// </summary>
        public static RTUDataFrame SetPCSProtocolFrame(int protocolIndex)
        {
            var sendData = new SendParaInfo() { ByteNum = 2, Value = protocolIndex };

            var rtuFrame = new RTUDataFrame(BLLCommon.studioCtrl.CurrentDeviceAddress, RTUCommandClass.WriteHoldingCommand, RTUStartAddr.PCTRTUAddr, 0x01, sendData);
            rtuFrame.Comment = Application.Current.Resources["CSSet"] + " PCS-Protocol";
            return rtuFrame;
        }
    }
}

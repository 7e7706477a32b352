/*
 * Constants for the RTU link: register addresses of pack summary values, the start address of each
 * data block, command codes and error codes.
 */
using DevBMSStudio.DataModels;
using System;
using System.Windows;

/// <summary>
/// 定义软件实现通信的相关字段
/// </summary>
namespace DevBMSStudio.DataBLL
{
    /// <summary>
    /// Summary values all lie in the PIA block that starts at 0x1000.
    /// </summary>
    public class MainRTUAddress
    {
        //汇总测量信息
        public const UInt16 TotalCapacity = 0x1003;//电池包容量
        public const UInt16 SOC_Addr = 0x1005;//电池包SOC
        public const UInt16 TotalV_Addr = 0x1000;//电池包电压Addr
        public const UInt16 TotalCurrent_Addr = 0x1001;//电池包电流Addr
        public const UInt16 SOH_Addr = 0x1006;//电池包SOH
        public const UInt16 MaxCellV_Addr = 0x100A;//电池最高电压Addr
        public const UInt16 MinCellV_Addr = 0x100B;//电池最低电压Addr
        public const UInt16 MaxCellTemp_Addr = 0x100C;//电池最高温度
        public const UInt16 MinCellTemp_Addr = 0x100D;//电池最低温度
        public const UInt16 RemainCapa_Addr = 0x1002;
    }

    /// <summary>
    /// Blocks start 0x100 apart; the fixed addresses in the loader fall in them, such as 0x1110 to
    /// 0x1117 in PIB, 0x1301 in SPA, and 0x1511 and 0x1515 in SCA.
    /// </summary>
    public class RTUStartAddr
    {
        public const UInt16 PIARTUAddr = 0x1000;
        public const UInt16 PIBRTUAddr = 0x1100;
        public const UInt16 PICRTUAddr = 0x1200;
        public const UInt16 SPARTUAddr = 0x1300;
        public const UInt16 SFARTUAddr = 0x1400;
        public const UInt16 SCARTUAddr = 0x1500;
        public const UInt16 HIARTUAddr = 0x1600;
        public const UInt16 VIARTUAddr = 0x1700;
        public const UInt16 PCTRTUAddr = 0x1800;
    }

    /// <summary>
    /// Single-byte command codes for reads and writes.
    /// </summary>
    public class RTUCommandClass
    {
        public const byte ReadHoldingCommand = 0x04;
        public const byte WriteHoldingCommand = 0x10;
        public const byte ReadCoilStatus = 0X01;
        public const byte WriteCoilStatus = 0x0F;
    }

    /// <summary>
    /// Single-byte error codes.
    /// </summary>
    public class ErrorCode
    {
        public const byte illegalCode = 0x01;
        public const byte illegalAddress = 0x02;
        public const byte illegalVaue = 0x03;
        public const byte SDF = 0x04;
        public const byte CPBN = 0x05;
        public const byte SDB = 0x06;
        public const byte MPE = 0x08;
        public const byte GPU = 0x0A;
        public const byte GTF = 0x0B;
        public const byte NHR = 0x81;
    }
}

/*
 * Holds the studio's mutable state as plain properties with no change notification, shared as the
 * one instance in BLLCommon.studioCtrl. The link state is a single enum, read through four derived
 * checks; the rest covers login, device address and traffic counters, the loaded protocol's names
 * and block counts, history upload progress and flags, and real-time recording.
 */
using DevBMSStudio.DataBLL;
using DevBMSStudio.Properties;

namespace DevBMSStudio.Common
{
    /// <summary>
    /// Link, protocol and history-upload state of the studio.
    /// </summary>
    public class StudioCtrl
    {
        public LinkStatusEnum LinkStatus { get; set; } = LinkStatusEnum.LINK_OFF;
        /// <summary>
        /// These four checks derive from LinkStatus, so setting LinkStatus is the only way to
        /// change them; since it starts at LINK_OFF, LinkOff is true at start.
        /// </summary>
        public bool LinkOn => LinkStatus == LinkStatusEnum.LINK_ON;
        public bool LinkOff => LinkStatus == LinkStatusEnum.LINK_OFF;
        public bool Linking => LinkStatus == LinkStatusEnum.LINKING;
        public bool Breaking => LinkStatus == LinkStatusEnum.BREAKING;

        /// <summary>
        /// 已保存串口名称
        /// </summary>
        public bool CommPortSelected => !string.IsNullOrEmpty(Settings.Default.MainPortName);

        public bool Login { get; set; }
        public LoginType CurrentLoginType { get; set; }

        public byte CurrentDeviceAddress { get; set; }
        public byte CurCommPackIndex { get; set; }
        public int TotalCommNum { get; set; }
        public int ErrorCommNum { get; set; }
        public int RcvTimeoutErrCount { get; set; }

        //协议文件
        public bool ProtocolLoaded { get; set; }
        public string HostProtocolFileName { get; set; }
        public string HostProtocolName { get; set; }
        public string HostProtocolVerStr { get; set; }
        public string CP_MeterTmprType { get; set; }
        public string CP_ParaTmprType { get; set; }
        public bool AllowShowManufacInfo { get; set; }
        public int PIARTUNum { get; set; }
        public int PIBRTUNum { get; set; }
        public int PICRTUNum { get; set; }
        public int SPARTUNum { get; set; }
        public int SFARTUNum { get; set; }

        //历史记录
        public int HistoryPIADeviation { get; set; }
        public int HistoryPIBDeviation { get; set; }
        public int HistoryPICDeviation { get; set; }
        public int HistoryTotalNum { get; set; }
        public bool NextHistoryWarn { get; set; }
        public bool UploadingHistorySign { get; set; }
        public bool UploadingAllHistoryWarn { get; set; }
        public bool UploadingRangeHistoryWarn { get; set; }
        /// <summary>
        /// RangeFirstHistory starts true, while every other flag here starts false.
        /// </summary>
        public bool RangeFirstHistory { get; set; } = true;
        public int UploadingRangeNum { get; set; }

        //实时记录
        public bool DigitReocrding { get; set; }
        public string DigitRecordSyncFileName { get; set; }

        public bool CompactWarn { get; set; }
    }
}

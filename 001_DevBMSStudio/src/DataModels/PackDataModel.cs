/*
 * Holds the display state and device commands for one battery pack in a WPF view model. It keeps
 * bound fields, lists of variable models for measurements, states, parameters and calibration, and
 * command properties that build RTU frames through GetRTUFrameClass and pass them to
 * BLLCommon.CommandAction to be sent. Online status works as a watchdog: each write of true to
 * IsOnline replaces a System.Threading.Timer, and if that timer fires before the next write, it
 * marks the pack offline and not parallel. Going offline runs InitialAllData, which sets the shown
 * values back to the "-" placeholder and resets the record window. Each command that only reads
 * from the device needs IsOnline, while the ones that write to it also need
 * BLLCommon.studioCtrl.Login.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Timers;

using System.Windows;
using System.Windows.Input;
using DevBMSStudio.Common;
using DevExpress.Xpf.Core;
using DevExpress.Mvvm;
using DevBMSStudio.DataBLL;

namespace DevBMSStudio.DataModels
{ /// <summary>
  /// Pack中的数据类
  /// </summary>
    public class PackDataModel : ViewModelBase
    {
        #region 属性申明
        //在线检查计时器
        public System.Threading.Timer CheckOnlineTimer = null;
        /// <summary>
        /// Guards the creation, replacement and disposal of CheckOnlineTimer. The timer callback
        /// takes it too, so a tick and a fresh online write cannot change the field at the same
        /// time. Monitor locks are re-entrant, so the callback can call StopTimer and the IsOnline
        /// setter while it already holds this lock.
        /// </summary>
        private readonly object checkOnlineLock = new object();
       
        public int checkOfflineCount { get; set; } = 0;

        public string PackName { get; set; }
        /// <summary>
        /// Set once in the constructor by casting an int to byte, so in the default unchecked
        /// context only the low 8 bits remain; for example 257 becomes 1. ReadAllSysOtherParas
        /// sends this value with the manufacturer request.
        /// </summary>
        public byte PackID { get; set; }

        private bool _isParallel;
        /// <summary>
        /// Switching parallel mode off forces the pack offline first, which stops the watchdog and
        /// clears the shown data. Switching it on leaves IsOnline as it is, so the pack stays
        /// offline until something writes true to IsOnline.
        /// </summary>
        public bool IsParallel
        {
            get { return this._isParallel; }
            set
            {
                if (!value)
                {
                    IsOnline = value;
                }
                SetProperty(ref _isParallel, value, () => IsParallel);
            }
        }

        private bool _isOnline;
        /// <summary>
        /// Every write has side effects, even when the value does not change. The old watchdog is
        /// always disposed, true starts a new one when ParallelMonitor is set, and false resets the
        /// displayed data. The field is stored last, so listeners are told of the change only after
        /// that work is done.
        /// </summary>
        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                StopTimer();

                // Writing true again while already online is what pushes the offline deadline
                // back: the old timer was just disposed, and a new one starts counting from zero.
                // With ParallelMonitor off, no timer is made and the pack stays online until
                // something sets the flag to false.
                if (value == true)  //设置为在线
                {
                    if (Properties.Settings.Default.ParallelMonitor)
                    {
                        // Offline timeout in ms: the larger of CommOverTime and RefreshInterval,
                        // times the count of flagged packs, times 2000, times 3. For example, with
                        // CommOverTime 1, RefreshInterval 2 and three packs flagged, the timeout
                        // is 2 * 3 * 2000 * 3 = 36000 ms. If no pack is flagged, the count is 0,
                        // so the time is 0 and the timer fires at once.
                        double time = Math.Max(Properties.Settings.Default.CommOverTime, Properties.Settings.Default.RefreshInterval) * GetSelectedCnt(Properties.Settings.Default.PacksFlag) * 2000d * 3d;

                        // Holding the lock makes creating the new timer and storing it in
                        // CheckOnlineTimer a single step for any older timer callback that is
                        // waiting on the same lock.
                        lock (checkOnlineLock)
                        {
                            // The local variable keeps this timer's identity, so its own callback
                            // can later tell whether it is still the current watchdog or has been
                            // replaced.
                            System.Threading.Timer timer = null;
                            timer = CheckOnlineTimer = new System.Threading.Timer(s =>
                            {
                                lock (checkOnlineLock)
                                {
                                    // A reply that came after this tick has put a new watchdog in
                                    // place, and the pack stays online.
                                    if (CheckOnlineTimer != timer) return;

                                    // The callback disposes its own timer before changing any
                                    // flags. The due time and the period are the same value, so an
                                    // undisposed timer would keep firing at that interval.
                                    StopTimer();

                                    // These writes run on a thread-pool thread, so the change
                                    // notices they raise come from that thread. Setting IsOnline
                                    // to false runs InitialAllData; setting IsParallel to false
                                    // then writes IsOnline false once more, which runs the reset a
                                    // second time.
                                    IsOnline = false;
                                    IsParallel = false;
                                }
                            },
                            null, (int)time, (int)time); //开启定时器
                        }
                    }
                }
                else   //设为不在线
                {
                    // Going offline wipes the shown values before the flag is stored, so a view
                    // that reacts to IsOnline already sees the placeholders.
                    InitialAllData();
                }

                SetProperty(ref _isOnline, value, () => IsOnline);
            }
        }

        /// <summary>
        /// Called at the start of every IsOnline write, and from the timer callback while
        /// checkOnlineLock is already held. A null field means no watchdog is running, and the call
        /// then does nothing.
        /// </summary>
        public void StopTimer()
        {
            // The timer is disposed and cleared so the next online write can create a fresh one.
            lock (checkOnlineLock)
            {
                if (CheckOnlineTimer != null)
                {
                    CheckOnlineTimer.Dispose();
                    CheckOnlineTimer = null;
                }
            }
        }

        /// <summary>
        /// 统计标志中选中的Pack数量
        /// </summary>
        public static int GetSelectedCnt(uint flags)
        {
            // Counts set bits among the low TotalPackNum bits only. For example, flags 0b1011 with
            // TotalPackNum 3 checks bits 0, 1 and 2 and returns 2, because the set bit 3 lies
            // outside the range.
            int count = 0;
            for (int i = 0; i < Properties.Settings.Default.TotalPackNum; i++)
            {
                // The mask is built from 1u so that it stays unsigned, matching the uint flags it
                // is tested against.
                if ((flags & (1u << i)) != 0)
                {
                    count++;
                }
            }
            return count;
        }

        #region Main dogc数据集
        /*****PACK主要信息*****/
        private bool _isLoadedPara;
        /// <summary>
        /// 装载参数定义标志
        /// </summary>
        public bool IsLoadedPara
        {
            get { return this._isLoadedPara; }
            set
            {
                SetProperty(ref this._isLoadedPara, value, () => IsLoadedPara);
            }
        }
        /// <summary>
        /// InitialAllData clears this flag whenever the pack goes offline. IsLoadedPara, by
        /// contrast, is not reset anywhere in this class.
        /// </summary>
        private bool _isReadedPara;
        /// <summary>
        /// 读取参数定义标志
        /// </summary>
        public bool IsReadedPara
        {
            get { return this._isReadedPara; }
            set
            {
                SetProperty(ref this._isReadedPara, value, () => IsReadedPara);
            }
        }

        private DateTime refreshTime;
        /// <summary>
        /// 刷新时间
        /// </summary>
        public DateTime RefreshTime
        {
            get { return refreshTime; }
            set
            {
                SetProperty(ref refreshTime, value, () => RefreshTime);
            }
        }

        /// <summary>
        /// InitialAllData does not reset this value, so it keeps its last text after the pack goes
        /// offline.
        /// </summary>
        private string workModeText = "-";
        /// <summary>
        /// 工作模式
        /// </summary>
        public string WorkModeText
        {
            get { return workModeText; }
            set
            {
                SetProperty(ref workModeText, value, () => WorkModeText);
            }
        }

        /// <summary>
        /// SetSyncSysTimeCommand sets this to the local clock just before it builds the sync frame.
        /// InitialAllData leaves it unchanged.
        /// </summary>
        private DateTime boardDateTime;
        /// <summary>
        /// 时间
        /// </summary>
        public  DateTime BoardDateTime
        {
            get { return boardDateTime; }
            set
            {
                SetProperty(ref boardDateTime, value, () => BoardDateTime);
            }
        }

        /*****历史数据统计区间*****/
        private DateTime recordStartTime;
        /// <summary>
        /// 记录开始时间
        /// </summary>
        public DateTime RecordStartTime
        {
            get { return recordStartTime; }
            set
            {
                SetProperty(ref recordStartTime, value, () => RecordStartTime);
            }
        }

        /// <summary>
        /// Together with RecordStartTime, it forms the window that DisposeRecordCommand sends.
        /// InitialAllData sets it to one day after the start, though the two separate DateTime.Now
        /// reads can differ slightly.
        /// </summary>
        private DateTime recordStopTime;
        /// <summary>
        /// 记录停止时间
        /// </summary>
        public DateTime RecordStopTime
        {
            get { return recordStopTime; }
            set
            {
                SetProperty(ref recordStopTime, value, () => RecordStopTime);
            }
        }

        /// <summary>
        /// Sent as the record count only when DisposeRecordCommand receives "Start"; any other
        /// parameter sends 0 in its place. InitialAllData sets it back to 100.
        /// </summary>
        private int hisDigitRecordCount;
        /// <summary>
        /// 存储记录平均数
        /// </summary>
        public int HisDigitRecordCount
        {
            get { return hisDigitRecordCount; }
            set
            {
                SetProperty(ref hisDigitRecordCount, value, () => HisDigitRecordCount);
            }
        }

        private int digitRecordCount;
        /// <summary>
        /// 实时记录平均数
        /// </summary>
        public int DigitRecordCount
        {
            get { return digitRecordCount; }
            set
            {
                SetProperty(ref digitRecordCount, value, () => DigitRecordCount);
            }
        }

        #endregion

        #region SYS信息集
        /*****SYS信息集*****/
        public bool IsReadedManufac { get; set; } = false;

        /// <summary>
        /// The SYS strings start at "-", and InitialAllData sets most of them back to "-" when the
        /// pack goes offline. RemoteProtocolPackSN is the one it leaves unchanged.
        /// </summary>
        private string remoteFactureName = "-";
        /// <summary>
        /// 厂家名称
        /// </summary>
        public string RemoteFactureName
        {
            get { return this.remoteFactureName; }
            set
            {
                SetProperty(ref remoteFactureName, value, () => RemoteFactureName);
            }
        }

        private string remoteSoftwareVerStr = "-";
        /// <summary>
        /// 软件版本
        /// </summary>
        public string RemoteSoftwareVerStr
        {
            get { return remoteSoftwareVerStr; }
            set
            {
                SetProperty(ref remoteSoftwareVerStr, value, () => RemoteSoftwareVerStr);
            }
        }

        private string remoteProtocolSN = "-";
        /// <summary>
        /// 烧录程序SN
        /// </summary>
        public string RemoteProtocolSN
        {
            get { return this.remoteProtocolSN; }
            set
            {
                SetProperty(ref remoteProtocolSN, value, () => RemoteProtocolSN);
            }
        }

        private string remoteProtocolPackSN = "-";
        /// <summary>
        /// PACK-电芯整体的SN
        /// </summary>
        public string RemoteProtocolPackSN
        {
            get { return this.remoteProtocolPackSN; }
            set
            {
                SetProperty(ref remoteProtocolPackSN, value, () => RemoteProtocolPackSN);
            }
        }

        /// <summary>
        /// DownloadTotalParaCommand and SetModualNameCommand send this value trimmed in the
        /// device-name frame, so an edit here reaches the device with either of those writes.
        /// </summary>
        private string paraModualName = "-";
        /// <summary>
        /// 装置名称
        /// </summary>
        public string ParaModualName
        {
            get { return paraModualName; }
            set
            {
                SetProperty(ref paraModualName, value, () => ParaModualName);
            }
        }


        #endregion

        /////////////////////////////////////////////////////////////////////
        ///   pgVars中的变量，用于显示
        /////////////////////////////////////////////////////////////////////
        #region pgVars中的变量，用于显示
        /******************* RemoteType ****************/
        public List<DigitVarModel> PIADataList = new List<DigitVarModel>(); //PIA数据
        /// <summary>
        /// InitialAllData sets every item in PIADataList and PIBDataList to value 0, text "-" and
        /// status "NormalOff". RefreshMainInfo reads its summary values from PIADataList only.
        /// </summary>
        public List<DigitVarModel> PIBDataList = new List<DigitVarModel>(); //PIB数据
        /// <summary>
        /// On reset, InitialAllData clears only StateValue on each item here; the other fields of
        /// each item keep their values.
        /// </summary>
        public List<StateVarModel> PICDataList = new List<StateVarModel>(); //PIC数据

        /// <summary>
        /// SPADataList and SFADataList are public fields rather than properties, so the download
        /// commands can pass them by ref to the frame builders. Through that ref, a builder can
        /// replace the list the field points to.
        /// </summary>
        public List<ParaIntVarModel> SPADataList = new List<ParaIntVarModel>();     //参数区，Int+08000更改

        public List<ParaBitVarModel> SFADataList = new List<ParaBitVarModel>();     //参数区，Bit+08A00更改

        ///////////充放电状态
        public List<StateVarModel> ModeDataList = new List<StateVarModel>();            //放电/充电，告警灯 0D20/21
        /// <summary>
        /// All summary values are held as display strings. "-" is the placeholder shown before data
        /// arrives and again after InitialAllData.
        /// </summary>
        private string soc = "-";
        /// <summary>
        /// 剩余电量
        /// </summary>
        public string SOC
        {
            get { return this.soc; }
            set
            {
                SetProperty(ref soc, value, () => SOC);
            }
        }

        private string soh = "-";
        /// <summary>
        /// 健康状态
        /// </summary>
        public string SOH
        {
            get { return soh; }
            set
            {
                SetProperty(ref soh, value, () => SOH);
            }
        }


        /// <summary>
        /// RefreshMainInfo fills TotalV, TotalCur, TotalCap and RemainCap from VarValueStrUnit, so
        /// they include the unit. SOC and SOH use VarValueStr, which has no unit.
        /// </summary>
        private string totalV = "-";
        /// <summary>
        /// 总电压
        /// </summary>
        public string TotalV
        {
            get { return totalV; }
            set
            {
                SetProperty(ref totalV, value, () => TotalV);
            }
        }

        private string totalCur = "-";
        /// <summary>
        /// 总电流
        /// </summary>
        public string TotalCur
        {
            get { return totalCur; }
            set
            {
                SetProperty(ref totalCur, value, () => TotalCur);
            }
        }

        private string totalCap = "-";
        /// <summary>
        /// 总容量
        /// </summary>
        public string TotalCap
        {
            get { return totalCap; }
            set
            {
                SetProperty(ref totalCap, value, () => TotalCap);
            }
        }

        private string remainCap = "-";
        /// <summary>
        /// 剩余容量
        /// </summary>
        public string RemainCap
        {
            get { return remainCap; }
            set
            {
                SetProperty(ref remainCap, value, () => RemainCap);
            }
        }

        private string maxCellV = "-";
        /// <summary>
        /// 电芯最高电压
        /// </summary>
        public string MaxCellV
        {
            get { return maxCellV; }
            set
            {
                SetProperty(ref maxCellV, value, () => MaxCellV);
            }
        }

        private string maxCellVUnit = "-";
        /// <summary>
        /// 电芯最高电压单位
        /// </summary>
        public string MaxCellVUnit
        {
            get { return maxCellVUnit; }
            set
            {
                SetProperty(ref maxCellVUnit, value, () => MaxCellVUnit);
            }
        }

        private string minCellV = "-";
        /// <summary>
        /// 电芯最低电压
        /// </summary>
        public string MinCellV
        {
            get { return minCellV; }
            set
            {
                SetProperty(ref minCellV, value, () => MinCellV);
            }
        }

        private string minCellVUnit = "-";
        /// <summary>
        /// 电芯最低电压单位
        /// </summary>
        public string MinCellVUnit
        {
            get { return minCellVUnit; }
            set
            {
                SetProperty(ref minCellVUnit, value, () => MinCellVUnit);
            }
        }

        private string maxCellTUnit = "-";
        /// <summary>
        /// 电芯最高温度单位
        /// </summary>
        public string MaxCellTUnit
        {
            get { return maxCellTUnit; }
            set
            {
                SetProperty(ref maxCellTUnit, value, () => MaxCellTUnit);
            }
        }

        private string minCellTUnit = "-";
        /// <summary>
        /// 电芯最低温度单位
        /// </summary>
        public string MinCellTUnit
        {
            get { return minCellTUnit; }
            set
            {
                SetProperty(ref minCellTUnit, value, () => MinCellTUnit);
            }
        }

        private string maxCellVLocation = "-";
        /// <summary>
        /// 电芯最高电压位置
        /// </summary>
        public string MaxCellVLocation
        {
            get { return maxCellVLocation; }
            set
            {
                SetProperty(ref maxCellVLocation, value, () => MaxCellVLocation);
            }
        }

        private string minCellVLocation = "-";
        /// <summary>
        /// 电芯最低电压位置
        /// </summary>
        public string MinCellVLocation
        {
            get { return minCellVLocation; }
            set
            {
                SetProperty(ref minCellVLocation, value, () => MinCellVLocation);
            }
        }

        private string diffCellV = "-";
        /// <summary>
        /// 电芯压差
        /// </summary>
        public string DiffCellV
        {
            get { return diffCellV; }
            set
            {
                SetProperty(ref diffCellV, value, () => DiffCellV);
            }
        }

        private string diffCellT = "-";
        /// <summary>
        /// 电芯温差
        /// </summary>
        public string DiffCellT
        {
            get { return diffCellT; }
            set
            {
                SetProperty(ref diffCellT, value, () => DiffCellT);
            }
        }

        private string maxCellTLocation = "-";
        /// <summary>
        /// 电芯最高温度位置
        /// </summary>
        public string MaxCellTLocation
        {
            get { return maxCellTLocation; }
            set
            {
                SetProperty(ref maxCellTLocation, value, () => MaxCellTLocation);
            }
        }

        private string minCellTLocation = "-";
        /// <summary>
        /// 电芯最低温度位置
        /// </summary>
        public string MinCellTLocation
        {
            get { return minCellTLocation; }
            set
            {
                SetProperty(ref minCellTLocation, value, () => MinCellTLocation);
            }
        }

        /******************* 监控 ****************/

        #region 电池状态/控制命令
        ////////////系统状态
        public ObservableCollection<StateVarModel> WarnStateOnList = new ObservableCollection<StateVarModel>();        //告警灯
        #endregion
        #endregion

        /////////////////////////////////////////////////////////////////////
        ///    PCS控制保护信息
        /////////////////////////////////////////////////////////////////////
        #region PCS协议变量
        private int pcsProtocolIndex = -1;
        /// <summary>
        /// pcs通讯规约
        /// </summary>
        public int PCSProtocolIndex
        {
            // Accepts only values below the list count, and any negative value passes that test.
            // With three protocols, 2 is stored, 3 is dropped without notice, and -1 is stored,
            // which SetPCSProtocolCommand treats as no protocol chosen.
            get { return pcsProtocolIndex; }
            set
            {
                if (value < this.pcsProtocolList.Count)
                {
                    SetProperty(ref pcsProtocolIndex, value, () => PCSProtocolIndex);
                }
            }
        }

        private string pcsName = "";
        /// <summary>
        /// pcs名称
        /// </summary>
        public string PCSName
        {
            get
            {
                return pcsName;
            }
            set
            {
                SetProperty(ref pcsName, value, () => PCSName);
            }
        }

        private string pcsProtocolName = "";
        /// <summary>
        /// pcs通讯规约
        /// </summary>
        public string PCSProtocolName
        {
            get
            {
                return pcsProtocolName;
            }
            set
            {
                SetProperty(ref pcsProtocolName, value, () => PCSProtocolName);
            }
        }

        private string pcsBaudRate = "";
        /// <summary>
        /// pcs波特率
        /// </summary>
        public string PCSBaudRate
        {
            get
            {
                return pcsBaudRate;
            }
            set
            {
                SetProperty(ref pcsBaudRate, value, () => PCSBaudRate);
            }
        }

        private string pcsProtocolVersion = "";
        /// <summary>
        /// pcs规约版本
        /// </summary>
        public string PCSProtocolVersion
        {
            get
            {
                return pcsProtocolVersion;
            }
            set
            {
                SetProperty(ref pcsProtocolVersion, value, () => PCSProtocolVersion);
            }
        }

        /// <summary>
        /// Limits PCSProtocolIndex only at the moment the index is written. Replacing this list
        /// later does not re-check an index already stored.
        /// </summary>
        private List<string> pcsProtocolList = new List<string>();
        /// <summary>
        /// pcs通讯规约列表
        /// </summary>
        public List<string> PCSProtocolList
        {
            get { return pcsProtocolList; }
            set { SetProperty(ref pcsProtocolList, value, () => PCSProtocolList); }
        }
        #endregion

        #region 遥测数据
        ////////////遥测数据///////////////
        /// <summary>
        /// 遥测电池1-48
        /// </summary>
        private List<DigitVarModel> teleMeterCellList = new List<DigitVarModel>();
        /// <summary>
        /// A plain List: a binding learns of a change only when the whole list is replaced through
        /// this setter, not when items are added or removed.
        /// </summary>
        public List<DigitVarModel> TeleMeterCellList
        {
            get { return teleMeterCellList; }
            set
            {
                SetProperty(ref teleMeterCellList, value, () => TeleMeterCellList);
            }
        }

        /// <summary>
        /// 遥测温度
        /// </summary>
        public List<DigitVarModel> TeleMeterTempList = new List<DigitVarModel>();
        /// <summary>
        /// 遥测其他
        /// </summary>
        private List<DigitVarModel> teleMeterOtherList = new List<DigitVarModel>();
        public List<DigitVarModel> TeleMeterOtherList
        {
            get { return teleMeterOtherList; }
            set
            {
                SetProperty(ref teleMeterOtherList, value, () => TeleMeterOtherList);
            }
        }
        ////////////遥信数据///////////////
        /// <summary>
        /// 正常状态
        /// </summary>
        private List<StateVarModel> normalStateList = new List<StateVarModel>();
        public List<StateVarModel> NormalStateList
        {
            get { return normalStateList; }
            set
            {
                SetProperty(ref normalStateList, value, () => NormalStateList);
            }
        }

        private List<StateVarModel> warnStateList = new List<StateVarModel>();
        /// <summary>
        /// 告警状态
        /// </summary>
        public List<StateVarModel> WarnStateList
        {
            get { return warnStateList; }
            set
            {
                SetProperty(ref warnStateList, value, () => WarnStateList);
            }
        }
        #endregion

        #region 遥控
        private List<CtrlVarModel> teleCtrlList = new List<CtrlVarModel>();    //按钮控制
        public List<CtrlVarModel> TeleCtrlList
        {
            get { return teleCtrlList; }
            set
            {
                SetProperty(ref teleCtrlList, value, () => TeleCtrlList);
            }
        }
        #endregion

        #region 参数区定义
        /// <summary>
        /// Cell-count parameter shared by ReadCellNumCommand and SetCellNumCommand. Both commands
        /// do nothing while its RTUAddress is 0.
        /// </summary>
        public ParaIntVarModel ParaCellNum = new ParaIntVarModel();
        ////////////参数//////////////
        private List<ParaIntVarModel> intParaList = new List<ParaIntVarModel>();      //Int参数
        public List<ParaIntVarModel> IntParaList
        {
            get { return intParaList; }
            set
            {
                SetProperty(ref intParaList, value, () => IntParaList);
            }
        }

        private List<ParaBitVarModel> bitParaList = new List<ParaBitVarModel>();      //Bit参数
        public List<ParaBitVarModel> BitParaList
        {
            get { return bitParaList; }
            set
            {
                SetProperty(ref bitParaList, value, () => BitParaList);
            }
        }

        /// <summary>
        /// Calibration items. UseDefaultParaCommand resets them when given "Adj", and
        /// DownloadModuleParaCommand sends one frame per item when given "Adjust".
        /// </summary>
        private List<ParaIntVarModel> adjustParaList = new List<ParaIntVarModel>();    //校准
        public List<ParaIntVarModel> AdjustParaList
        {
            get { return adjustParaList; }
            set
            {
                SetProperty(ref adjustParaList, value, () => AdjustParaList);
            }
        }
        #endregion

        #region 记录读取定义
        //实时数据bms_record表中的变量
        public List<DigitVarModel> realRecordDataDefList = new List<DigitVarModel>();

        /// <summary>
        /// Replacing the table through the setter raises a change notice. Changes to the rows of
        /// the same table object do not pass through the setter.
        /// </summary>
        private DataTable realRecordDataTable = new DataTable();
        /// <summary>
        /// 实时数据表
        /// </summary>
        public DataTable RealRecordDataTable
        {
            get { return realRecordDataTable; }
            set
            {
                SetProperty(ref realRecordDataTable, value, () => RealRecordDataTable);
            }
        }


        //历史数据bms_record_hisdata表中的变量
        public List<DigitVarModel> HistoryRecordDigitList = new List<DigitVarModel>();
        public List<StateVarModel> HistoryRecordStateList = new List<StateVarModel>();

        private DataTable historyRecordDataTable = new DataTable();
        /// <summary>
        /// 历史数据表
        /// </summary>
        public DataTable HistoryRecordDataTable
        {
            get { return historyRecordDataTable; }
            set
            {
                SetProperty(ref historyRecordDataTable, value, () => HistoryRecordDataTable);
            }
        }
        #endregion
        #endregion

        #region 类构造
        /// <summary>
        /// 构造
        /// </summary> 
        public PackDataModel(string name, int id)
        {
            PackName = name;
            PackID = (byte)id;

            // The lists are still empty at this point, so the loops in InitialAllData do nothing.
            // Only the scalar values, the record window and the read flags are set.
            InitialAllData();
        }

        /// <summary>
        /// Resets what the screen shows to the offline state. Measurement items get 0, "-" and
        /// "NormalOff", and state items get false. Summary strings become "-", the record window
        /// runs from now to one day later with a count of 100, and the manufacturer and parameter
        /// read flags become false. It keeps list membership, the parameter lists, the PCS fields,
        /// WorkModeText and BoardDateTime as they were.
        /// </summary>
        public void InitialAllData()
        {
            //Main
            foreach (DigitVarModel item in PIADataList)
            {
                item.VarValue = 0;
                item.VarValueStr = "-";
                item.VarPromptStatus = "NormalOff";
            }
            foreach (DigitVarModel item in PIBDataList)
            {
                item.VarValue = 0;
                item.VarValueStr = "-";
                item.VarPromptStatus = "NormalOff";
            }
            /////////////////////////////////////////
            foreach (StateVarModel item in PICDataList)
            {
                item.StateValue = false;
            }


            /////////////////////////////////////////
            ///    标题头
            /////////////////////////////////////////
            RemoteFactureName = "-";
            ParaModualName = "-";

            RemoteSoftwareVerStr = "-";
            RemoteProtocolSN = "-";

            //RemoteType
            SOH = "-";
            SOC = "-";

            TotalV = "-";
            TotalCur = "-";
            TotalCap = "-";
            RemainCap = "-";

            MaxCellV = "-";
            MinCellV = "-";
            MaxCellVUnit = "-";
            MinCellVUnit = "-";
            MaxCellTUnit = "-";
            MinCellTUnit = "-";

            MaxCellVLocation = "-";
            MinCellVLocation = "-";
            MaxCellTLocation = "-";
            MinCellTLocation = "-";

            DiffCellV = "-";
            DiffCellT = "-";

            /////////////////////////////////////////
            ///    历史记录
            /////////////////////////////////////////                        
            RecordStartTime = DateTime.Now;
            RecordStopTime = DateTime.Now.AddDays(1);

            HisDigitRecordCount = 100;

            // Both flags go back to false on every reset, including the one the constructor runs.
            IsReadedManufac = false;
            IsReadedPara = false;
        }

        #endregion

        #region 显示信息
        /// <summary>
        /// Copies six summary values from PIADataList, matching each item's RTUAddress against a
        /// MainRTUAddress constant. Find returns the first match, so a later item with the same
        /// address is never used.
        /// </summary>
        public void RefreshMainInfo()
        {
            SOH = PIADataList.Find(d => d.RTUAddress == MainRTUAddress.SOH_Addr).VarValueStr;
            SOC = PIADataList.Find(d => d.RTUAddress == MainRTUAddress.SOC_Addr).VarValueStr;
            TotalV = PIADataList.Find(d => d.RTUAddress == MainRTUAddress.TotalV_Addr).VarValueStrUnit;
            TotalCur = PIADataList.Find(d => d.RTUAddress == MainRTUAddress.TotalCurrent_Addr).VarValueStrUnit;
            TotalCap = PIADataList.Find(d => d.RTUAddress == MainRTUAddress.TotalCapacity).VarValueStrUnit;
            RemainCap = PIADataList.Find(d => d.RTUAddress == MainRTUAddress.RemainCapa_Addr).VarValueStrUnit;
        }

        #region CommandBinding
        /// <summary>
        /// 记录启停控制命令
        /// </summary>
        public ICommand DisposeRecordCommand => new DelegateCommand<object>(obj =>
        {
            // The parameter is converted to text, and only the exact string "Start" starts
            // recording.
            string typeName = Convert.ToString(obj);
            RTUDataFrame rtu = null;

            if (typeName == "Start")
            {
                rtu = GetRTUFrameClass.ReqSetScheduleRecordFrame(this.RecordStartTime, this.RecordStopTime, this.HisDigitRecordCount);
            }
            else
            {
                // Any other parameter sends the same window with a count of 0; that count is all
                // that tells the stop request apart from the start request.
                rtu = GetRTUFrameClass.ReqSetScheduleRecordFrame(this.RecordStartTime, this.RecordStopTime, 0);
            }

            // The frame's Comment is passed as the request title. Each command in this class is an
            // expression-bodied property, so every read of it builds a new DelegateCommand.
            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);
        #endregion
        #endregion

        #region 参数
        /// <summary>
        /// 恢复默认规约
        /// </summary>
        public ICommand UseDefaultParaCommand => new DelegateCommand<string>(obj =>
        {
            /////////////////////////////////////////////////////////
            ///    恢复默认参数
            ////////////////////////////////////////////////////////
            if (obj == "Int")
            {
                // Sets local values back to their defaults and sends nothing until a download
                // command runs. "Int" covers SPADataList, "Bit" covers SFADataList and "Adj"
                // covers AdjustParaList; any other parameter does nothing. Its condition checks
                // only IsLoadedPara and ProtocolLoaded, so it can run while offline.
                foreach (ParaIntVarModel item in SPADataList)
                {
                    item.VarValue = item.VarDefaultValue;
                }
            }
            else if (obj == "Bit")
            {
                foreach (ParaBitVarModel item in SFADataList)
                {
                    item.VarValue = item.VarDefaultValue;
                }
            }
            else if (obj == "Adj")
            {
                foreach (ParaIntVarModel item in AdjustParaList)
                {
                    item.VarValue = item.VarDefaultValue;
                }
            }
        }, _ => (IsLoadedPara && BLLCommon.studioCtrl.ProtocolLoaded));

        #region 参数读取
        /// <summary>
        /// 读取单个整型参数
        /// </summary>
        /// <param name="obj"></param>        
        public ICommand ReadIntParaCommand => new DelegateCommand<object>(obj =>
        {
            // 读取单个Int型参数         
            ParaIntVarModel curVarInfo = obj as ParaIntVarModel;
            // Reads one integer parameter: the frame is built from the item passed as the
            // parameter and sent with the dialog flag on.
            RTUDataFrame rtu = GetRTUFrameClass.ReqSingleIntParamFrame(curVarInfo);

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        /// <summary>
        /// 读取单个位组合参数
        /// </summary>
        /// <param name="obj"></param>        
        public ICommand ReadBitParaCommand => new DelegateCommand<object>(obj =>
        {
            // 读取单个Bit型参数  
            ParaBitVarModel curVarInfo = obj as ParaBitVarModel;
            // Same pattern as the integer read, but uses the bit-parameter frame builder.
            RTUDataFrame rtu = GetRTUFrameClass.ReqSingleBitParamFrame(curVarInfo);

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        /// <summary>
        /// Command“读取选中参数-所有”：读取所有参数
        /// </summary>
        public ICommand ReadAllParaCommand => new DelegateCommand(() =>
        {
            // Sends the three-frame request with the dialog flag on: integer parameters, bit
            // parameters, then device names, in that order. The title joins the CSAcquire, CSAll
            // and CSParameters resource strings.
            ReadAllPara(true);
        }, () => IsOnline);

        /// <summary>
        ///  读取所有参数
        /// </summary>
        /// <param name="isShowDialog">是否显示Dialog框</param>
        public void ReadAllPara(bool isShowDialog)
        {
            //Int参数/Bit参数/校准参数
            BLLCommon.CommandAction?.Invoke(new object[] { GetRTUFrameClass.ReqIntParameterFrame(), GetRTUFrameClass.ReqBitParameterFrame(), GetRTUFrameClass.ReqDeviceNamesFrame() },
                isShowDialog, (string)Application.Current.Resources["CSAcquire"] + (string)Application.Current.Resources["CSAll"] + (string)Application.Current.Resources["CSParameters"]);
        }
        #endregion

        #region 参数保存
        /// <summary>
        /// 下载所有Int参数区和Bit参数区
        /// </summary>
        public ICommand DownloadTotalParaCommand => new DelegateCommand(() =>
        {
            try
            {
                // When CommandAction is set, all three frames are built before it runs, so an
                // exception from any builder means nothing is sent. When CommandAction is null,
                // the null-conditional call skips building the frames as well.
                BLLCommon.CommandAction?.Invoke(new object[]
                    { GetRTUFrameClass.SetAllIntParamsFrame(ref SPADataList), GetRTUFrameClass.SetAllBitParamsFrame(ref SFADataList), GetRTUFrameClass.SetDeviceNamesFrame(this.ParaModualName.Trim()) },
                    true, (string)Application.Current.Resources["CSDownloadAllPara"]);
            }
            catch (Exception ex)
            {
                // Builder errors appear as an information box with the exception text instead of
                // leaving the command.
                DXMessageBox.Show(ex.Message, (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }, () => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 下载在该区域中的所有参数
        /// </summary>
        public ICommand DownloadModuleParaCommand => new DelegateCommand<string>(obj =>
        {
            try
            {
                // Collects the frames for one area. "Int" and "Bit" each send one frame for the
                // whole list and use its Comment as the title; "Adjust" sends one frame per
                // calibration item under the CSDownloadAdjustPara title.
                List<RTUDataFrame> list = new List<RTUDataFrame>();
                string name = string.Empty;
                if (obj == "Int")
                {
                    RTUDataFrame allIntRtu = GetRTUFrameClass.SetAllIntParamsFrame(ref SPADataList);
                    list.Add(allIntRtu);
                    name = allIntRtu.Comment;
                }
                else if (obj == "Bit")
                {
                    RTUDataFrame allBitRtu = GetRTUFrameClass.SetAllBitParamsFrame(ref SFADataList);
                    list.Add(allBitRtu);
                    name = allBitRtu.Comment;
                }
                else if (obj == "Adjust")
                {
                    foreach (ParaIntVarModel info in AdjustParaList)
                    {
                        list.Add(GetRTUFrameClass.ReqAdjustFrame(info));
                    }
                    name = (string)Application.Current.Resources["CSDownloadAdjustPara"];
                }

                // An unrecognised parameter, or an empty AdjustParaList, leaves the list empty,
                // and nothing is sent.
                if (list.Count > 0)
                {
                    BLLCommon.CommandAction?.Invoke(list.ToArray(), true, name);
                }
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message, (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 标记要下载的值，生成相应的帧，并通过电口下载下去
        /// </summary>
        /// <param name="obj"></param>
        public ICommand DownloadIntParaCommand => new DelegateCommand<object>(obj =>
        {
            try
            {
                //Int参数设置
                ParaIntVarModel info = obj as ParaIntVarModel;
                // Writes a single integer parameter. If building the frame throws, the message is
                // shown in a box and nothing is sent.
                RTUDataFrame rtu = GetRTUFrameClass.SetSingleIntParamFrame(info);
                BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message, (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 标记要下载的值，生成相应的帧，并通过电口下载下去
        /// </summary>
        /// <param name="obj"></param>
        public ICommand DownloadBitParaCommand => new DelegateCommand<object>(obj =>
        {
            try
            {
                //Bit参数设置
                ParaBitVarModel info = obj as ParaBitVarModel;
                // Writes a single bit parameter, with the same error handling as the integer
                // write.
                RTUDataFrame rtu = GetRTUFrameClass.SetSingleBitParamFrame(info);
                BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message, (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 下载校准点
        /// </summary>
        /// <param name="obj">ParaIntVarModel，int参数</param>
        public ICommand DownloadAdjustParaCommand => new DelegateCommand<object>(obj =>
        {
            try
            {
                //Int参数设置
                ParaIntVarModel info = obj as ParaIntVarModel;
                // Uses ReqAdjustFrame for one calibration item, the same builder that
                // DownloadModuleParaCommand calls for each item under "Adjust".
                RTUDataFrame rtu = GetRTUFrameClass.ReqAdjustFrame(info);
                BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message, (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);
        #endregion
        #endregion

        #region 遥调区域
        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="obj"></param>
        public ICommand DownloadControlParaCommand => new DelegateCommand<object>(obj =>
        {
            CtrlVarModel info = obj as CtrlVarModel;
            // Builds a remote-control frame from the CtrlVarModel passed in and sends it with the
            // dialog flag on. Like every write, it needs login.
            RTUDataFrame rtu = GetRTUFrameClass.SetTeleCtrlFrame(info);

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);
        #endregion

        #region 开机刷新
        //用来刷新硬件电流系数/开关状态等影响数据显示的重要变量(量程有关的数据)
        public ICommand ReadSNCommand => new DelegateCommand<object>(obj =>
        {
            // This read and the write in DownLoadSNCommand use the same address, 0x1715, and the
            // same label, so changing one means changing the other.
            RTUDataFrame rtu = GetRTUFrameClass.GetRTUS_NFrame(0x1715, "BMS-SN code");

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        public ICommand ReadPackSNCommand => new DelegateCommand<object>(obj =>
        {
            // Pairs with DownLoadPACK_SNCommand, which uses the same address, 0x1724, and the same
            // label.
            RTUDataFrame rtu = GetRTUFrameClass.GetRTUS_NFrame(0x1724, "PACK-SN code");

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        /// <summary>
        /// 读取系统其他参数
        /// </summary>
        public void ReadAllSysOtherParas()
        {
            // Sends the manufacturer request for this PackID and the PCS control request together,
            // with the dialog flag off and an empty title.
            BLLCommon.CommandAction?.Invoke(new object[]
                { GetRTUFrameClass.ReqManuFactureFrame(this.PackID),
                  GetRTUFrameClass.ReqPCSControlFrame()
                }, false, "");
        }
        #endregion

        #region 系统信息设置
        /// <summary>
        /// 下载BMS-SN
        /// </summary>
        public ICommand DownLoadSNCommand => new DelegateCommand<object>(obj =>
        {
            string sn = Convert.ToString(obj);
            // The text is trimmed before the frame is built, so leading or trailing spaces typed
            // in the box are not written to the device.
            RTUDataFrame rtu = GetRTUFrameClass.SetRTUS_NFrame(sn.Trim(), 0x1715, "BMS-SN code");

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 下载PACK-SN
        /// </summary>
        public ICommand DownLoadPACK_SNCommand => new DelegateCommand<object>(obj =>
        {
            string sn = Convert.ToString(obj);
            // Trimmed in the same way as the BMS serial before the frame is built.
            RTUDataFrame rtu = GetRTUFrameClass.SetRTUS_NFrame(sn.Trim(), 0x1724, "PACK-SN code");

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 读取装置名称
        /// </summary>
        public ICommand ReadModualNameCommand => new DelegateCommand<object>(obj =>
        {
            // Same frame as the third one in ReadAllPara, sent on its own.
            RTUDataFrame rtu = GetRTUFrameClass.ReqDeviceNamesFrame();

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        /// <summary>
        /// 设置装置名称
        /// </summary>
        public ICommand SetModualNameCommand => new DelegateCommand<object>(obj =>
        {
            string name = Convert.ToString(obj);
            // Same builder as the device-name frame in DownloadTotalParaCommand; both trim the
            // name first.
            RTUDataFrame rtu = GetRTUFrameClass.SetDeviceNamesFrame(name.Trim());

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 读取电芯数量
        /// </summary>
        public ICommand ReadCellNumCommand => new DelegateCommand<object>(obj =>
        {
            // An RTUAddress of 0 makes the command return without sending anything.
            if (ParaCellNum.RTUAddress == 0)
            {
                return;
            }

            RTUDataFrame rtu = GetRTUFrameClass.ReqSingleIntParamFrame(ParaCellNum);

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        /// <summary>
        /// 设置电芯数量
        /// </summary>
        public ICommand SetCellNumCommand => new DelegateCommand<object>(obj =>
        {
            // Same guard as reading. Like the other writes, this command needs Login.
            if (ParaCellNum.RTUAddress == 0)
            {
                return;
            }

            RTUDataFrame rtu = GetRTUFrameClass.SetSingleIntParamFrame(ParaCellNum);

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 读取装置时间
        /// </summary>
        public ICommand ReadSysTimeCommand => new DelegateCommand<object>(obj =>
        {
            RTUDataFrame rtu = GetRTUFrameClass.ReqReadBoardTimeFrame();

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        /// <summary>
        /// 设置装置时间
        /// </summary>
        public ICommand SetSysTimeCommand => new DelegateCommand<object>(obj =>
        {
            // The parameter goes through Convert.ToDateTime, so either a DateTime or a string in
            // the current culture's date format is accepted.
            DateTime time = Convert.ToDateTime(obj);
            RTUDataFrame rtu = GetRTUFrameClass.ReqSetBoardTimeFrame(time);

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);

        /// <summary>
        /// 同步装置时间为本机时间
        /// </summary>
        public ICommand SetSyncSysTimeCommand => new DelegateCommand<object>(obj =>
        {
            // The shown time and the sent time come from two separate DateTime.Now reads, so they
            // can differ by the time that passes between the calls.
            BoardDateTime = DateTime.Now;
            RTUDataFrame rtu = GetRTUFrameClass.ReqSetBoardTimeFrame(DateTime.Now);

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);
        #endregion

        #region PCS远控
        /// <summary>
        /// PCS远控规约设置
        /// </summary>
        public ICommand RefreshPCSInfoCommand => new DelegateCommand<object>(obj =>
        {
            // Requests the PCS control settings; ReadAllSysOtherParas also includes this same
            // frame.
            RTUDataFrame rtu = GetRTUFrameClass.ReqPCSControlFrame();

            BLLCommon.CommandAction?.Invoke(new object[] { rtu }, true, rtu.Comment);
        }, _ => IsOnline);

        public ICommand SetPCSProtocolCommand => new DelegateCommand<object>(obj =>
        {
            // -1 means no protocol is chosen, so nothing is sent. The index setter lets -1 through
            // but rejects values at or past the list count.
            if (this.PCSProtocolIndex == -1)
            {
                return;
            }

            // The index itself goes to the frame builder, so its meaning depends on the order of
            // PCSProtocolList.
            RTUDataFrame rtuframe = GetRTUFrameClass.SetPCSProtocolFrame(this.PCSProtocolIndex);

            BLLCommon.CommandAction?.Invoke(new object[] { rtuframe }, true, rtuframe.Comment);
        }, _ => IsOnline && BLLCommon.studioCtrl.Login);
        #endregion
    }
}

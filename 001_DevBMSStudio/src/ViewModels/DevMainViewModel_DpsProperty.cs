/*
 * Holds the bindable state and commands of the main window's view model, most of it saved to
 * Settings.Default. The constructor wires the BackgroundWorker, the refresh timer and
 * BLLCommon.CommandAction to the exchange code, and clamps the parallel read settings. Packs live
 * in PackDataModelList, and their IsParallel flags are folded into the PacksFlag bitmask that pack
 * selection and recording read. SendCommand and FramesEnterQueue lead into the request queue,
 * while StartConnect, TryBuildLinking and PreLinkOff open, build and drop the link. Each ICommand
 * property builds a new DelegateCommand on every read, with enabling rules taken from
 * BLLCommon.studioCtrl flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Threading;
using DevBMSStudio.Common;
using DevBMSStudio.DataBLL;
using DevBMSStudio.DataModels;
using DevBMSStudio.Views;
using System.IO.Ports;
using System.Windows.Input;  //与DelegateCommand里的Canexecute有冲突
using DevExpress.Mvvm;
using System.Windows;
using System.Management;
using System.Linq;
using DevExpress.Xpf.Core;
using System.Windows.Data;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using DevBMSStudio.Properties;
using System.Text;
using Window = System.Windows.Window;

namespace DevBMSStudio.ViewModels
{
    /// <summary>
    /// 以下为Binding的属性，为TextBox、ComboBox提供数据
    /// DevMainViewModel只是作为BMSMainWindow的ViewModel存在的
    /// </summary>
    public partial class DevMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for the single instance GetInstance returns.
        /// </summary>
        private static DevMainViewModel devMainViewModel;
        /// <summary>
        /// Owner of the frame record and login windows.
        /// </summary>
        public Window MainWindowInstance; //登录窗体的父模式
        private ObservableCollection<PackDataModel> packItemsList;
        private PackDataModel currentSelectPack;
        /// <summary>
        /// Runs one request/reply exchange at a time; its IsBusy decides whether a frame is sent at
        /// once or queued.
        /// </summary>
        public BackgroundWorker backgroundWorker;           //多帧通讯情况需要考虑在前帧报错时，跳过后帧
        /// <summary>
        /// Waits one FreshDuty period between pack-info cycles; it is started only in
        /// SendCommRequest.
        /// </summary>
        public DispatcherTimer freshDelayTimer;        //定时器刷新命令发送队列
        public Task PackParallelMonitorTask = null;
        /// <summary>
        /// Non-null while a progress dialog is open. Every user checks it for null first, and modal
        /// openers clear it after ShowDialog returns.
        /// </summary>
        public ProgressDialog progressDialog;
        /// <summary>
        /// Set only while a single-command prompt is shown by SendCommand.
        /// </summary>
        public OperationPromptDialog operationPromptDialog;
        public FrameRecordDialog frameRecordDialog;

        /// <summary>
        /// Opened by StartConnect and closed by PreLinkOff or after a port failure.
        /// </summary>
        public SerialPort mainSerialPort = new SerialPort();
        /// <summary>
        /// Replaced with a fresh source at each parallel connect, because a cancelled source stays
        /// cancelled.
        /// </summary>
        public CancellationTokenSource ctsParallel = new CancellationTokenSource();
        /// <summary>
        /// Holds frames waiting to be sent, in FIFO order; DoWork casts each one to RTUDataFrame.
        /// </summary>
        private Queue<object> commReqQueue = new Queue<object>();   //通讯发送队列

        /**************      相互排斥的两种操作执行动作      *****************/
        public Action AlterOperateModeAction = null;
        /*************************************************************/

        public DevMainViewModel()
        {
            // Formats 3.4 with the current culture and takes the character at index 1, which is
            // the decimal separator, for example ',' where the culture writes 3,4.
            char decimalSeparator = 3.4f.ToString().ToCharArray()[1];
            Settings.Default.DefaultPoint = decimalSeparator;
            Settings.Default.Save();

            //创建一个新的 BackgroundWorker 类实例，BackgroundWorker工作线程（防止线程阻塞，引用后台线程在子线程中完成数据的监控与发送。）
            backgroundWorker = new BackgroundWorker();
            //DowWork（）：等同于需要在独立线程执行的方法。
            //注意：试图访问用户界面上的任何控件，或尝试调用BackgroundWorker上的方法都会发生异常。
            backgroundWorker.DoWork += BackgroundWorker_DoWork;//监控BackgroundWorker.DoWork
            backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;//监控BackgroundWorker.RunWorkerCompleted
            backgroundWorker.WorkerSupportsCancellation = true;//准备取消异步操作时，请调用CancelAsync方法。这将设置 CancellationPending 属性为 true

            //定时器刷新命令发送队列
            freshDelayTimer = new DispatcherTimer();
            freshDelayTimer.Tick += freshDelayTimer_Tick;//执行循环刷新，通过定时器（Timer），从多任务角度来讲，Com 是带宽资源，可以在这部分刷新遥信和遥信状态量。
                                                         //发送串口队列数据  BLLCommon.CommandAction 为发送Command的回调函数传入的是委托函数
                                                         //绑定串口发送数据队列，传入一个相应BLLCommon.CommandAction事件的方法
            BLLCommon.CommandAction += SendCommand;

            // Parallel_MaxPackageLen is kept between 512 and 4096 so that a full read always fits
            // the 4096-byte ReadPortBytes. Values outside that range are corrected and saved.
            if (Settings.Default.Parallel_MaxPackageLen > 4096)
            {
                Settings.Default.Parallel_MaxPackageLen = 4096;
                Settings.Default.Save();
            }
            else if (Settings.Default.Parallel_MaxPackageLen < 512)
            {
                Settings.Default.Parallel_MaxPackageLen = 512;
                Settings.Default.Save();
            }

            // Parallel_PackageIdleTime, the idle gap that ends a monitored burst, is kept between
            // 10 and 1000.
            if (Settings.Default.Parallel_PackageIdleTime > 1000)
            {
                Settings.Default.Parallel_PackageIdleTime = 1000;
                Settings.Default.Save();
            }
            else if (Settings.Default.Parallel_PackageIdleTime < 10)
            {
                Settings.Default.Parallel_PackageIdleTime = 10;
                Settings.Default.Save();
            }

            //DPS的ABU机和BMS涉及串口通讯问题一样，但是一个类型下的不同机器地址不一样（相当于从设备地址）
            //DPS中机器得到询问，机器需要知道基本信息，评价明白后需要自动检测
        }

        /// <summary>
        /// 当前实时监控数据
        /// </summary>
        public ObservableCollection<PackDataModel> PackDataModelList
        {
            get
            {
                // The collection is created on first read. It hooks the PropertyChanged of each
                // added pack and unhooks removed ones, so IsParallel changes reach
                // ItemPropertyChanged.
                if (packItemsList == null)
                {
                    //初始化设备组件容器
                    packItemsList = new ObservableCollection<PackDataModel>();
                    //监控集合是否变化，调用OnSomethingsChanged
                    packItemsList.CollectionChanged += (sender, e) =>
                    {
                        if (e.OldItems != null)
                        {
                            foreach (PackDataModel item in e.OldItems)
                                item.PropertyChanged -= ItemPropertyChanged;
                        }

                        if (e.NewItems != null)
                        {
                            foreach (PackDataModel item in e.NewItems)
                                item.PropertyChanged += ItemPropertyChanged;
                        }
                    };
                }

                return packItemsList;
            }
            set
            {
                SetProperty(ref packItemsList, value, () => PackDataModelList);
            }
        }

        /// <summary>
        /// 监听packItemsList项目的属性变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsParallel changes matter; they rebuild PacksFlag through SetPacksFlag.
            if (e.PropertyName == "IsParallel")
            {
                if (sender is PackDataModel)
                {
                    SetPacksFlag();
                }
            }
        }

        /// <summary>
        /// 在ABU机下添加CheckEdit的CheckBox、MenuButton的Header等属性改变时调用此Flag属性——ShowDisplay是CheckEdit属性
        /// </summary>
        public void SetPacksFlag()
        {
            //数据赋值
            uint packsFlag = 0;
            // Bit i of the flag is set for each selected pack i. Packs 0 and 2 selected give
            // 0b101, which is 5.
            for (int i = 0; i < PackDataModelList.Count; i++)
            {
                if (PackDataModelList[i].IsParallel)
                {
                    packsFlag |= (Convert.ToUInt32(1 << i));
                }
            }

            // At least one pack must stay selected, so pack 0 is forced on. Setting IsParallel
            // re-enters this method through ItemPropertyChanged. The flag written in this branch
            // is bit 0, pack 0's.
            if (packsFlag == 0)
            {
                PackDataModelList[0].IsParallel = true;
                Settings.Default.PacksFlag = (Convert.ToUInt32(1 << 0));
            }
            else
            {
                Settings.Default.PacksFlag = packsFlag;
            }

            //需要大于0
            TotalSelectCnt = PackDataModel.GetSelectedCnt(Settings.Default.PacksFlag);//Settings.Default.PacksFlag用来区分是否选择并机对应的Pack
            // Save persists PacksFlag. TotalSelectCnt, set just above from the flag, scales the
            // timeout limit in the worker's completion handler.
            Settings.Default.Save();
        }


        /// <summary>
        /// 最外层窗口 View是Title
        /// </summary>
        public string SoftWareVersion
        {
            get
            {
                // Shows all four assembly version parts, as V followed by
                // Major.Minor.Build.Revision.
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                return $"V{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
            }
        }

        /// <summary>
        /// 是否登陆成功
        /// </summary>
        private bool isLogin = false;
        public bool IsLogin
        {
            get { return isLogin; }
            set
            {
                // The login state is mirrored into BLLCommon.studioCtrl for code outside the view
                // model.
                SetProperty(ref isLogin, value, () => IsLogin);
                BLLCommon.studioCtrl.Login = value;
            }
        }

        /// <summary>
        /// 产品类型
        /// </summary>
        private string boardModel = "BMS";//默认为BMS机器
        public string BoardModel
        {
            get { return boardModel; }
            set
            {
                // ABU sets the ABU protocol file path and replaces all packs with one device whose
                // PackID is 0xE0 (224), the address the ABU paths poll.
                if (value.Equals("ABU"))
                {
                    BLLCommon.main_RtuFilePath = AppDomain.CurrentDomain.BaseDirectory + "ABU\\ProtocolRtu.dat";  //协议文件
                    IsABU = true;
                    PackDataModelList.Clear();
                    PackDataModelList.Add(new PackDataModel(@"ABU", 0xE0));//Pack，索引寄存器地址   TotalPackNum固定224
                }
                else if (value.Equals("BMS"))
                {
                    PackDataModelList.Clear();
                    // After the Clear the list is empty, so the TotalPackNum setter adds a fresh
                    // set of Settings.Default.TotalPackNum packs.
                    TotalPackNum = Settings.Default.TotalPackNum; //这里必须不能为0，否则读取信息的值指不起作用
                    uint packsFlag = Settings.Default.PacksFlag;
                    // A saved flag of 0 is treated as pack 0 only. Each IsParallel write below
                    // raises ItemPropertyChanged, which saves the flag again.
                    packsFlag = ((packsFlag == 0) ? 1u : packsFlag);
                    for (int i = 0; i < PackDataModelList.Count; i++)
                    {
                        PackDataModelList[i].IsParallel = ((packsFlag & (1 << i)) != 0);
                    }

                    BLLCommon.main_RtuFilePath = AppDomain.CurrentDomain.BaseDirectory + "BMS\\ProtocolRtu.dat";//协议文件
                    IsABU = false;
                }

                // Any other value is stored without changing the packs or the protocol file.
                SetProperty(ref boardModel, value, () => BoardModel);
            }
        }

        /// <summary>
        /// 是否ABU盒
        /// </summary>
        private bool isABU = Settings.Default.BoardModel == "ABU";
        /// <summary>
        /// Starts from the saved BoardModel, and the BoardModel setter keeps it in step.
        /// </summary>
        public bool IsABU
        {
            get { return isABU; }
            set
            {
                SetProperty(ref isABU, value, () => IsABU);
            }
        }

        /// <summary>
        /// 并机监控
        /// </summary>
        private bool parallelMonitor = Settings.Default.ParallelMonitor;
        public bool ParallelMonitor
        {
            get { return parallelMonitor; }
            set
            {
                // Saved before the change notification, so handlers that read Settings.Default see
                // the new mode.
                Settings.Default.ParallelMonitor = value;
                Settings.Default.Save();
                SetProperty(ref parallelMonitor, value, () => ParallelMonitor);
            }
        }

        /// <summary>
        /// 当前登陆类型
        /// </summary>
        private LoginType currentLoginType = LoginType.None;
        public LoginType CurrentLoginType
        {
            get { return currentLoginType; }
            set
            {
                SetProperty(ref currentLoginType, value, () => CurrentLoginType);
                // Also mirrored to studioCtrl.
                BLLCommon.studioCtrl.CurrentLoginType = value;
            }
        }

        /// <summary>
        /// 系统Pack最大数量
        /// </summary>
        private int totalPackNum = 1;
        /// <summary>
        /// Number of selected packs. It starts at 1 and is recomputed by SetPacksFlag.
        /// </summary>
        private int totalSelectCnt = 1; //Pack并机数量判断
        public int TotalPackNum
        {
            get { return totalPackNum; }
            set
            {
                // Packs are rebuilt only when the count differs. Shrinking removes packs from the
                // end and recomputes PacksFlag, so no removed pack stays selected. Growing appends
                // packs named by their 1-based number padded to two digits, so going from 2 to 4
                // adds "Pack #03" with ID 2 and "Pack #04" with ID 3.
                if (PackDataModelList.Count != value)
                {
                    //SLAVE_0地址为0~5个一组，每个pack包含6个slave，【第一组为Pack01，0~5解析后数据录入Pack01中；第二组数据录入Pack02】，....
                    //理论上应该7个（4主板数据+2系统网络数据+1超级Slave数据）
                    if (PackDataModelList.Count > value)
                    {
                        for (int i = PackDataModelList.Count - 1; i >= value; i--)
                        { PackDataModelList.RemoveAt(i); }

                        SetPacksFlag();
                    }
                    else
                    {
                        for (int i = PackDataModelList.Count; i < value; i++)
                        {
                            //随着循环 i 会从0到Value变化
                            PackDataModelList.Add(new PackDataModel("Pack #" + (i + 1).ToString().PadLeft(2, '0'), i));//#表示数据固定占位以后才是变量
                        }
                    }
                }

                // The value is saved even when the list already had that size.
                Settings.Default.TotalPackNum = value;
                Settings.Default.Save();
                SetProperty(ref totalPackNum, value, () => TotalPackNum);
            }
        } //end TotalPackNum属性 

        /// <summary>
        /// 标志位数量
        /// totalSelectCnt只能为TotalSelectCnt的setProperty中改变，即并机标志位改变时获取并机数目。
        /// 此增减用来决定通讯是否全部完成
        /// </summary>
        public int TotalSelectCnt
        {
            get { return totalSelectCnt; }
            set
            {
                SetProperty(ref totalSelectCnt, value, () => TotalSelectCnt);
            }
        }

        /// <summary>
        /// 获取Pack地址中的第一个 索引值
        /// </summary>
        /// <returns></returns>
        public byte GetFirstPackIndex()
        {
            // Scans the bits from 0 upward, wrapping past TotalPackNum - 1, and returns the first
            // selected pack. Flag 0b100 with four packs gives 2.
            byte i = 0;
            uint packFlag = Settings.Default.PacksFlag;
            // A flag with no pack selected below TotalPackNum falls back to bit 0, pack 0's.
            packFlag = PackDataModel.GetSelectedCnt(packFlag) == 0 ? 1U : packFlag;
            while (true)
            {
                if (i > TotalPackNum - 1) i = 0;
                if ((packFlag & (1 << i)) != 0)
                {
                    break;
                }
                i++;
            }

            return i;
        }

        /// <summary>
        /// 获取下一个Pack的索引
        /// </summary>
        /// <param name="curPackIndex"></param>
        /// <returns></returns>
        public byte GetNextPackIndex(int curPackIndex)
        {
            // Round-robins to the next selected pack, wrapping past TotalPackNum - 1 to 0. With no
            // selected bit in range it falls back to pack 0.
            byte i = (byte)curPackIndex;
            // Example: packs 0, 1 and 3 are selected (0b1011) out of four. From 1 the scan passes
            // 2 and returns 3, and from 3 it wraps to 0.
            uint packFlag = Settings.Default.PacksFlag;
            packFlag = PackDataModel.GetSelectedCnt(packFlag) == 0 ? 1U : packFlag;
            while (true)
            {
                i++;
                if (i > TotalPackNum - 1)
                {
                    i = 0;//TotalPackNum宏为上限， 0为实际下限，超过此界限转为下限
                }
                if ((packFlag & (1 << i)) != 0)
                {
                    break;
                }
            }

            return i;
        }

        /// <summary>
        /// 当前选中Pack
        /// 作为数据显示项的引擎。
        /// </summary>
        public PackDataModel CurrentSelectPack
        {
            get { return currentSelectPack; }//返回环境下正在查看的Pack
            set
            {
                // The pack list writes null when the selected pack is removed: the first pack is
                // selected again. PackID is also pushed to the shared device address.
                SetProperty(ref currentSelectPack, value ?? PackDataModelList[0], () => CurrentSelectPack);
                BLLCommon.studioCtrl.CurrentDeviceAddress = currentSelectPack.PackID;
            }
        }

        //极限报警值/实际值  BindableBase:PADataList
        public Binding GetMonitorBinding(ushort rtuAddr)
        {
            // The source is the PIA variable with that address in the pack selected at the moment
            // of the call. The binding keeps following that variable after the selection changes,
            // and its source is null when no variable matches.
            Binding binding = new Binding();
            binding.Source = CurrentSelectPack.PIADataList.Find(d => d.RTUAddress == rtuAddr);
            binding.Mode = BindingMode.OneWay;
            binding.Path = new PropertyPath("VarValueStr");
            return binding;
        }

        /// <summary>
        /// 界面刷新间隔,DPS好像是2s刷新间隔
        /// </summary>
        private double freshDuty = Settings.Default.RefreshInterval;
        /// <summary>
        /// Refresh period in seconds, with fractions allowed; SendCommRequest turns it into the
        /// timer interval. It is saved on every change.
        /// </summary>
        public double FreshDuty
        {
            get { return freshDuty; }
            set
            {
                SetProperty(ref freshDuty, value, () => FreshDuty);
                Settings.Default.RefreshInterval = value;
                Settings.Default.Save();
            }
        }


        /// <summary>
        /// 通信内容是否在日志中显示
        /// </summary>
        private bool logFrameEnable = true;
        /// <summary>
        /// Gates both communication log methods. It is not saved, so it starts on at every run.
        /// </summary>
        public bool LogFrameEnable
        {
            get { return logFrameEnable; }
            set
            {
                SetProperty(ref logFrameEnable, value, () => LogFrameEnable);
            }
        }

        /// <summary>
        /// True while a multi-frame batch with a progress dialog runs; replies then advance that
        /// dialog instead of the single prompt. It is cleared when the batch completes or the user
        /// cancels.
        /// </summary>
        public bool IsSendManyCommand = false;
        /// <summary>
        /// isShowDialog默认false 通讯总入口，所有通讯相关指令均由此发送到队列
        /// </summary>
        public void SendCommand(object[] frames, bool isShowDialog, string operation)
        {
            // Frames are queued first because ShowDialog blocks here until the dialog is closed.
            // The exchanges run meanwhile, and their replies update the dialog.
            FramesEnterQueue(frames);

            if (isShowDialog)
            {
                // Several frames get a progress dialog with one step per frame; a single frame
                // gets a prompt that shows success or failure.
                if (frames.Length > 1)
                {
                    IsSendManyCommand = true;
                    progressDialog = new ProgressDialog(true);
                    progressDialog.TypeMsg = operation;
                    progressDialog.noneDetailText = false;
                    progressDialog.StepValue = 0;
                    progressDialog.StepMax = frames.Length;
                    progressDialog.userCancelEvent += On_UserCancelEvent;
                    progressDialog.ShowDialog();
                    // Nulled after the modal dialog closes, so later replies no longer touch it.
                    progressDialog = null;
                }
                else
                {
                    IsSendManyCommand = false;
                    operationPromptDialog = new OperationPromptDialog();
                    operationPromptDialog.OperationText = operation;
                    operationPromptDialog.ShowDialog();
                    operationPromptDialog = null;
                }
            }
        }

        public void On_UserCancelEvent(object sender)
        {
            // Drops the frames not yet sent; an exchange already on the worker still completes.
            commReqQueue.Clear();
            IsSendManyCommand = false;
        }
        /// <summary>
        /// 该方法主要把参数列表的数据压入一个封装的队列列表。
        /// </summary>
        /// <param name="frameArray"></param>
        public void FramesEnterQueue(params object[] frameArray)
        {
            // When the worker is idle and nothing is queued, the first frame is sent at once and
            // the rest are queued. Otherwise all of them go behind the frames already waiting, so
            // order is kept.
            int firstPos = 0;

            if (commReqQueue.Count == 0 && !backgroundWorker.IsBusy) //空闲背景线程：backgroundWorker.IsBusy ||通讯队列   发送队列无数据
            {
                TxdRequestFrame(frameArray[0]);
                firstPos++;
            }

            for (int Pos = firstPos; Pos < frameArray.Length; Pos++) //frameArray.Length 为0时，不进行压入队列的操作
            {
                commReqQueue.Enqueue(frameArray[Pos]);
            }
        }
        #region Command 定义

        /// <summary>
        /// 连接按钮按下
        /// </summary>
        public ICommand StartLinkCommand
        {
            get
            {
                Action showAction = () =>
                {
                    StartConnect();
                };
                Func<bool> canSend = () =>
                {
                    // Connecting is allowed only with the link off, no connect in progress and a
                    // protocol loaded.
                    return BLLCommon.studioCtrl.LinkOff && !BLLCommon.studioCtrl.Linking && BLLCommon.studioCtrl.ProtocolLoaded;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }
        public void StartConnect()
        {
            // Without a selected port the user is sent to the port window. The IsOpen check at the
            // end still decides whether linking starts after that window closes.
            if (!BLLCommon.studioCtrl.CommPortSelected)
            {
                DXMessageBox.Show((string)Application.Current.Resources["CSPleaseSelectPort"], "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                ShowPortWindow();
            }
            else
            {
                // An already open port is reused. Otherwise the port is configured from the saved
                // settings, with ReadTimeout set to CommOverTime * 1000 milliseconds.
                if (!mainSerialPort.IsOpen)
                {
                    try
                    {
                        //2017-12-17
                        mainSerialPort.PortName = Settings.Default.MainPortName;
                        mainSerialPort.BaudRate = Settings.Default.PortBaudRate;
                        mainSerialPort.DataBits = Settings.Default.PortDataBits;
                        mainSerialPort.StopBits = Settings.Default.PortStopBits;
                        mainSerialPort.Parity = Settings.Default.PortParity;
                        mainSerialPort.ReadTimeout = Settings.Default.CommOverTime * 1000;
                        mainSerialPort.Open();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        //2018-1-16  使用带参数的提示信息,创建窗口时弹出，点确认后弹出选择串口窗口
                        string tipContent = string.Format($"{mainSerialPort.PortName}" + (string)Application.Current.Resources["CSOccupied"] + "   \n\n" + (string)Application.Current.Resources["CSSelectOther"]);//$字符串指的是字符串中的变量可以识别并加以置换。
                        // UnauthorizedAccessException from Open means access was refused, as when
                        // another program holds the port. The message names the port, and the port
                        // window opens.
                        DXMessageBox.Show(tipContent, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        ShowPortWindow();
                    }
                    catch (Exception ex)
                    {
                        // The saved port is gone or its settings are invalid: another one is chosen.
                        DXMessageBox.Show(Application.Current.Resources["UIPortUnOpen"] + "\r\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        ShowPortWindow();
                    }
                }
            }

            // Linking starts only if a port ended up open, so cancelling the port window does not
            // attempt a connection.
            if (mainSerialPort.IsOpen)//目的是点击取消选择串口后，不能尝试连接
            {
                TryBuildLinking(false);
            }
        }

        public bool ShowPortWindow()
        {
            // Topmost keeps the port window above an open frame record dialog.
            SerialPortWindow pWin = new SerialPortWindow(mainSerialPort);
            if (frameRecordDialog != null)
            {
                pWin.Topmost = true;
            }

            // Returns whether the user confirmed the window.
            return pWin.ShowDialog().Value;
        }

        /// <summary>
        /// 尝试连接进展 发送连接指令
        /// </summary>
        /// <param name="retry">默认为false</param>
        public void TryBuildLinking(bool retry)
        {
            // The communication counters restart and the link enters LINKING, the state the
            // connect and stop commands' rules read.
            BLLCommon.studioCtrl.ErrorCommNum = 0;
            BLLCommon.studioCtrl.TotalCommNum = 0;
            BLLCommon.studioCtrl.LinkStatus = LinkStatusEnum.LINKING;
            CommandManager.InvalidateRequerySuggested();

            //Modbus做另调
            if (!ParallelMonitor)
            {
                // In request mode, the pack-info cycle restarts at A and the queue is emptied. A
                // manufacturer request then goes to address 224 for ABU, or to each pack address
                // from 0 to TotalPackNum - 1, all with the longer link timeout. The first complete
                // answer, handled in TreatRcvFrame, promotes the link.
                telePackInfoSign = 0;
                commReqQueue.Clear();

                if (IsABU)
                {
                    RTUDataFrame frame = GetRTUFrameClass.ReqManuFactureFrame(224); //0xE0
                    frame.CommandReadTimeout = Settings.Default.LinkCommunOverTime;
                    FramesEnterQueue(frame);
                }
                else
                {
                    for (byte i = 0; i < TotalPackNum; i++)
                    {
                        RTUDataFrame frame = GetRTUFrameClass.ReqManuFactureFrame(i);
                        frame.CommandReadTimeout = Settings.Default.LinkCommunOverTime;
                        FramesEnterQueue(frame);
                    }
                }
            }
            else
            {
                // In parallel mode, a fresh token source and a long-running task run
                // MonitorParallelData, and the first parsed burst promotes the link.
                ctsParallel = new CancellationTokenSource();
                PackParallelMonitorTask = Task.Factory.StartNew(() => MonitorParallelData(ctsParallel.Token), ctsParallel.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);//这个属性通知调度程序应创建用来占用 System.Threading.Tasks.TaskScheduler 线程池的其他（如果需要）线程的新线程
            }

            //连接成功和失败都销毁
            progressDialog = new ProgressDialog();
            progressDialog.TypeMsg = (string)Application.Current.Resources["UITryToConn"] + @"... ...";
            progressDialog.noneDetailText = true;
            progressDialog.userCancelEvent += On_ReqLinkUserCancelEvent;
            // A first connect shows the dialog modally and forgets it once closed. A retry from
            // the timeout handler uses Show instead, so the handler returns and exchanges
            // continue. The dialog stays in progressDialog, which also keeps later timeouts from
            // retrying again.
            if (!retry)
            {
                progressDialog.ShowDialog();
                progressDialog = null;
            }
            else
                progressDialog.Show();
        }

        public void On_ReqLinkUserCancelEvent(object sender)
        {
            // progressDialog is nulled first, so PreLinkOff does not try to close the dialog that
            // raised the event.
            progressDialog = null;
            PreLinkOff();
        }

        /// <summary>
        /// 通讯按钮按下
        /// </summary>
        public ICommand StopLinkCommand
        {
            get
            {
                Action showAction = () =>
                {
                    PreLinkOff();
                };
                Func<bool> canSend = () =>
                {
                    // Stopping is allowed while linked or linking, unless the link is already
                    // breaking.
                    return (BLLCommon.studioCtrl.LinkOn || BLLCommon.studioCtrl.Linking) && !BLLCommon.studioCtrl.Breaking;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 更改系统允许媒介
        /// </summary>
        public ICommand AlterOperateModeCommand
        {
            get
            {
                Action<object> showAction = (obj) =>
                {
                    // The parameter is the mode tag: "Parallel" selects the monitor, and anything
                    // else selects request mode. A live link is dropped first, request mode leaves
                    // only pack 0 selected, and StartConnect then reconnects in the new mode.
                    string mode = obj.ToString();

                    if (BLLCommon.studioCtrl.LinkOn)
                        PreLinkOff();
                    if (mode == "Parallel")
                    {
                        ParallelMonitor = true;
                    }
                    else
                    {
                        ParallelMonitor = false;
                        for (int i = 0; i < PackDataModelList.Count; i++)
                        {
                            if (i == 0)
                                PackDataModelList[i].IsParallel = true;
                            else
                                PackDataModelList[i].IsParallel = false;
                        }
                    }
                    // An open frame record dialog is told to switch its data source.
                    if (frameRecordDialog != null)
                    {
                        frameRecordDialog.SetParallelSource();
                    }
                    AlterOperateModeAction?.Invoke();

                    StartConnect();
                };

                Func<object, bool> canSend = (obj) =>
                {
                    return true;
                };

                return new DelegateCommand<object>(showAction, canSend);
            }
        }

        /// <summary>
        /// 配置串口按钮按下
        /// </summary>
        public ICommand StartPortCommand
        {
            get
            {
                Action showAction = () =>
                {
                    // Linking starts only if the port is open when the window closes.
                    ShowPortWindow();
                    if (mainSerialPort.IsOpen) //避免选择不借口通讯时，显示通讯状态
                    {
                        TryBuildLinking(false);
                    }
                };
                Func<bool> canSend = () =>
                {
                    return BLLCommon.studioCtrl.LinkOff && !BLLCommon.studioCtrl.Linking && BLLCommon.studioCtrl.ProtocolLoaded;
                };

                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 数据记录窗口按钮按下
        /// </summary>
        public ICommand OpenFrameDialogCommand
        {
            get
            {
                Action showAction = () =>
                {
                    // Only one frame record dialog is kept; an existing one is restored and
                    // activated instead of opening another.
                    if (frameRecordDialog != null)
                    {
                        frameRecordDialog.WindowState = WindowState.Normal;
                        frameRecordDialog.Activate();
                    }
                    else
                    {
                        frameRecordDialog = new FrameRecordDialog();
                        frameRecordDialog.Owner = MainWindowInstance;
                        frameRecordDialog.Show();
                    }
                };
                Func<bool> canSend = () =>
                {
                    return true;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 数据记录窗口中的语言切换
        /// </summary>
        public ICommand AlterLanguageCommand
        {
            get
            {
                Action<Object> showAction = (obj) =>
                {
                    string sLanguage = obj.ToString();
                    // Nothing happens for the current language or when the user cancels the
                    // restart prompt. Otherwise the language is applied and saved, and the program
                    // restarts. It uses its own exe with the saved language as argument when that
                    // file exists, and the Forms restart otherwise.
                    if (App.Language == sLanguage)
                    {
                        return;
                    }
                    else
                    {
                        if (DXMessageBox.Show((string)Application.Current.Resources["UILanguageReStart"], (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.Cancel)
                        {
                            return;
                        }

                        App.Language = sLanguage;
                        App.UpdateLanguage();
                        App.SaveLanguage();
                        string exePath = AppDomain.CurrentDomain.BaseDirectory + "DevBMSStudio.exe";
                        if(File.Exists(exePath))
                        {
                            Process.Start(exePath, Settings.Default.Language);
                            Environment.Exit(0);
                        }
                        else
                        {
                            System.Windows.Forms.Application.Restart();
                            System.Windows.Application.Current.Shutdown();
                        }
                    }
                };

                Func<Object, bool> canSend = (obj) =>
                {
                    return true;
                };
                return new DelegateCommand<object>(showAction, canSend);
            }
        }

        /// <summary>
        /// 登陆按钮按下
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                Action<Object> showAction = (obj) =>
                {
                    LoginWindow login = new LoginWindow(true);
                    login.Owner = MainWindowInstance;
                    // IsLogin takes the dialog's result, and the login type is read from the
                    // window afterwards.
                    IsLogin = login.ShowDialog().Value;
                    CurrentLoginType = login.currentLoginType;
                };

                Func<object, bool> canSend = (obj) =>
                {
                    return true;
                };

                return new DelegateCommand<object>(showAction, canSend);
            }
        }

        /// <summary>
        /// 退出登陆
        /// </summary>
        public ICommand ExitLoginCommand
        {
            get
            {
                Action<Object> showAction = (obj) =>
                {
                    // Logging out clears both the flag and the type, which their setters mirror
                    // into studioCtrl.
                    IsLogin = false;
                    CurrentLoginType = LoginType.None;
                };

                Func<Object, bool> canSend = (obj) =>
                {
                    return true;
                };

                return new DelegateCommand<object>(showAction, canSend);
            }
        }


        /// <summary>
        /// 导入式样文件按钮按下
        /// </summary>
        public ICommand LoadParaFileCommand
        {
            get
            {
                Action showAction = () =>
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.Filter = (string)Application.Current.Resources["CSParameterFile"] + @"(*.csv)|*.csv|" + (string)Application.Current.Resources["CSAllFiles"] +@"(*.*)|*.*";
                    if (dlg.ShowDialog() == true)
                    {
                        try
                        {
                            // Any exception from the load is shown together with the file name and
                            // its message.
                            MdbDataLoad.LoadParamValueFile(dlg.FileName, false);
                            DXMessageBox.Show((string)Application.Current.Resources["UILoad"] + (string)Application.Current.Resources["CSSuccess"], (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        catch (Exception ex)
                        {
                            DXMessageBox.Show($"{dlg.FileName}\n\n{ex.Message}\n\n{Application.Current.Resources["CSLoadFailed2"]}", $"{Application.Current.Resources["UIOpenParameter"]}{Application.Current.Resources["CSFailure"]}", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                };

                Func<bool> canSend = () =>
                {
                    return BLLCommon.studioCtrl.ProtocolLoaded;
                };

                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 导出式样文件按钮按下
        /// </summary>
        public ICommand SaveParaFileCommand
        {
            get
            {
                Action showAction = () =>
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.Title = (string)Application.Current.Resources["CSSaveAs"];
                    dlg.Filter = (string)Application.Current.Resources["CSParameterFile"] + @"(*.csv)|*.csv|" + (string)Application.Current.Resources["CSAllFiles"] +@"(*.*)|*.*";
                    dlg.FileName = string.Format((string)Application.Current.Resources["CSParameters"] + @" {0:yyyyMMdd_HHmm}", DateTime.Now);

                    if (dlg.ShowDialog() == true)
                    {
                        dlg.RestoreDirectory = true;

                        // Builds the export table: displayed SPA parameters, then displayed SFA
                        // switches, then one module-name row. ID counts 0, 1, 2 and so on across
                        // all of them.
                        DataTable paraValueTable = new DataTable();
                        paraValueTable.Columns.Add("ID", typeof(string));
                        paraValueTable.Columns.Add("rtuAddress", typeof(string));
                        paraValueTable.Columns.Add("caption", typeof(string));
                        paraValueTable.Columns.Add("value", typeof(string));
                        paraValueTable.Columns.Add("unit", typeof(string));
                        paraValueTable.Columns.Add("type", typeof(string));
                        int count = 0;
                        foreach (var spaItem in CurrentSelectPack.SPADataList)
                        {
                            if (!spaItem.VarIsDisplay)
                                continue;

                            var dr = paraValueTable.NewRow();
                            dr["ID"] = (count++).ToString();
                            // Addresses are written in upper-case hex, so register 300 becomes
                            // 12C.
                            dr["rtuAddress"] = spaItem.RTUAddress.ToString("X");
                            dr["caption"] = spaItem.VarName;
                            dr["value"] = spaItem.VarValue.ToString();
                            dr["unit"] = spaItem.VarUnit;
                            dr["type"] = "SPA";
                            paraValueTable.Rows.Add(dr);
                        }

                        foreach (var sfaItem in CurrentSelectPack.SFADataList)
                        {
                            if (!sfaItem.VarIsDisplay)
                                continue;

                            var dr = paraValueTable.NewRow();
                            dr["ID"] = (count++).ToString();
                            dr["rtuAddress"] = sfaItem.RTUAddress.ToString("X");
                            dr["caption"] = sfaItem.VarName;
                            // ON is written as 1 and OFF as 0. LoadParamValueFile must read them
                            // with the same mapping.
                            dr["value"] = (sfaItem.VarValue == FunSwitchStatus.ON ? 1 : 0).ToString();
                            dr["unit"] = "-";
                            dr["type"] = "SFA";
                            paraValueTable.Rows.Add(dr);
                        }

                        var dr1 = paraValueTable.NewRow();
                        dr1["ID"] = count++;
                        // 0x170A is register 5898, the address TreatRcvFrame reads the module name
                        // from. Convert.ToString with base 16 writes it in lower case as 170a,
                        // unlike the X format above.
                        dr1["rtuAddress"] = Convert.ToString(0x170A, 16);
                        dr1["caption"] = "RemoteModualName";
                        dr1["value"] = CurrentSelectPack.ParaModualName;
                        dr1["unit"] = "-";
                        dr1["type"] = "VIA";
                        paraValueTable.Rows.Add(dr1);

                        // SaveCSV reports success or failure as a bool, and the user is told
                        // either way.
                        if (CSVFileHelper.SaveCSV(paraValueTable, dlg.FileName))
                        {
                            DXMessageBox.Show((string)Application.Current.Resources["CSParametersSaved"], (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            DXMessageBox.Show((string)Application.Current.Resources["UISaveFileFailed"], (string)Application.Current.Resources["CSPrompt"], MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                };
                Func<bool> canSend = () =>
                {
                    return BLLCommon.studioCtrl.ProtocolLoaded;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 开始记录按钮按下
        /// </summary>
        public ICommand StartRecordCommand
        {
            get
            {
                Action showAction = () =>
                {
                    StartDataRecord();
                };
                Func<bool> canSend = () =>
                {
                    // Recording can start only while it is off and a protocol is loaded.
                    return !BLLCommon.studioCtrl.DigitReocrding && BLLCommon.studioCtrl.ProtocolLoaded;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }
        public void StartDataRecord()
        {
            try
            {
                // The folder is created if needed, and the base file name carries the start time
                // to the second.
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "RealTimeRecord");
                string recordFN = string.Format($@"{AppDomain.CurrentDomain.BaseDirectory}RealTimeRecord\{DateTime.Now:yyyyMMdd_HHmmss}");
                BLLCommon.studioCtrl.DigitRecordSyncFileName = recordFN;   //记录文件名格式，如果相同则会覆盖，文件名精确到时

                //单个Excel先写入标题行，后追加数据
                //将所有PackEWeb数据记录进一个文件,标题行写一次足够
                //取得并机情况下的并机标题行
                StringBuilder strBuilder = new StringBuilder();
                string curColChar = "\t";
                string curRowChar = "\r\n";
                // The header row comes from the selected pack's table, skipping column 0 and
                // ending every caption with a tab, to match DataRowToCSV.
                for (int i = 1; i < CurrentSelectPack.RealRecordDataTable.Columns.Count; i++)
                {
                    strBuilder.Append(CurrentSelectPack.RealRecordDataTable.Columns[i].Caption);
                    strBuilder.Append(curColChar);
                }
                strBuilder.Append(curRowChar);
                
                //创建文件标题行
                for (int i = 0; i < PackDataModelList.Count; i++)
                {
                    // One file is created or overwritten with the header for each pack selected in
                    // PacksFlag; RealTimeRecord appends to the same names.
                    if ((Settings.Default.PacksFlag & (1 << i)) != 0)
                    {
                        string fileName = string.Format($"{recordFN}_Pack_{PackDataModelList[i].PackID}.xls");
                        File.WriteAllText(fileName, strBuilder.ToString(), Encoding.Default);
                    }
                }
            }
            catch (Exception ex)
            {
                string tipContent = (string)Application.Current.Resources["CSCreateFailed"] + ex.Message;
                DXMessageBox.Show(tipContent, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // Recording is turned on only once the files are created.
                return;
            }
            BLLCommon.studioCtrl.DigitReocrding = true;
        }

        /// <summary>
        /// 结束记录按钮按下
        /// </summary>
        public ICommand StopRecordCommand
        {
            get
            {
                System.Action showAction = () =>
                {
                    // Stopping only clears the flag; the files and the table stay.
                    BLLCommon.studioCtrl.DigitReocrding = false;
                };
                Func<bool> canSend = () =>
                {
                    return BLLCommon.studioCtrl.DigitReocrding && BLLCommon.studioCtrl.ProtocolLoaded;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 清除数据按钮按下
        /// </summary>
        public ICommand ClearDataCommand
        {
            get
            {
                Action showAction = () =>
                {
                    // Clears the selected pack's rows and restarts its row numbering; other packs
                    // keep theirs.
                    CurrentSelectPack.RealRecordDataTable.Rows.Clear();
                    CurrentSelectPack.DigitRecordCount = 0;
                };

                Func<bool> canSend = () =>
                {
                    return  CurrentSelectPack != null && CurrentSelectPack.DigitRecordCount > 0; //与RealRecordDataTable.Rows.Count冲突
                };

                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 导出CSV数据按钮按下
        /// </summary>
        public ICommand RealTimeDataSaveAsCommand
        {
            get
            {
                Action showAction = async () =>
                {
                    // The lambda is async void, so the command returns before the save finishes.
                    await CSVFileHelper.SaveFileCSV($"Pack#{CurrentSelectPack.PackID}_RealTimeData", CurrentSelectPack.RealRecordDataTable, true);
                };

                Func<bool> canSend = () =>
                {
                    return CurrentSelectPack != null && CurrentSelectPack.DigitRecordCount > 0;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 打开实时记录文件夹
        /// </summary>
        public ICommand OpenRecordFileCommand
        {
            get
            {
                Action showAction = () =>
                {
                    // Opens the recording folder in Explorer.
                    string recordDir = AppDomain.CurrentDomain.BaseDirectory + "RealTimeRecord";
                    Process.Start("explorer.exe", recordDir);
                };

                Func<bool> canSend = () =>
                {
                    return true;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }

        public void On_ReqHistoryWarnUserCancelEvent(object sender)
        {
            // Handles a user cancel of a history upload: pending frames are dropped, and all
            // upload flags and the retry count return to idle.
            commReqQueue.Clear();
            BLLCommon.studioCtrl.UploadingAllHistoryWarn = false;
            BLLCommon.studioCtrl.UploadingRangeHistoryWarn = false;
            BLLCommon.studioCtrl.RangeFirstHistory = true;
            BLLCommon.studioCtrl.UploadingHistorySign = false;
            historyErrorNum = 0;
        }
        /// <summary>
        /// 读取历史记录
        /// </summary>
        /// <param name="historyType"></param>
        public void ReadHistoryData(RequestHistoryWarnType historyType)
        {
            // UploadingHistorySign stays true while the dialogs opened below run modally, which is
            // when TreatRecieveError allows retries. It is cleared once they close.
            BLLCommon.studioCtrl.UploadingHistorySign = true;

            if (historyType == RequestHistoryWarnType.First)
            {
                CurrentSelectPack.HistoryRecordDataTable.Clear();
                // First starts a fresh table and reads one record with a single-command prompt.
                SendCommand(new object[]{ GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.First) }, true, (string)Application.Current.Resources["UIRead"] + (string)Application.Current.Resources["CSFirst"] + (string)Application.Current.Resources["CSHistoricalAlarms"]);
            }
            else if (historyType == RequestHistoryWarnType.Next)
            {
                SendCommand(new object[]{ GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.Next) }, true, (string)Application.Current.Resources["UIRead"] + (string)Application.Current.Resources["CSNext"] +(string)Application.Current.Resources["CSHistoricalAlarms"]);
            }
            else if (historyType == RequestHistoryWarnType.Range)
            {
                // For a range, the queue is emptied, the next record is requested at once, and a
                // progress dialog opens with the chosen range as its provisional maximum, which
                // the first reply may lower.
                commReqQueue.Clear();
                BLLCommon.studioCtrl.UploadingRangeHistoryWarn = true;
                BLLCommon.studioCtrl.RangeFirstHistory = true;
                FramesEnterQueue(GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.Next));
                progressDialog = new ProgressDialog();
                progressDialog.TypeMsg = (string)Application.Current.Resources["CSUploadingRange"];
                progressDialog.noneDetailText = false;
                progressDialog.StepValue = 0;
                progressDialog.StepMax = BLLCommon.studioCtrl.UploadingRangeNum;
                progressDialog.userCancelEvent += On_ReqHistoryWarnUserCancelEvent;
                progressDialog.ShowDialog();
                progressDialog = null;
            }
            else if (historyType == RequestHistoryWarnType.All)
            {
                // For all records, the table is cleared and the first record requested. StepMax
                // starts at 1, and the first reply replaces it with the stored count + 1.
                CurrentSelectPack.HistoryRecordDataTable.Clear();
                commReqQueue.Clear();
                BLLCommon.studioCtrl.UploadingAllHistoryWarn = true;
                FramesEnterQueue(GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.First));
                progressDialog = new ProgressDialog();
                progressDialog.TypeMsg = (string)Application.Current.Resources["CSUploading"];
                progressDialog.noneDetailText = false;
                progressDialog.StepValue = 0;
                progressDialog.StepMax = 1;
                progressDialog.userCancelEvent += On_ReqHistoryWarnUserCancelEvent;
                progressDialog.ShowDialog();
                progressDialog = null;
            }
            else
            {
                // Any other type cancels the pending frames and the upload flags.
                commReqQueue.Clear();
                BLLCommon.studioCtrl.UploadingAllHistoryWarn = false;
                BLLCommon.studioCtrl.UploadingRangeHistoryWarn = false;
            }

            BLLCommon.studioCtrl.UploadingHistorySign = false;
        }

        /// <summary>
        /// 读取范围历史记录
        /// </summary>
        public ICommand HistoryReadRangeCommand
        {
            get
            {
                Action showAction = () =>
                {
                    HistoryRangeWindow rangeWindow = new HistoryRangeWindow();
                    if (rangeWindow.ShowDialog() == true)
                    {
                        // Choices 0 to 5 map to 100, 200, 500, 1000, 2000 and -1, and any other
                        // index keeps the previous UploadingRangeNum. A positive count reads a
                        // range, and -1 reads everything.
                        switch (rangeWindow.rangeSelectIndex)
                        {
                            case 0:
                                BLLCommon.studioCtrl.UploadingRangeNum = 100;
                                break;
                            case 1:
                                BLLCommon.studioCtrl.UploadingRangeNum = 200;
                                break;
                            case 2:
                                BLLCommon.studioCtrl.UploadingRangeNum = 500;
                                break;
                            case 3:
                                BLLCommon.studioCtrl.UploadingRangeNum = 1000;
                                break;
                            case 4:
                                BLLCommon.studioCtrl.UploadingRangeNum = 2000;
                                break;
                            case 5:
                                BLLCommon.studioCtrl.UploadingRangeNum = -1;
                                break;
                            default:
                                break;
                        }
                        if (BLLCommon.studioCtrl.UploadingRangeNum > 0)
                        {
                            ReadHistoryData(RequestHistoryWarnType.Range);
                        }
                        else
                        {
                            ReadHistoryData(RequestHistoryWarnType.All);
                        }
                    }
                };

                Func<bool> canSend = () =>
                {
                    // Reading a range needs an online selected pack, no range upload running, and
                    // a device that reported more records.
                    return CurrentSelectPack != null && CurrentSelectPack.IsOnline && !BLLCommon.studioCtrl.UploadingRangeHistoryWarn
                    && BLLCommon.studioCtrl.NextHistoryWarn;
                };

                return new DelegateCommand(showAction, canSend);
            }
        }

        /// <summary>
        /// 读取首条历史记录
        /// </summary>
        public ICommand HistoryReadFirstCommand
        {
            get
            {
                Action showAction = () =>
                {
                    ReadHistoryData(RequestHistoryWarnType.First);
                };

                Func<bool> canSend = () =>
                {
                    return CurrentSelectPack != null && CurrentSelectPack.IsOnline && !BLLCommon.studioCtrl.UploadingAllHistoryWarn && !BLLCommon.studioCtrl.UploadingRangeHistoryWarn;
                };

                return new DelegateCommand(showAction, canSend);
            }
        }


        /// <summary>
        /// 读取Next历史记录
        /// </summary>
        public ICommand HistoryReadNextCommand
        {
            get
            {
                Action showAction = () =>
                {
                    ReadHistoryData(RequestHistoryWarnType.Next);
                };

                Func<bool> canSend = () =>
                {
                    // Next also needs NextHistoryWarn, which is set from the record count of the
                    // last reply.
                    return CurrentSelectPack != null && CurrentSelectPack.IsOnline && !BLLCommon.studioCtrl.UploadingAllHistoryWarn && BLLCommon.studioCtrl.NextHistoryWarn && !BLLCommon.studioCtrl.UploadingRangeHistoryWarn;
                };

                return new DelegateCommand(showAction, canSend);
            }
        }
        /// <summary>
        /// 读取所有历史记录
        /// </summary>
        public ICommand HistoryReadAllCommand
        {
            get
            {
                Action showAction = () =>
                {
                    ReadHistoryData(RequestHistoryWarnType.All);
                };

                Func<bool> canSend = () =>
                {
                    return CurrentSelectPack != null && CurrentSelectPack.IsOnline && !BLLCommon.studioCtrl.UploadingAllHistoryWarn && !BLLCommon.studioCtrl.UploadingRangeHistoryWarn;
                };

                return new DelegateCommand(showAction, canSend);
            }
        }
        /// <summary>
        /// 导出所有历史数据
        /// </summary>
        public ICommand HistoryDataSaveAsCommand
        {
            get
            {
                Action showAction = async () =>
                {
                    // Exports the selected pack's history table through SaveFileCSV; as an async
                    // void lambda, it returns before the save finishes.
                    await CSVFileHelper.SaveFileCSV("HistoryData", CurrentSelectPack.HistoryRecordDataTable, true);
                };
                Func<bool> canSend = () =>
                {
                    //历史故障记录运行过程中可导出
                    return CurrentSelectPack != null && !BLLCommon.studioCtrl.UploadingAllHistoryWarn && CurrentSelectPack.HistoryRecordDataTable.Rows.Count > 0 && !BLLCommon.studioCtrl.UploadingRangeHistoryWarn;
                };
                return new DelegateCommand(showAction, canSend);
            }
        }
        #endregion
    }
}

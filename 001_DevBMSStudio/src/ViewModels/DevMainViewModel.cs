/*
 * Drives serial communication with battery packs in two modes and turns the replies into pack
 * data. In request mode, frames wait in commReqQueue, the BackgroundWorker sends one and polls
 * mainSerialPort for its answer, and the completion handler decodes the answer through
 * TreatRcvFrame or TreatRecieveError and logs it. SendCommRequest then sends the next queued frame
 * or arms freshDelayTimer for the next SendPackInfo cycle. In parallel-monitor mode a long-running
 * task reads bursts off the bus, splits them with FindDataHeadFrame and feeds PIA, PIB and PIC
 * frames into the same AnalySis methods. Both paths share the port, the queue, the dialogs and the
 * link and upload flags in BLLCommon.studioCtrl.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevBMSStudio.Common;
using DevBMSStudio.DataBLL;
using DevBMSStudio.DataModels;
using DevBMSStudio.Properties;
using DevBMSStudio.Views;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using Window = System.Windows.Window;

namespace DevBMSStudio.ViewModels
{
    public partial class DevMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Counts consecutive failed history reads. TreatRecieveError retries the read while this
        /// is below Settings.Default.FaultToleranceNum and gives up through GetNoHistoryData at the
        /// limit. A good history reply and GetNoHistoryData both set it back to 0.
        /// </summary>
        public int historyErrorNum = 0;

        /**2019/09/24 新增并机 **/
        private byte[] ReadPortBytes = new byte[4096];  //私有成员
        /// <summary>
        /// Holds only the msgLen bytes of the latest burst, copied out of ReadPortBytes, so the
        /// parser never walks into zeroed or older bytes past the end of what was read.
        /// </summary>
        private List<byte> ReadBytesBuff = null;      //监控线程用的是这个缓冲区，因为它启动时会有两个刷新帧，不能直接用eventbuff

        /// <summary>
        /// Set by the view to run a delegate on the UI thread. While it is null, every ?.Invoke
        /// here skips its work, including the switch to LINK_ON and the PreLinkOff in the monitor's
        /// finally block.
        /// </summary>
        public Action<Action> DispatcherAction = null;
        /// <summary>
        /// Runs on the long-running task that TryBuildLinking starts in parallel mode, and loops
        /// until ctsParallel is cancelled, which PreLinkOff does. Each outer pass collects one
        /// burst, logs it and parses it. A parse error only skips that burst. A closed port, or any
        /// other error outside the inner try, ends the task, and the finally block then asks the UI
        /// thread to call PreLinkOff if the link was on.
        /// </summary>
        public void MonitorParallelData(CancellationToken token) //监控并机线程
        {
            try
            {
                // msgLen holds the number of bytes seen so far in the current burst; after the
                // inner loop it is the number of bytes actually read into ReadPortBytes.
                int msgLen = 0;          //接受数据的CRC核对值
                // Time of the last growth in BytesToRead. The idle test below compares it with
                // Util.QuerySystemTime against Parallel_PackageIdleTime * 1000.
                long commRecvertimes = 0;//通讯计时器
                while (true)
                {
                    if (token.IsCancellationRequested)
                        return;

                    //缓冲区可能之前有数据，先清空输入缓冲区
                    mainSerialPort.DiscardInBuffer();
                    // The port's input buffer is discarded just above and the read buffer is
                    // zeroed here, so each burst starts from an empty state.
                    Array.Clear(ReadPortBytes, 0, ReadPortBytes.Length);
                    // Starts the idle measurement. msgLen restarts at 0 so the first bytes of a
                    // burst always take the growth branch.
                    commRecvertimes = Util.QuerySystemTime();
                    msgLen = 0;
                    // The inner loop ends a burst in one of two ways. Either the count reaches
                    // Parallel_MaxPackageLen and that many bytes are read at once, or the count
                    // stops growing for longer than the idle time and all waiting bytes are read.
                    // Example: 40 bytes at one poll and 80 at the next reset the timer twice; if
                    // 80 is still the count after the idle time, 80 bytes are read.
                    while (true)
                    {
                        if (token.IsCancellationRequested)
                            return;

                        // A closed port throws, which leaves both loops through the outer catch
                        // and runs the finally block.
                        if (mainSerialPort.IsOpen)
                        {
                            if (mainSerialPort.BytesToRead > 0)
                            {
                                // The constructor clamps Parallel_MaxPackageLen to 512..4096, so
                                // this read always fits the 4096-byte ReadPortBytes.
                                if (mainSerialPort.BytesToRead >= Settings.Default.Parallel_MaxPackageLen) //不太可能
                                {
                                    msgLen = Settings.Default.Parallel_MaxPackageLen;
                                    mainSerialPort.Read(ReadPortBytes, 0, msgLen);
                                    break;
                                }

                                else if (msgLen < mainSerialPort.BytesToRead)
                                {
                                    // More bytes arrived since the last poll, so the idle timer
                                    // restarts from now.
                                    commRecvertimes = Util.QuerySystemTime();
                                    msgLen = mainSerialPort.BytesToRead;
                                }

                                else if (Util.QuerySystemTime() - commRecvertimes > Settings.Default.Parallel_PackageIdleTime * 1000) //两个一组中间间隔时间少，一次性读取，看实际使用中调整
                                {
                                    // The count has not grown for longer than the idle time, so
                                    // the burst is taken as complete.
                                    msgLen = mainSerialPort.BytesToRead;
                                    mainSerialPort.Read(ReadPortBytes, 0, msgLen);
                                    break;
                                }
                            }
                        }
                        else
                            throw new Exception("串口未打开!");

                        // Polls once a millisecond instead of spinning the core.
                        Thread.Sleep(1);
                    }

                    ReadBytesBuff = ReadPortBytes.Take(msgLen).ToList();
                    try
                    {
                        // Logs the burst length and the text BLLCommon.GetMessage builds from the
                        // bytes before parsing, so the record exists even when parsing throws.
                        AddRecordParallelData(msgLen.ToString(), BLLCommon.GetMessage(ReadPortBytes, msgLen));
                        // Parses every frame in the burst starting at index 0; the return value is
                        // not used here.
                        AnalysisParallelData(ReadBytesBuff, 0);

                        // After any burst that parses without throwing, a link still in LINKING is
                        // switched to LINK_ON on the UI thread and the connecting dialog opened by
                        // TryBuildLinking is closed. The first burst heard therefore completes the
                        // connection.
                        if (BLLCommon.studioCtrl.LinkStatus == LinkStatusEnum.LINKING)
                        {
                            DispatcherAction?.Invoke(() =>
                            {
                                progressDialog?.Close();
                                progressDialog = null;
                                //连接成功
                                BLLCommon.studioCtrl.LinkStatus = LinkStatusEnum.LINK_ON;
                                CommandManager.InvalidateRequerySuggested();
                            });
                        }
                    }
                    catch (Exception ex) { Log4Helper.Debug(GetType(), $"并机数据解析异常!", ex); }

                }
            }
            catch (Exception ex)
            {
                Log4Helper.Debug(GetType(), $"并机监控异常!", ex);
            }
            finally
            {
                // Runs on every exit, including cancellation. The status check means a link that
                // PreLinkOff already set to LINK_OFF is not torn down a second time from here.
                DispatcherAction?.Invoke(() =>
                {
                    if (BLLCommon.studioCtrl.LinkStatus == LinkStatusEnum.LINK_ON)
                        PreLinkOff();
                });
            }
        }

        /// <summary>
        /// 在并流数据中找到查询的RTUData,并返回
        /// </summary>
        /// <param name="parallelData">当前一段数据</param>
        /// <param name="startIndex">用于循环查询</param>
        /// <param name="infoTypeNum">1:PIA 2:PIB 3:PIC 4:VIAManu 5:VIAPcs 6:VIABms 7:other</param>
        /// <returns>找到的RTUDataFrame对象</returns>
        public RTUDataFrame FindDataHeadFrame(List<byte> parallelData, ref int startIndex, ref int infoTypeNum)
        {
            //头帧相等
            for (int i = startIndex; i < parallelData.Count; i++)
            {
                // Fewer than six bytes left from i cannot hold even the shortest pattern checked
                // below, which reads up to i + 5, so the search ends with null.
                if (i + 5 >= parallelData.Count) //一帧至少6个字节
                    return null;

                // Reply headers: byte i + 1 is the function code and byte i + 2 the payload byte
                // count. A holding-register reply carries two bytes per register, so with an ask
                // number of 20 the count byte must be 40. A coil reply packs eight coils per byte,
                // so 32 coils give 4. The slave address at i is not checked.
                if (parallelData[i + 1] == RTUCommandClass.ReadHoldingCommand && parallelData[i + 2] == Settings.Default.Parallel_PIA_AskNum * 2) //奇数查询和头帧相等
                {
                    startIndex = i;
                    infoTypeNum = 1;
                    break;
                }

                if (parallelData[i + 1] == RTUCommandClass.ReadHoldingCommand && parallelData[i + 2] == Settings.Default.Parallel_PIB_AskNum * 2)
                {
                    startIndex = i;
                    infoTypeNum = 2;
                    break;
                }

                if (parallelData[i + 1] == RTUCommandClass.ReadCoilStatus && parallelData[i + 2] == Settings.Default.Parallel_PIC_AskNum / 8)
                {
                    startIndex = i;
                    infoTypeNum = 3;
                    break;
                }

                // Requests from the master are matched by the fixed bytes at i + 2 to i + 4 and by
                // the quantity byte at i + 5 equal to the configured ask number; infoTypeNum 4 to
                // 6 marks them.
                if (parallelData[i + 1] == RTUCommandClass.ReadHoldingCommand && parallelData[i + 2] == 0x10 && parallelData[i + 3] == 0x00 && parallelData[i + 4] == 0x00 && parallelData[i + 5] == Settings.Default.Parallel_PIA_AskNum) //第一个是功能码，后面是低位查询地址和询问数量
                {
                    startIndex = i;
                    infoTypeNum = 4;
                    break;
                }

                if (parallelData[i + 1] == RTUCommandClass.ReadHoldingCommand && parallelData[i + 2] == 0x11 && parallelData[i + 3] == 0x00 && parallelData[i + 4] == 0x00 && parallelData[i + 5] == Settings.Default.Parallel_PIB_AskNum)
                {
                    startIndex = i;
                    infoTypeNum = 5;
                    break;
                }

                if (parallelData[i + 1] == RTUCommandClass.ReadCoilStatus && parallelData[i + 2] == 0x12 && parallelData[i + 3] == 0x00 && parallelData[i + 4] == 0x00 && parallelData[i + 5] == Settings.Default.Parallel_PIC_AskNum)
                {
                    startIndex = i;
                    infoTypeNum = 6;
                    break;
                }
            }

            //检查接收数据无误 ；从InfoType就知道是否是查询的数据
            try
            {
                // Types 1 to 3 are replies: address, function code and count byte, then the
                // payload, then a two-byte CRC. The frame is therefore count + 5 bytes long, so a
                // count byte of 40 gives 45 bytes. A frame cut off at the end of the burst returns
                // null.
                if (infoTypeNum < 4)
                {
                    if (startIndex + 2 >= parallelData.Count)
                        return null;

                    int rcvByteCount = parallelData[startIndex + 2] + 5;     //RTU结构+2
                    if (startIndex + rcvByteCount > parallelData.Count)
                        return null;

                    // RTUFormat throws on a frame it rejects, which sends control to the catch
                    // below instead of returning a bad frame.
                    RTUDataFrame frame = RTUDataFrame.RTUFormat(parallelData.Skip(startIndex).Take(rcvByteCount).ToArray(), false);
                    // Moving startIndex past the frame lets AnalysisParallelData continue from the
                    // first byte after it.
                    startIndex = startIndex + rcvByteCount;
                    return frame;
                }
                else
                {
                    // Types 4 to 6 are eight-byte requests: address, function code, two start
                    // bytes, two quantity bytes and two CRC bytes. They are checked, skipped, and
                    // the search restarts after them, so the caller receives the reply that
                    // follows a request rather than the request itself.
                    if (startIndex + 8 > parallelData.Count)
                        return null;

                    RTUDataFrame.RTUFormat(parallelData.Skip(startIndex).Take(8).ToArray(), true);
                    startIndex = startIndex + 8;
                    return FindDataHeadFrame(parallelData, ref startIndex, ref infoTypeNum);
                }

            }
            catch (Exception)      //接收正确首帧，但是接收数据有问题  
            {
                // A header that matched but failed the check is treated as a false match. The
                // search moves one byte forward and recurses, so a byte pattern inside payload
                // data does not end parsing of the rest of the burst.
                startIndex = startIndex + 1;        //+1的目的用于递归时能继续读接下来的正确数据
                return FindDataHeadFrame(parallelData, ref startIndex, ref infoTypeNum);      //从首帧的下一个字节重新检查帧头有无接收错误,储存在eventbuff中
            }
        }

        /// <summary>
        /// 将数据赋值到PackFlag对应的Pack中
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="infoType"></param>
        /// <returns></returns>
        public bool SetPackDataInfo(RTUDataFrame frame, InfoType infoType)
        {
            // Parallel replies carry the slave address, and pack N is looked up at address N + 1,
            // so address 1 updates pack 0; TreatRcvFrame instead matches PackID to the address
            // directly. An address with no pack returns false and nothing changes.
            var pack = PackDataModelList.FirstOrDefault(d => d.PackID == (frame.ControlAddress - 1));
            if (pack == null)
                return false;

            //收到正确报文，刷新屏幕数据，相当于执行单命令
            pack.IsOnline = true;
            // Setting IsParallel raises ItemPropertyChanged and reruns SetPacksFlag when the model
            // reports the change, so a pack heard on the bus joins the saved PacksFlag selection.
            pack.IsParallel = true;
            switch (infoType)
            {
                case InfoType.PIA:
                    AnalySisPIA(pack, frame);
                    break;
                case InfoType.PIB:
                    AnalySisPIB(pack, frame);
                    break;
                case InfoType.PIC:
                    AnalySisPIC(pack, frame);
                    break;
                // Only PIA, PIB and PIC carry data in parallel mode. The other types are accepted
                // and leave the pack untouched apart from the two flags above.
                case InfoType.SPA:
                    break;
                case InfoType.SFA:
                    break;
                case InfoType.SCA:
                    break;
                case InfoType.HIA:
                    break;
                case InfoType.VIA:
                    break;
                case InfoType.PCT:
                    break;
            }

            return true;
        }

        /// <summary>
        /// 将获取的数据进行分析保存，分析出帧头后帧尾，并且校验数据正确性，在此先假设通讯结构正确存在
        /// 2019/09/26新增不退出循环的程序，以解决接受到的后续数据和代码端报文刷新不同步的BUG，用递归操作解决
        /// </summary>
        /// <param name="parallelData"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public bool AnalysisParallelData(List<byte> parallelData, int startIndex)
        {
            // Reset on every call so each search starts without a type left over from the previous
            // frame.
            int infoTypeNum = 0;
            var frame = FindDataHeadFrame(parallelData, ref startIndex, ref infoTypeNum);
            // Null means no further frame in the burst, which ends the recursion. Each found frame
            // adds one level of recursion, continuing from the index just past that frame.
            if (frame == null || infoTypeNum == 0)  //在查到数据前面没数据了，退出
                return false;

            //根据功能码，将数据分析到对应的Pack  
            if (infoTypeNum == 1)
                SetPackDataInfo(frame, InfoType.PIA);
            else if (infoTypeNum == 2)
                SetPackDataInfo(frame, InfoType.PIB);
            else if (infoTypeNum == 3)
                SetPackDataInfo(frame, InfoType.PIC);
            else
            { }

            //递归操作，后续数据查找
            return AnalysisParallelData(parallelData, startIndex);
        }

        /// <summary>
        /// 以下为Modbus独有操作
        /// </summary>
        private int telePackInfoSign = 0;
        /// <summary>
        /// Starts one exchange on the worker with the frame as its argument, only while the worker
        /// is idle; FramesEnterQueue and SendCommRequest check IsBusy before calling. TotalCommNum
        /// counts started exchanges and is reset by TryBuildLinking.
        /// </summary>
        private void TxdRequestFrame(object frame) //先发送队头为发送与接受通过线程给数据
        {
            if (!backgroundWorker.IsBusy)
            {
                backgroundWorker.RunWorkerAsync(frame);
                BLLCommon.studioCtrl.TotalCommNum++;
            }
        }

        /// <summary>
        /// 后台线程响应RTU单帧通信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Uses the worker passed as sender, which hides the field of the same name inside this
            // method.
            var backgroundWorker = sender as BackgroundWorker;
            var reqFrame = (RTUDataFrame)e.Argument;

            /**2019/9/24 新增并机 **/
            //不在并流 || 通讯超时
            mainSerialPort.ReadTimeout = reqFrame.CommandReadTimeout;
            try
            {
                var sendData = reqFrame.GetSendByteArray();
                byte[] recievedata = null;
                int bytesToRead = 0;
                // Length of a normal reply for this request, as computed by the frame itself. The
                // loop below accepts a reply only at exactly this length or at five bytes.
                int ackDataLength = reqFrame.AckTotalLength;  //正确情况下接受数据长度
                InfoType infoType = RTUDataFrame.GetInfoType(reqFrame.BeginningAddress);
                // A history request replaces the expected length with HistoryTotalNum + 5 instead
                // of the length derived from the frame.
                if (infoType == InfoType.HIA)  //取故障录波是，通讯最大长度为21930帧号+1000最大条故障*30字节（录波动作时间8个，实际值16个）
                    ackDataLength = BLLCommon.studioCtrl.HistoryTotalNum + 5;

                // Bytes left over from an earlier exchange are dropped before writing, so they
                // cannot be taken as the start of this reply.
                mainSerialPort.DiscardInBuffer();
                mainSerialPort.Write(sendData, 0, sendData.Length);
                // Start of the reply timeout, in Util.QuerySystemTime units.
                long commRecvertimes = Util.QuerySystemTime();
                while (true)
                {
                    if (mainSerialPort.IsOpen)
                    {
                        bytesToRead = mainSerialPort.BytesToRead;
                        // Exactly five bytes may be a complete Modbus exception reply or the first
                        // part of a longer one. The code therefore waits up to 200 * 1000 clock
                        // units for more bytes before deciding.
                        if (bytesToRead == 5)//错误报文接收
                        {
                            long waitStart = Util.QuerySystemTime();
                            while (true)
                            {
                                bytesToRead = mainSerialPort.BytesToRead;
                                if (bytesToRead > 5 || Util.QuerySystemTime() - waitStart > 200 * 1000) //测试时平均间隔50~66ms,设置判断为 200
                                    break;
                                Thread.Sleep(1);
                            }
                        }

                        // Any other count is a partial reply. The loop keeps polling until the
                        // count matches, or until the timeout below takes whatever has arrived.
                        if (bytesToRead == 5 || bytesToRead == ackDataLength)
                        {
                            recievedata = new byte[bytesToRead];
                            mainSerialPort.Read(recievedata, 0, bytesToRead);
                            break;
                        }
                    }
                    // A cancel from PreLinkOff is honoured between polls and leaves e.Result
                    // unset.
                    if (backgroundWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // ReadTimeout holds the per-frame CommandReadTimeout set above, scaled by 1000
                    // to the clock's units. With nothing received a TimeoutException follows. With
                    // a partial reply the bytes are read anyway and left for RTUFormat to judge in
                    // the completion handler.
                    if (Util.QuerySystemTime() - commRecvertimes > mainSerialPort.ReadTimeout * 1000)
                    {
                        bytesToRead = mainSerialPort.BytesToRead;
                        if (bytesToRead == 0)
                            throw new TimeoutException();
                        else if (mainSerialPort.IsOpen)
                        {
                            recievedata = new byte[bytesToRead];
                            mainSerialPort.Read(recievedata, 0, bytesToRead);
                        }
                        break;
                    }
                    Thread.Sleep(2);
                }

                // CommResult carries the request, the bytes and a message. Null bytes with an
                // empty message is how the completion handler recognises a timeout.
                e.Result = new CommResult(reqFrame, recievedata, "");
            }
            catch (TimeoutException)
            {
                e.Result = new CommResult(reqFrame, null, "");
            }
            catch (Exception ex)
            {
                // Any other failure keeps its message, which the completion handler treats as a
                // port failure and uses to drop the link.
                e.Result = new CommResult(reqFrame, null, ex.Message);
            }

            // A cancel requested during the exchange discards the result.
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// 在background中刷新，不在UI线程中执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker exception or a link that is breaking drops the connection.
            if (e.Error != null || BLLCommon.studioCtrl.Breaking)
            {
                PreLinkOff();
            }
            else if (e.Cancelled)
            {
                // Cancellation comes from PreLinkOff, so PreLinkOff runs a second time for the
                // same disconnect.
                PreLinkOff();
            }
            else
            {
                // After a disconnect the reply is dropped and no next frame is sent, which ends
                // the request chain.
                if (BLLCommon.studioCtrl.LinkOff)
                    return;

                // In parallel mode the request chain is not continued from here.
                if (ParallelMonitor)
                    return;

                var result = (CommResult)e.Result;
                // No bytes means either a timeout (empty message) or a port failure (message set).
                if (result.rtuRecieveArray == null)
                {
                    if (result.ErrMsg == string.Empty)//通信超时
                    {
                        AddRecordFrame(result.rtuRequestFrame, "Null", "TimeOut");
                        TreatRecieveError("TimeOut", result.rtuRequestFrame);
                        // Up to TotalSelectCnt * 6 + 3 timeouts in a row are tolerated; with two
                        // selected packs that is 15. The next timeout starts a new connect attempt
                        // with a non-modal dialog. Because progressDialog is then set, later
                        // timeouts do not start another attempt until that dialog is cleared.
                        if (BLLCommon.studioCtrl.RcvTimeoutErrCount < TotalSelectCnt * 6 + 3)
                            BLLCommon.studioCtrl.RcvTimeoutErrCount++;
                        else if (progressDialog == null)
                        {
                            //TotalSelectCnt为内部bug关键位，不能轻易变动
                            TryBuildLinking(true);
                        }

                        // true tells SendCommRequest that the last exchange timed out, which may
                        // let it send the next pack-info request without waiting for the timer.
                        SendCommRequest(true);
                    }
                    else
                    {
                        // A port failure logs the message, closes the port and marks the link off
                        // without calling SendCommRequest, so nothing further is sent.
                        AddRecordFrame(result.rtuRequestFrame, "Null", result.ErrMsg);
                        BLLCommon.studioCtrl.RcvTimeoutErrCount = 0;
                        mainSerialPort.Close();
                        BLLCommon.studioCtrl.LinkStatus = LinkStatusEnum.LINK_OFF;
                        CommandManager.InvalidateRequerySuggested();
                    }
                }
                else
                {
                    // Any received bytes count as contact, so the timeout streak restarts.
                    BLLCommon.studioCtrl.RcvTimeoutErrCount = 0;
                    try //数据接收过程中可能会出现校验错误
                    {
                        // RTUFormat checks the reply against its request and throws on one it
                        // rejects. The catch logs the raw bytes and passes the error on to
                        // TreatRecieveError, the same handler timeouts use.
                        RTUDataFrame retFrame = RTUDataFrame.RTUFormat(result.rtuRecieveArray, result.rtuRequestFrame);
                        TreatRcvFrame(result.rtuRequestFrame, retFrame);
                        AddRecordFrame(result.rtuRequestFrame, retFrame.ToViewHexString());
                    }
                    catch (Exception ex)
                    {
                        AddRecordFrame(result.rtuRequestFrame, BLLCommon.GetMessage(result.rtuRecieveArray, result.rtuRecieveArray.Length), ex.Message);
                        TreatRecieveError(ex.Message, result.rtuRequestFrame);
                    }

                    // false means a reply arrived, so the next pack-info request waits for the
                    // refresh timer unless a cycle is already in progress.
                    SendCommRequest(false);
                }
            }
        }

        /// <summary>
        /// Chooses the next step after each finished exchange, and queued frames always go first.
        /// With the link not on, the refresh timer stops. Otherwise SendPackInfo runs at once when
        /// a pack-info cycle is mid-way (telePackInfoSign not 0), or after a timeout when FreshDuty
        /// * 1000 is below Settings.Default.CommOverTime. In every other case the timer is armed
        /// for one FreshDuty period.
        /// </summary>
        void SendCommRequest(bool afterTimeout)
        {
            // 还有未发送数据
            if (commReqQueue.Count > 0)
            {
                // If the worker is still busy, the frame stays in the queue.
                if (!backgroundWorker.IsBusy)
                    TxdRequestFrame(commReqQueue.Dequeue());
            }
            else if (!BLLCommon.studioCtrl.LinkOn)
                freshDelayTimer.Stop();
            else if (((afterTimeout && FreshDuty * 1000 < Settings.Default.CommOverTime))//通讯超时，因为反复的通讯超时会影响数据刷新，所以当发生通讯超时时，增加一个刷新周期后继续发送通讯
                || telePackInfoSign != 0)//Title栏的数据刷新优先级高，先取数据完成。
                SendPackInfo();
            else
            {
                // FreshDuty is in seconds with a fraction: 1.5 gives TimeSpan(0, 0, 0, 1, 500),
                // one second and 500 milliseconds. The timer is stopped first so the new interval
                // starts a fresh period.
                freshDelayTimer.Stop();
                ////TimeSpan类用来表示时间长度，其构造函数原型：TimeSpan(int days, int hours, int minutes, int seconds, int milliseconds)。 
                freshDelayTimer.Interval = new TimeSpan(0, 0, 0, (int)(FreshDuty), (int)((FreshDuty - (int)FreshDuty) * 1000));
                freshDelayTimer.Start();
            }
        }

        /// DPS问同一Pack的遥测是否通讯完成，BMS是否开始新一轮刷新

        /// 每次定时刷新时读最小Pack的安规，报警，告警状态；右下角TC处的，刷新标志位，直至刷新完成；循环将Pack信息读完最后退出。
        /// 下次刷新时，刷新标志为为0，再顺序读TC处后继续刷新其他Pack信息；若刷新通讯时间超过默认周期，则将标志位置为0后立刷新，
        /// 即在刷新周期模块所在Pack刷新一次，Pack信息栏刷新两次。
        public void SendPackInfo()//刷新Pack信息
        {
            // Each call sends one of three requests for the current pack. The counter goes to 1 (A
            // frame), then 2 (B frame); the third call sends the C frame, moves CurCommPackIndex
            // on and resets the counter to 0. Because SendCommRequest calls back at once while the
            // counter is not 0, A, B and C go out back to back, and only the pause before the next
            // A waits for the timer.
            telePackInfoSign++;
            RTUDataFrame reqPackInfo;
            if (telePackInfoSign == 1) //RTU收到后会直接进入数据发送队列，发送回相关数据
                reqPackInfo = GetRTUFrameClass.ReqPackInfoAFrame();
            else if (telePackInfoSign == 2)
                reqPackInfo = GetRTUFrameClass.ReqPackInfoBFrame();
            else
            {
                reqPackInfo = GetRTUFrameClass.ReqPackInfoCFrame();
                // An ABU box is a single device at address 224 (0xE0, the PackID the BoardModel
                // setter gives it). A BMS moves round-robin over the packs selected in PacksFlag.
                if (IsABU)
                    BLLCommon.studioCtrl.CurCommPackIndex = 224;
                else
                    BLLCommon.studioCtrl.CurCommPackIndex = GetNextPackIndex(BLLCommon.studioCtrl.CurCommPackIndex);

                telePackInfoSign = 0;
            }

            // FramesEnterQueue sends at once when the worker is idle and the queue is empty;
            // otherwise the frame waits behind the others.
            FramesEnterQueue(reqPackInfo);
        }

        /// <summary>
        /// 该定时器用来更新状态栏HostTime上的Master循环刷新时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void freshDelayTimer_Tick(object sender, EventArgs e)
        {
            // It stops itself here and only SendCommRequest starts it again, so each start
            // produces one tick.
            freshDelayTimer.Stop();
            SendPackInfo();
        }

        public void AnalySisPIA(PackDataModel pack, RTUDataFrame frame)
        {
            // Variables are updated in list order. The loop stops at the first one whose byte
            // offset lies past the reply payload, so every variable after it keeps its old value
            // for this frame.
            foreach (var digitVar in pack.PIADataList)
            {
                if (digitVar.VarByteIndex >= frame.INFO.Count)
                    break;

                // Each variable reads its own bytes from the payload, converted according to the
                // studio's CP_MeterTmprType setting.
                digitVar.UpdateValue(frame.INFO, BLLCommon.studioCtrl.CP_MeterTmprType);
            }
            pack.RefreshMainInfo();
        }

        public void AnalySisPIB(PackDataModel pack, RTUDataFrame frame)
        {
            foreach (var digitVar in pack.PIBDataList)
            {
                if (digitVar.VarByteIndex >= frame.INFO.Count)
                    break;

                digitVar.UpdateValue(frame.INFO, BLLCommon.studioCtrl.CP_MeterTmprType);
            }

            //2018-3-8：判断电压最大值最小值时，未显示的数据禁止在最大/最小数据里体现
            int cellMaxIndex = 0;
            int cellMinIndex = 0;
            decimal cellDiff = 0;
            // Example: displayed cells at 3.300, 3.310 and 3.290 V give max index 2, min index 3
            // and a difference of 0.020, which DiffCellV shows as 20.
            GetMaxiumValueIndex(pack.TeleMeterCellList, ref cellMaxIndex, ref cellMinIndex, ref cellDiff);
            pack.MaxCellVLocation = cellMaxIndex.ToString();
            pack.MinCellVLocation = cellMinIndex.ToString();
            // An index of 0 leaves the previous max string on the pack, while the location above
            // is still written as "0".
            if (cellMaxIndex > 0)
            {
                pack.MaxCellV = String.Format("{0:F3}", pack.TeleMeterCellList[cellMaxIndex - 1].VarValue);
                pack.MaxCellVUnit = pack.MaxCellV + " V";
            }
            if (cellMinIndex > 0)
            {
                pack.MinCellV = String.Format("{0:F3}", pack.TeleMeterCellList[cellMinIndex - 1].VarValue);
                pack.MinCellVUnit = pack.MinCellV + " V";
            }
            // The difference is multiplied by 1000 and printed without decimals.
            pack.DiffCellV = String.Format("{0:F0}", cellDiff * 1000);

            // The indices are reset for the temperature pass. cellDiff is overwritten by the call
            // and not displayed.
            cellMaxIndex = 0;
            cellMinIndex = 0;
            GetMaxiumValueIndex(pack.TeleMeterTempList, ref cellMaxIndex, ref cellMinIndex, ref cellDiff);
            // Unlike the cell locations, the temperature locations are only written when an index
            // was found.
            if (cellMaxIndex > 0)
            {
                pack.MaxCellTUnit = String.Format("{0:F1}",
                    pack.TeleMeterTempList[cellMaxIndex - 1].VarValue) + " ℃";
                pack.MaxCellTLocation = cellMaxIndex.ToString();
            }
            if (cellMinIndex > 0)
            {
                pack.MinCellTUnit = String.Format("{0:F1}",
                    pack.TeleMeterTempList[cellMinIndex - 1].VarValue) + " ℃";
                pack.MinCellTLocation = cellMinIndex.ToString();
            }
        }

        public void AnalySisPIC(PackDataModel pack, RTUDataFrame frame)
        {
            foreach (var stateVar in pack.PICDataList)
            {
                if (stateVar.ByteIndex >= frame.INFO.Count)
                    break;

                // Unlike the digit lists, each state variable receives the whole payload as an
                // array and picks its own bits from it.
                stateVar.UpdateValue(frame.INFO.ToArray());
            }

            //2019/06/30 报警遥测量：没报警显示N，报警显示Y
            foreach (var otherVar in pack.TeleMeterOtherList)
            {
                // Only the NormalOff status turns into NormalOn; every other status string is
                // kept.
                otherVar.VarPromptStatus = (otherVar.VarPromptStatus == "NormalOff") ? "NormalOn" : otherVar.VarPromptStatus;
            }

            //2019/2/26 报警量显示模式
            string workModeText = (string)Application.Current.Resources["CSUndefined"];
            // The first mode state that is true names the work mode. With none true, the localized
            // undefined text stays.
            foreach (var modeVar in pack.ModeDataList)//工作状态
            {
                if (modeVar.StateValue)
                {
                    workModeText = modeVar.StateName;
                    break;
                }
            }
            pack.WorkModeText = workModeText;

            //PIC告警区分开列出最高优先级的报警状态在其他报警Null之外的Listbox里
            // Marshalled to the UI thread: WarnStateOnList may be bound to the alarm list.
            DispatcherAction?.Invoke(() =>
            {
                UpdateWarnOnStateData(pack);
            });

            // While recording is on, every PIC reply adds one row for its pack, run on the UI
            // thread after the warning list update.
            if (BLLCommon.studioCtrl.DigitReocrding == true)
            {
                DispatcherAction?.Invoke(() =>
                {
                    RealTimeRecord(pack);
                });
            }
        }

        private void TreatRcvFrame(RTUDataFrame request, RTUDataFrame response)
        {
            // Here the reply's slave address equals PackID, unlike the parallel path's address - 1
            // lookup. A reply from an address with no pack is ignored.
            var pack = PackDataModelList.FirstOrDefault(d => d.PackID == response.ControlAddress);
            if (pack == null)
                return;

            //收到正确报文，刷新屏幕数据，相当于执行单命令
            pack.checkOfflineCount = 0;
            pack.IsOnline = true;
            InfoType infoType = RTUDataFrame.GetInfoType(request.BeginningAddress);
            if (infoType == InfoType.VIA)//制造商信息
            {
                // The main manufacturer block starts at VIARTUAddr. Its fields are 20 bytes of
                // maker name, 20 of module name, 2 of software version, 30 of protocol serial and
                // 30 of pack serial. That is 102 bytes, exactly 51 registers, the ask number
                // checked below.
                if (request.BeginningAddress == RTUStartAddr.VIARTUAddr)
                {
                    // 协议制造商信息
                    int ackStrStartIndex = 0;
                    if (BLLCommon.studioCtrl.AllowShowManufacInfo)
                        pack.RemoteFactureName = response.GetStringData(ackStrStartIndex, 20).Trim();  //DP系统无此地址，默认支持
                    else
                        pack.RemoteFactureName = "——";

                    if (request.AskNumber == 51) //505,505写的有问题，改成51
                    {
                        ackStrStartIndex += 20;
                        pack.ParaModualName = response.GetStringData(ackStrStartIndex, 20).Trim();

                        ackStrStartIndex += 20;
                        // The two version characters get a dot after the first, so "12" becomes
                        // "1.2".
                        pack.RemoteSoftwareVerStr = response.GetStringData(ackStrStartIndex, 2).Trim().Insert(1, ".");

                        ackStrStartIndex += 2;
                        pack.RemoteProtocolSN = response.GetStringData(ackStrStartIndex, 30).Trim();

                        ackStrStartIndex += 30;
                        pack.RemoteProtocolPackSN = response.GetStringData(ackStrStartIndex, 30).Trim();

                        //连接中解析完Pack01的制造商信息后再查询Para、Config等
                        //多电池多类型连接成功后，也要切换到背景色
                        if (BLLCommon.studioCtrl.Linking == true)
                        {
                            pack.IsParallel = true;
                            CurrentSelectPack = pack;//切换到当前Tab页
                            BLLCommon.studioCtrl.CurCommPackIndex = CurrentSelectPack.PackID;
                            if (!IsABU)
                            {
                                // A BMS first reads the cell-count parameter, so SetCellDisplay
                                // can hide unused cells before the A, B and C pack-info frames. An
                                // ABU starts directly with A, B and C.
                                PreLinkOn(
                                    GetRTUFrameClass.ReqSingleIntParamFrame(CurrentSelectPack.ParaCellNum),//NoCellNum
                                    GetRTUFrameClass.ReqPackInfoAFrame(),
                                    GetRTUFrameClass.ReqPackInfoBFrame(),
                                    GetRTUFrameClass.ReqPackInfoCFrame()
                                    );
                            }
                            else
                            {
                                PreLinkOn(
                                    GetRTUFrameClass.ReqPackInfoAFrame(),
                                    GetRTUFrameClass.ReqPackInfoBFrame(),
                                    GetRTUFrameClass.ReqPackInfoCFrame()
                                    );
                            }
                        }
                    }
                    // Updates a single-command prompt if one is open; the flag below then records
                    // that this pack's block was read.
                    DisposeSuccessDialog(false);
                    //5898地址之后涉及系统协议制造商信息,DPS上无该地址
                    pack.IsReadedManufac = true;
                }
                else if (request.BeginningAddress == 5898)
                {
                    // A read reply fills the module name. Any other command here is a write
                    // acknowledgement and clears IsReadedManufac.
                    if (request.RtuCommand == RTUCommandClass.ReadHoldingCommand)
                        pack.ParaModualName = response.GetStringData(0, 20).Trim();
                    else
                        pack.IsReadedManufac = false;

                    // Both dialog paths are updated, because this address can be written alone or
                    // as part of a batch.
                    DisposeSuccessDialog(false);
                    DisposeSuccessDialog(IsSendManyCommand, true);
                }
                else if (request.BeginningAddress == 5903)
                {
                    pack.RemoteSoftwareVerStr = response.GetStringData(0, 2).Trim().Insert(1, ".");
                }
                else if (request.BeginningAddress == 5909)
                {
                    if (request.RtuCommand == RTUCommandClass.ReadHoldingCommand)
                        pack.RemoteProtocolSN = response.GetStringData(0, 30).Trim();
                    else
                        pack.IsReadedManufac = false;
                    DisposeSuccessDialog(false);
                }
                else if (request.BeginningAddress == 5924)
                {
                    if (request.RtuCommand == RTUCommandClass.ReadHoldingCommand)
                        pack.RemoteProtocolPackSN = response.GetStringData(0, 30);
                    else
                        pack.IsReadedManufac = false;
                    DisposeSuccessDialog(false);
                }
            }
            else if (infoType == InfoType.PIA)
            {
                AnalySisPIA(pack, response);
            }
            else if (infoType == InfoType.PIB)
            {
                AnalySisPIB(pack, response);
            }
            else if (infoType == InfoType.PIC)
            {
                AnalySisPIC(pack, response);
            }
            else if (infoType == InfoType.SPA)
            {
                // SPA parameters: a one-register read updates only the matching variable from its
                // two bytes, while a longer read refreshes the whole list.
                if (request.RtuCommand == RTUCommandClass.ReadHoldingCommand)
                {
                    if (request.AskNumber == 0x01)
                    {
                        var modItem = pack.SPADataList.Find(d => d.RTUAddress == request.BeginningAddress);
                        if (modItem != null)
                        {
                            modItem.ConvertFill(response.GetIntData(0, 2), BLLCommon.studioCtrl.CP_ParaTmprType);
                            // When the updated parameter is the cell count, cell visibility is
                            // recomputed at once.
                            if (modItem.RTUAddress == pack.ParaCellNum.RTUAddress)
                            {
                                SetCellDisplay(pack);
                            }
                            DisposeSuccessDialog(false);
                        }
                    }
                    else
                    {
                        foreach (var spaVar in pack.SPADataList)
                        {
                            spaVar.UpdateValue(response.INFO, BLLCommon.studioCtrl.CP_ParaTmprType);
                        }
                        // IsReadedPara records a complete parameter read. The batch progress then
                        // advances and may show its success text.
                        pack.IsReadedPara = true;
                        SetCellDisplay(pack);                 //将读取的读来的参数间接赋值给CellSum
                        DisposeSuccessDialog(IsSendManyCommand, true);
                    }
                }
                else
                {
                    // Write acknowledgements only update the dialogs. A single-register write
                    // counts as a single command, and a longer one as a batch step.
                    if (request.AskNumber == 0x01)
                        DisposeSuccessDialog(false);
                    else
                        DisposeSuccessDialog(IsSendManyCommand, true);
                }
            }
            else if (infoType == InfoType.SFA)
            {
                if (request.RtuCommand == RTUCommandClass.ReadCoilStatus)
                {
                    if (request.AskNumber == 0x01)
                    {
                        var modItem = pack.SFADataList.Find(d => d.RTUAddress == request.BeginningAddress);
                        if (modItem != null)
                        {
                            // A single-coil read keeps its state in bit 0 of the first payload
                            // byte.
                            modItem.VarValue = ((response.GetByteData(0) & 0x01) == 0x01)
                                ? FunSwitchStatus.ON
                                : FunSwitchStatus.OFF;

                            DisposeSuccessDialog(false);
                        }
                    }
                    else
                    {
                        foreach (var sfaVar in pack.SFADataList)
                        {
                            sfaVar.UpdateValue(response.INFO.ToArray());
                        }
                        DisposeSuccessDialog(IsSendManyCommand, true);
                    }
                }
                else
                {
                    if (request.AskNumber == 0x01)
                        DisposeSuccessDialog(false);
                    else
                        DisposeSuccessDialog(IsSendManyCommand, true);
                }
            }
            else if (infoType == InfoType.SCA)
            {
                // SCA at SCARTUAddr is the board clock, read as 8 bytes into BoardDateTime. Every
                // other SCA address is a remote-control command, counted as a batch step.
                if (request.BeginningAddress == RTUStartAddr.SCARTUAddr)
                {
                    if (request.RtuCommand == RTUCommandClass.ReadHoldingCommand)
                        pack.BoardDateTime = response.GetDateTime(0, 8);
                    DisposeSuccessDialog(false);
                }
                else//远程控制命令
                    DisposeSuccessDialog(IsSendManyCommand, true);
            }
            else if (infoType == InfoType.HIA)
            {
                // A good history reply ends any retry streak.
                historyErrorNum = 0;

                // The first 4 payload bytes hold a record count, used below as the number of
                // records still to read; bytes 4 to 11 hold the record time.
                int allErrorCount = response.GetIntData(0, 4);
                // An empty payload means there is no record, so every upload flag is reset and
                // handling ends here.
                if (response.LENGTH == 0) //回执报文长度为0
                {
                    GetNoHistoryData();
                    return;
                }

                //ACK里总共0条记录，这里为true
                BLLCommon.studioCtrl.NextHistoryWarn = (allErrorCount > 0);
                CommandManager.InvalidateRequerySuggested();

                // Rows are numbered from 1 in arrival order.
                DataRow newRow = pack.HistoryRecordDataTable.NewRow();
                newRow[(string)Application.Current.Resources["UINumber"]] = pack.HistoryRecordDataTable.Rows.Count + 1;
                newRow[(string)Application.Current.Resources["UITime"]] = response.GetDateTime(4, 8).ToString(@"yyyy-MM-dd HH:mm:ss");//2019-3-15:去掉天前的8个0

                foreach (var state in pack.HistoryRecordStateList)
                {
                    state.UpdateValue(response.INFO.ToArray());
                }
                string modeStr = (string)Application.Current.Resources["CSUndefined"];
                foreach (var stateMode in pack.HistoryRecordStateList.FindAll(d => d.VarDataType == "ModeInfo"))
                {
                    if (stateMode.StateValue)
                    {
                        modeStr = stateMode.StateName;
                        break;
                    }
                }
                newRow[(string)Application.Current.Resources["UIMode"]] = modeStr;

                //同一时刻内出现多个报警
                var stateWarnStrs = new StringBuilder();
                foreach (var state in pack.HistoryRecordStateList)
                {
                    // All true non-Normal states of the record are listed, separated by spaces.
                    // With none, the localized none text is used.
                    if (state.StateType != "Normal" && state.StateValue)
                    {
                        stateWarnStrs.Append(state.StateName);
                        stateWarnStrs.Append(' ');
                    }
                }
                if (stateWarnStrs.Length > 0)
                    newRow[(string)Application.Current.Resources["CSAlarm"]] = stateWarnStrs.ToString();
                else
                    newRow[(string)Application.Current.Resources["CSAlarm"]] = (string)Application.Current.Resources["CSNone"];

                // Only displayed variables are decoded and written, so the columns of hidden ones
                // stay empty.
                foreach (var digitVar in pack.HistoryRecordDigitList)
                {
                    if (digitVar.VarIsDisplay)
                    {
                        digitVar.UpdateValue(response.INFO);
                        newRow[digitVar.VarNameUnit] = BLLCommon.GeDataByScale(digitVar.VarScale, digitVar.VarValue);
                    }
                }
                pack.HistoryRecordDataTable.Rows.Add(newRow);

                //循环上传历史记录
                if (BLLCommon.studioCtrl.UploadingAllHistoryWarn ||
                    BLLCommon.studioCtrl.UploadingRangeHistoryWarn)
                {
                    if (progressDialog != null)
                    {
                        // The first reply fixes the progress range. On the first-record request
                        // (ask number 21930), or while StepMax is still 0, StepMax becomes the
                        // count + 1, so a count of 9 gives 10 steps including this record.
                        if (request.AskNumber == 21930 || progressDialog.StepMax == 0)//更新进度指数
                            progressDialog.StepMax = allErrorCount + 1;
                        progressDialog.StepValue++;

                        // A range upload caps the steps at the smaller of the count and the chosen
                        // range: 350 stored and a range of 200 give 200. RangeFirstHistory makes
                        // this run once per upload.
                        if (BLLCommon.studioCtrl.UploadingRangeHistoryWarn && BLLCommon.studioCtrl.RangeFirstHistory)
                        {
                            progressDialog.StepMax = Math.Min(allErrorCount, BLLCommon.studioCtrl.UploadingRangeNum);
                            BLLCommon.studioCtrl.RangeFirstHistory = false;
                        }

                        // When the upload is done, the dialog closes and the flags return to idle,
                        // with RangeFirstHistory true for the next range upload.
                        if (progressDialog.StepValue >= progressDialog.StepMax)//更新进度完毕 关闭该窗口
                        {
                            progressDialog.Close();
                            progressDialog = null;
                            BLLCommon.studioCtrl.UploadingRangeHistoryWarn = false;
                            BLLCommon.studioCtrl.UploadingAllHistoryWarn = false;
                            BLLCommon.studioCtrl.RangeFirstHistory = true;
                        }
                        else
                        {
                            // Otherwise the next record is requested while the count is above 0,
                            // and the upload stops when the device reports none left.
                            if (allErrorCount > 0)//还有历史数据没读玩
                            {
                                FramesEnterQueue(GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.Next));
                            }
                            else//没有历史记录 2019/07/21加入
                            {
                                BLLCommon.studioCtrl.UploadingAllHistoryWarn = false;
                                BLLCommon.studioCtrl.UploadingRangeHistoryWarn = false;
                                BLLCommon.studioCtrl.RangeFirstHistory = true;
                                if (progressDialog != null)
                                {
                                    progressDialog.Close();
                                    progressDialog = null;
                                }
                            }
                        }
                    }
                }

                // A single-read prompt is closed after each history reply.
                if (operationPromptDialog != null)
                {
                    operationPromptDialog.Close();
                }

            }
            else if (infoType == InfoType.PCT)
            {
                if (request.RtuCommand == RTUCommandClass.ReadHoldingCommand)
                {
                    // The PCS block starts with a 2-byte protocol index. A read of more than one
                    // register adds a 2-byte baud rate, a 32-byte name, a 32-byte protocol name
                    // and a 2-byte version, 70 bytes in all.
                    int ackStartIndex = 0;
                    pack.PCSProtocolIndex = response.GetIntData(ackStartIndex, 2);
                    ackStartIndex += 2;
                    if (request.AskNumber > 1)
                    {
                        pack.PCSBaudRate = response.GetIntData(ackStartIndex, 2).ToString();
                        ackStartIndex += 2;
                        pack.PCSName = response.GetStringData(ackStartIndex, 32).Trim();
                        ackStartIndex += 32;
                        pack.PCSProtocolName = response.GetStringData(ackStartIndex, 32).Trim();
                        ackStartIndex += 32;

                        string protocolVer = response.GetStringData(ackStartIndex, 2).Trim();
                        ackStartIndex += 2;
                        // The version shows as its two characters joined by a dot, so "21" becomes
                        // "2.1". Any other length leaves the old version.
                        if (protocolVer.Length == 2)
                            pack.PCSProtocolVersion = protocolVer[0] + "." + protocolVer[1];
                    }
                }
                else
                {
                    // A write acknowledgement is followed by a ReqPCSControlFrame request.
                    FramesEnterQueue(GetRTUFrameClass.ReqPCSControlFrame());
                }

                DisposeSuccessDialog(false);
            }
        }

        /// <summary>
        /// 处理当没有发现历史症状时，清空历史症状界面及其指示灯
        /// </summary>
        public void GetNoHistoryData()
        {
            // Returns every history-upload flag to its idle value, closes the progress dialog, and
            // puts the "read complete, no record" text in the prompt if one is open. It is reached
            // on an empty reply, a no-history error, or when retries run out.
            BLLCommon.studioCtrl.NextHistoryWarn = false;
            BLLCommon.studioCtrl.UploadingAllHistoryWarn = false;
            BLLCommon.studioCtrl.UploadingRangeHistoryWarn = false;
            BLLCommon.studioCtrl.RangeFirstHistory = true;
            BLLCommon.studioCtrl.UploadingHistorySign = false;
            historyErrorNum = 0;
            if (progressDialog != null)
            {
                progressDialog.StepValue = 0;
                progressDialog.Close();
                progressDialog = null;
            }
            if (operationPromptDialog != null)
            {
                operationPromptDialog.ResultText = $"{Application.Current.Resources["UIRead"]}{Application.Current.Resources["CSCompleted"]}({Application.Current.Resources["CSNo"]}{Application.Current.Resources["CSRecord"]})";
            }
        }

        /// <summary>
        /// 处理式样文件设置，及命令单个发送及多个发送的进度条问题
        /// </summary>
        /// <param name="isShowSuccess"></param>
        /// <param name="isProgress">true 批量发送</param>
        public void DisposeSuccessDialog(bool isProgress, bool isShowSuccess = false)
        {
            // A batch step advances the progress dialog. When StepValue reaches StepMax exactly,
            // the dialog either shows its success text and stays open (isShowSuccess) or closes,
            // and batch mode ends either way. With three frames sent, the third acknowledgement
            // completes the batch.
            if (isProgress == true)
            {
                if (progressDialog != null)
                {
                    progressDialog.StepValue++;
                    if (progressDialog.StepValue == progressDialog.StepMax)
                    {
                        if (isShowSuccess == true)
                        {
                            progressDialog.SetSuccessOperationText();
                        }
                        else
                        {
                            progressDialog.Close();
                            progressDialog = null;
                        }
                        IsSendManyCommand = false; //单个发送
                    }
                }
            }
            else
            {
                // A single command only sets the prompt's result text.
                if (operationPromptDialog != null)
                    operationPromptDialog.ResultText = (string)Application.Current.Resources["CSSuccess"];
            }
        }


        /// <summary>
        /// 只处理接收上来的数据格式错误情况
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="reqFrame"></param>
        private void TreatRecieveError(string errMsg, RTUDataFrame reqFrame)
        {
            // Handles a timeout or a rejected reply according to the request's info type. A null
            // request is ignored.
            if (reqFrame == null)
                return;

            // The pack is null when no pack has the request's address.
            var pack = PackDataModelList.FirstOrDefault(d => d.PackID == reqFrame.ControlAddress);
            InfoType infoType = RTUDataFrame.GetInfoType(reqFrame.BeginningAddress);

            if (infoType == InfoType.PIA || infoType == InfoType.PIB || infoType == InfoType.PIC)
            {
                //解决Pack离线后替代发送报文至下一pack（寄存器地址不变），却无响应故无法置变量
                if (pack != null)
                {
                    // Each failed poll adds one, and six in a row mark the pack offline. The
                    // counter stops at 6, and one good reply, which sets it to 0 in TreatRcvFrame,
                    // brings the pack back online.
                    pack.checkOfflineCount++;
                    if (pack.checkOfflineCount >= 6)
                    {
                        pack.checkOfflineCount = 6;
                        pack.IsOnline = false;
                        //50ms测试软件下，2s判断离线
                    }
                }
                // Polling failures return here and never touch the operation prompt.
                return;
            }
            else if (infoType == InfoType.SCA)
            {
                // Control addresses from 5391 up: for a control whose ctrlType contains NoLink,
                // StateValue is inverted when the command fails.
                if (reqFrame.BeginningAddress >= 5391)
                {
                    var modItem = pack.TeleCtrlList.Find(d => d.RTUAddress == reqFrame.BeginningAddress);
                    if (modItem != null)
                    {
                        if (modItem.ctrlType.Contains("NoLink")) //只有“强制操作”按钮允许修改
                            modItem.StateValue = !modItem.StateValue;
                    }
                }
            }
            else if (infoType == InfoType.HIA)//故障录波记录
            {
                // An error text containing "history data", or a failure while no upload is
                // flagged, ends the read as having no history.
                if (errMsg.Contains("history data") || !BLLCommon.studioCtrl.UploadingHistorySign)
                {
                    //2019/09/23 修改BMS 中将读失败的字节数改为255的问题
                    GetNoHistoryData();
                    return;
                }

                // Up to FaultToleranceNum consecutive failures are retried. The count is reset by
                // the next good history reply.
                if (historyErrorNum < Settings.Default.FaultToleranceNum)
                {
                    historyErrorNum++;
                    //协议第一条读取地址为21930（55AAH）
                    if (reqFrame.AskNumber == 0x55AA)
                    {
                        // A failed first-record request is retried as Next while an upload is
                        // running, and as First otherwise.
                        if (BLLCommon.studioCtrl.UploadingRangeHistoryWarn || BLLCommon.studioCtrl.UploadingAllHistoryWarn)
                            FramesEnterQueue(GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.Next));
                        else
                            FramesEnterQueue(GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.First));
                    }
                    else
                    {
                        FramesEnterQueue(GetRTUFrameClass.ReqHIAFrame(ReqHistoryType.Next));
                    }
                }
                else
                {
                    GetNoHistoryData();
                }
                return;
            }
            else if (infoType == InfoType.VIA)//2018-3-2：区分制造商信息
            {
                // While linking, a failed manufacturer read is requeued for the same address with
                // the link timeout. Linking therefore keeps polling that address until a pack
                // answers or the user cancels.
                if (BLLCommon.studioCtrl.Linking == true)
                {
                    //ReqAdditionalFrame 在查询到MF，SW 后，有ACK及Err; 若ACK则Linking OK，Err代表没有该数据，继续读下一数据(仍属于ReqAdditionalFrame)
                    RTUDataFrame tempFrame = GetRTUFrameClass.ReqManuFactureFrame(reqFrame.ControlAddress);
                    tempFrame.CommandReadTimeout = Settings.Default.LinkCommunOverTime;//正在连接中
                    FramesEnterQueue(tempFrame);
                }
            }

            // Failures that reach this point show the error text in the single-command prompt and
            // bring the prompt to the front.
            if (operationPromptDialog != null)
            {
                operationPromptDialog.ResultText = string.Format($"{Application.Current.Resources["CSFailure"]}" + "({0})", errMsg);
                operationPromptDialog.Activate();
            }
        }

        /// <summary>
        /// 在SPA中查找报告串数的参数值，赋值给CellSum的变量，并根据其参数值来设置单串的显示隐藏
        /// </summary>
        /// <param name="pack"></param>
        public void SetCellDisplay(PackDataModel pack)
        {
            // Cells whose 0-based index is below the cell-count parameter are shown and the rest
            // are hidden. A parameter of 14 over a 16-cell list shows cells 0 to 13 and hides 14
            // and 15.
            for (int i = 0; i < pack.TeleMeterCellList.Count; i++)
            {
                if (i >= pack.ParaCellNum.VarValue) //参数设置从1开始，i已经+1
                {
                    pack.TeleMeterCellList[i].VarIsDisplay = false;
                }
                else
                {
                    pack.TeleMeterCellList[i].VarIsDisplay = true;
                }
            }
        }

        /// <summary>
        /// 将变量表传入，获得最大值及最小值，并返回两值之差
        /// </summary>
        /// <param name="models"></param>
        /// <param name="maxIndex"></param>
        /// <param name="minIndex"></param>
        /// <param name="diff"></param>
        public void GetMaxiumValueIndex(List<DigitVarModel> models, ref int maxIndex, ref int minIndex, ref decimal diff)
        {
            // Starting from the extreme decimal values means the first qualifying value sets both
            // max and min.
            decimal max = decimal.MinValue;
            decimal min = decimal.MaxValue;

            for (int i = 0; i < models.Count; i++)
            {
                if (models[i].VarIsDisplay)
                {
                    // A reading of 0 on a non-temperature variable is skipped, so it can be
                    // neither max nor min. Temperature variables count even at 0.
                    if (models[i].VarValue == 0 && models[i].isTemperatureVar == false)  //消隐值所对应的串数留给MainView处理
                        continue;

                    // Strict comparisons keep the first index when values tie.
                    if (max < models[i].VarValue)
                    {
                        max = models[i].VarValue;
                        // Indices are stored 1-based. They are left unchanged when nothing
                        // qualifies, so callers set them to 0 first.
                        maxIndex = i + 1;
                    }

                    if (min > models[i].VarValue)
                    {
                        min = models[i].VarValue;
                        minIndex = i + 1;
                    }
                }
                else
                {
                    // Hidden variables show "--".
                    models[i].VarValueStr = "--";   //2019/07/21 增加一列 外部遥测量最大值
                }
            }
            // When nothing qualifies, max is still below min, so diff is 0 instead of a huge
            // negative value.
            diff = (max >= min) ? max - min : 0;
        }

        /// <summary>
        /// 帧记录列表
        /// </summary>
        public ObservableCollection<CommunicationRecord> RecordFrameList = new ObservableCollection<CommunicationRecord>();
        /// <summary>
        /// Called with the name of the view to scroll: "CommunicateRecord" for the frame log and
        /// "Real-Time" for the recording grid.
        /// </summary>
        public Action<string> ScrollAction = null;//添加进去后 界面鼠标指到最下面

        /// <summary>
        /// Adds one request/reply entry to RecordFrameList when LogFrameEnable is on. It changes
        /// the collection directly, while AddRecordParallelData, called from the monitor task, goes
        /// through DispatcherAction.
        /// </summary>
        private void AddRecordFrame(RTUDataFrame reqFrame, string ackStr, string ackError = "")
        {
            if (LogFrameEnable)
            {
                var commRecord = new CommunicationRecord();
                commRecord.ReqInfoText = DateTime.Now.ToString(@"yyyy/MM/dd HH:mm:ss:fff") + ":" + reqFrame.Comment;
                commRecord.RequestText = reqFrame.ToViewHexString();
                // A non-empty error text marks the entry as a failed reply.
                if (ackError != "")
                {
                    commRecord.ResponseText = ackStr;
                    commRecord.AckInfoText = $"BMS response Error : {ackError}";
                    commRecord.IsAckError = true;
                }
                else
                {
                    commRecord.ResponseText = ackStr;
                    commRecord.AckInfoText = "BMS response OK";
                    commRecord.IsAckError = false;
                }

                // Once the list holds more than 1000 entries, the oldest is removed before each
                // add, so the list settles at 1001.
                if (RecordFrameList.Count > 1000)
                {
                    RecordFrameList.RemoveAt(0);
                }
                RecordFrameList.Add(commRecord);
                ScrollAction?.Invoke("CommunicateRecord");
            }
        }


        /// <summary>
        /// Logs one raw burst from the monitor task, using the burst length as its comment.
        /// </summary>
        private void AddRecordParallelData(string comment, string ackStr)
        {
            if (LogFrameEnable)
            {
                var commRecord = new CommunicationRecord();
                commRecord.ReqInfoText = DateTime.Now.ToString(@"yyyy/MM/dd HH:mm:ss:fff") + ":Total Len:" + comment;
                commRecord.ResponseText = ackStr;

                // The collection is changed on the UI thread because this method runs on the
                // monitor task.
                DispatcherAction?.Invoke(() =>
                {
                    if (RecordFrameList.Count > 1000)
                    {
                        RecordFrameList.RemoveAt(0);
                    }
                    RecordFrameList.Add(commRecord);
                });

                //直接记录各种数据，自动记录
                if (Settings.Default.Parallel_LogAutoSave == true)
                {
                    // Produces one file per hour, named from a localized prefix plus the date and
                    // hour and ending in .txt. FileMode.Append creates the file on first use.
                    string fileFullPath = String.Format((string)Application.Current.Resources["UICommRecord"] + @" {0:yyyyMMdd_HH}.txt", DateTime.Now);
                    using (FileStream dstream = new FileStream(fileFullPath, FileMode.Append, FileAccess.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(dstream, Encoding.UTF8))
                        {
                            // Write errors are swallowed here. An error opening the file
                            // propagates instead, to MonitorParallelData's per-burst catch.
                            try
                            {
                                streamWriter.WriteLine(commRecord.ReqInfoText);
                                streamWriter.WriteLine(commRecord.ResponseText);
                                streamWriter.WriteLine();
                            }
                            catch (Exception)
                            {

                            }
                            finally
                            {
                                streamWriter.Close();
                                dstream.Close();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 得到遥测状态字表内值为真的遥测状态字名及时间戳拼接的总字符串
        /// </summary>
        private string GetTeleStateWarnInfo(List<StateVarModel> teleStateListData)
        {
            // Joins the names of all true states, each followed by a space. With none true, the
            // localized none text is returned, so the alarm column is never empty.
            StringBuilder spanWarnStrs = new StringBuilder();
            foreach (var state in teleStateListData)
            {
                if (state.StateValue)
                {
                    spanWarnStrs.Append(state.StateName);
                    spanWarnStrs.Append(' ');
                }
            }

            var warnInfo = spanWarnStrs.ToString();
            if (warnInfo == string.Empty)  //不加此处会图标显示不一致
                warnInfo = (string)Application.Current.Resources["CSNone"];

            return warnInfo;
        }

        /// <summary>
        /// 实时记录Pack信息
        /// 从遥测量0024H开始直到数据表尾
        /// </summary>
        public void RealTimeRecord(PackDataModel pack)
        {
            // Appends one snapshot row for the pack to its in-memory table and to its recording
            // file.
            DataRow newRow = pack.RealRecordDataTable.NewRow();
            // DigitRecordCount numbers the rows from 1 and is what ClearDataCommand resets.
            pack.DigitRecordCount++;
            newRow[(string)Application.Current.Resources["UINumber"]] = pack.DigitRecordCount;
            // ABU writes its raw PackID, and BMS adds 1 so the first pack shows as 1.
            if (IsABU)
                newRow["Pack#"] = pack.PackID;
            else
                newRow["Pack#"] = pack.PackID + 1;
            newRow[(string)Application.Current.Resources["UITime"]] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            newRow[(string)Application.Current.Resources["UIMode"]] = pack.WorkModeText;

            foreach (var digitVar in pack.realRecordDataDefList)
            {
                if (digitVar.VarIsDisplay)
                {
                    newRow[digitVar.VarNameUnit] = BLLCommon.GeDataByScale(digitVar.VarScale, digitVar.VarValue);
                }
            }

            //遥测报警列表头部始终插入最新获取的报警，但不应判断若上一条记录的值和当前值相同则不插入
            newRow[(string)Application.Current.Resources["CSAlarm"]] = GetTeleStateWarnInfo(pack.WarnStateList);

            //添加10w条记录
            if (pack.RealRecordDataTable.Rows.Count >= 100000)
                pack.RealRecordDataTable.Rows.RemoveAt(0);

            // The table keeps at most 100000 rows; the oldest is dropped just before this add.
            pack.RealRecordDataTable.Rows.Add(newRow);

            // Only the selected pack's grid is scrolled. The row is also appended, as a
            // tab-separated line under an .xls name, to the pack's file named from
            // DigitRecordSyncFileName, whose header StartDataRecord wrote.
            if (pack.PackID == currentSelectPack.PackID)
                ScrollAction?.Invoke("Real-Time");

            //2019-2-28:同一时刻仅一个文件
            string fullFileName = string.Format($"{BLLCommon.studioCtrl.DigitRecordSyncFileName}_Pack_{pack.PackID}.xls");
            //直接记录各种数据
            //自动记录
            File.AppendAllText(fullFileName, DataRowToCSV(newRow), Encoding.Default);
        }

        public void PreLinkOn(params object[] frameArray)
        {
            // Acts only while linking, so a manufacturer reply arriving after the link is on or
            // off does nothing. The queue is cleared first so the given frames become the whole
            // polling start. FramesEnterQueue sends the first of them at once if the worker is
            // idle.
            if (BLLCommon.studioCtrl.Linking)//放置正在连接中多次点击
            {
                //不可删除清空队列，因为后面程序默认自动抽取第一个
                commReqQueue.Clear();
                FramesEnterQueue(frameArray);

                //连接完毕处理UI
                if (progressDialog != null)
                {
                    progressDialog.Close();
                    progressDialog = null;
                }
                // The link becomes LINK_ON, and commands re-query their enabled state.
                BLLCommon.studioCtrl.LinkStatus = LinkStatusEnum.LINK_ON;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// 点击“释放链接”按钮
        /// </summary>
        public void PreLinkOff()
        {
            //Parallel monitor
            ctsParallel.Cancel();

            // Cancelling ctsParallel just above ends the monitor task at its next check, and
            // closing the port also makes a monitor poll throw. The worker is then cancelled and
            // the queue cleared; the worker's Cancelled completion calls back here. Finally every
            // pack is marked offline.
            if (mainSerialPort.IsOpen)
            {
                mainSerialPort.Close();
            }

            if (progressDialog != null)
            {
                progressDialog.Close();
                progressDialog = null;
            }

            BLLCommon.studioCtrl.LinkStatus = LinkStatusEnum.LINK_OFF;

            backgroundWorker.CancelAsync();
            commReqQueue.Clear();
            CommandManager.InvalidateRequerySuggested();

            foreach(var pack in PackDataModelList)
            {
                pack.IsOnline = false;
            }
        }

        /// <summary>
        /// 整理得到遥测状态字中值为真的遥测状态字名及其报警级别
        /// 警报，告警时 WarnList中如果存在当前Bool为真的状态名则不添加进去
        /// </summary>
        /// <param name="pack"></param>
        public void UpdateWarnOnStateData(PackDataModel pack)
        {
            // Keeps WarnStateOnList equal to the set of true warning states. A newly true state is
            // appended, a state that turned false is removed, and the others keep their position,
            // so the bound list changes by single adds and removes instead of being rebuilt.
            foreach (var warnState in pack.WarnStateList)
            {
                int index = pack.WarnStateOnList.IndexOf(warnState);
                if (index == -1)
                {
                    if (warnState.StateValue)
                    {
                        pack.WarnStateOnList.Add(warnState);
                    }
                }
                else
                {
                    if (!warnState.StateValue)
                        pack.WarnStateOnList.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// 将一行数据导出为CSV文件的一行
        /// </summary>
        /// <param name="dataRow">待导出为CSV的DataRow</param>
        /// <returns></returns>
        private string DataRowToCSV(DataRow dataRow)
        {
            //返回值储存
            StringBuilder returnBuilder = new StringBuilder();

            //定义存储分割符，换行符等字符串
            string spanTable = "\t";

            //定义是否需要换行的标识（默认为需要换行）
            string spanLine = "\r\n";

            //获得行数据（跳过第一列）
            IEnumerable<string> rowValues = (from cellValue in dataRow.ItemArray.Skip(1) select cellValue.ToString()).ToArray();

            //将行数据用分割符拼接成一行文本
            returnBuilder.Append(String.Join(spanTable, rowValues));

            //换行（添加换行符）
            returnBuilder.Append(spanTable);
            // Column 0, the row number, is dropped and the rest are tab-joined. The trailing tab
            // before CRLF matches the header StartDataRecord writes, where each caption from
            // column 1 on is followed by a tab.
            returnBuilder.Append(spanLine);

            return returnBuilder.ToString();
        }


        private static readonly object locker = new object();
        /// <summary>
        /// 单例模式设计：依据DPS Studio做法(线程安全模式)
        /// </summary>
        /// <returns></returns>
        public static DevMainViewModel GetInstance()
        {
            // Double-checked locking: the unlocked test skips the lock once the instance exists,
            // and the second test inside the lock stops two threads that both saw null from each
            // creating an instance.
            if (devMainViewModel == null)
            {
                lock (locker)
                {
                    if (devMainViewModel == null)
                        devMainViewModel = new DevMainViewModel();
                    return devMainViewModel;
                }
            }
            else
                return devMainViewModel;
        }

    }
}

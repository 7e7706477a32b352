/*
 * Loads a battery-pack protocol definition from an Access database over ODBC into every pack model
 * in the given collection, builds each pack's real-time and history table columns from it, and
 * separately applies parameter values read from a CSV file. ProtocolFileLoadMain stores the
 * controller and pack list in static fields that every other method reads, so it has to run before
 * LoadParamValueFile. The tables are read in a fixed order because later loaders look up entries
 * made by earlier ones: PIC entries link to PIB variables and to SCA control entries, and the
 * table builders copy from the PIA, PIB and PIC lists. Database errors come back as a message
 * string, while CSV errors are thrown to the caller.
 */
using DevBMSStudio.Common;
using DevBMSStudio.DataModels;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Data.Odbc;
using System.Windows.Input;
namespace DevBMSStudio.DataBLL
{
    class MdbDataLoad
    {
        /// <summary>
        /// Shared with every loader; receives the protocol name, version, history offsets,
        /// per-block counts and the loaded flag.
        /// </summary>
        static StudioCtrl studioCtrl;
        /// <summary>
        /// Every pack in this list receives its own model objects for each definition row, built
        /// from the same rows.
        /// </summary>
        static ObservableCollection<PackDataModel> packItemsList;

        #region 共用处理部分
        /// <summary>
        /// Returns an empty string on success or the exception message on failure. On success the
        /// per-block counts are read from list[0], so the list needs at least one pack; every pack
        /// gets the same definitions, so the first one stands for all.
        /// </summary>
        public static string ProtocolFileLoadMain(string fileName, StudioCtrl studio, ObservableCollection<PackDataModel> list)
        {
            studioCtrl = studio;
            packItemsList = list;
            string strErr = string.Empty;
            try
            {
                // Lists are cleared so a reload does not append to the old definitions.
                foreach (PackDataModel item in packItemsList)
                {
                    item.PIADataList.Clear();
                    item.PIBDataList.Clear();
                    item.PICDataList.Clear();
                    item.SFADataList.Clear();
                    item.SPADataList.Clear();
                    item.TeleMeterCellList.Clear();
                    item.TeleMeterOtherList.Clear();
                    item.TeleCtrlList.Clear();
                    item.NormalStateList.Clear();
                    item.WarnStateList.Clear();
                    item.AdjustParaList.Clear();
                    item.TeleMeterTempList.Clear();
                    item.ModeDataList.Clear();
                    item.IntParaList.Clear();
                    item.BitParaList.Clear();
                    item.PCSProtocolList.Clear();
                }
                // The connection string has to be set before any Adapter call, since every query
                // below uses it.
                AccessHelper.SetConnString(fileName);
                SetBasicInfo(AccessHelper.Adapter("select * from [BASIC] order by ID asc", new OdbcParameter[0]));
                LoadPIADataDefine(AccessHelper.Adapter("select * from [PIA] order by ID asc", new OdbcParameter[0]));
                LoadPIBDataDefine(AccessHelper.Adapter("select * from [PIB] order by ID asc", new OdbcParameter[0]));
                // SCA is loaded before PIC because LoadPICDataDefine searches TeleCtrlList, which
                // only the SCA loader fills.
                LoadSCADataDefine(AccessHelper.Adapter("select *  from [SCA] order by ID asc", new OdbcParameter[0]));
                // PIC comes after PIB because CellStatus and TempStatus entries are linked to PIB
                // variables by address.
                LoadPICDataDefine(AccessHelper.Adapter("select * from [PIC] order by ID asc", new OdbcParameter[0]));
                LoadSPADataDefine(AccessHelper.Adapter("select * from [SPA] order by ID asc", new OdbcParameter[0]));
                LoadSFADataDefine(AccessHelper.Adapter("select * from [SFA] order by ID asc", new OdbcParameter[0]));
                LoadPCTDataDefine(AccessHelper.Adapter("select * from [PCT] order by ID asc", new OdbcParameter[0]));
                // The table builders run last: they copy from the PIA, PIB and PIC lists and apply
                // the history offsets read from BASIC.
                InitHitstoryWarnDataTable();
                InitRealTimeRecordDataTable();
            }
            catch (Exception err)
            {
                // Lists filled by tables read before the failure keep their entries; only the
                // loaded flag, name and version are reset below.
                strErr = err.Message;
            }
            if (strErr == string.Empty)
            {
                //最后，标记协议文件已成功加载
                studioCtrl.ProtocolLoaded = true;
                studioCtrl.PIARTUNum = list[0].PIADataList.Count;
                studioCtrl.PIBRTUNum = list[0].PIBDataList.Count;
                studioCtrl.PICRTUNum = list[0].PICDataList.Count;
                studioCtrl.SPARTUNum = list[0].SPADataList.Count;
                studioCtrl.SFARTUNum = list[0].SFADataList.Count;
            }
            else
            {
                studioCtrl.ProtocolLoaded = false;
                studioCtrl.HostProtocolName = "";
                studioCtrl.HostProtocolVerStr = "";
            }
            studioCtrl.HostProtocolFileName = fileName;

            // Makes WPF re-evaluate the CanExecute state of commands, so controls that depend on
            // ProtocolLoaded update at once.
            CommandManager.InvalidateRequerySuggested();
            return strErr;
        }

        /// <summary>
        /// BASIC is a name/value table; names not listed here are ignored. A non-numeric value for
        /// one of the integer settings makes Convert.ToInt32 throw, which the caller turns into the
        /// returned error message. AllowShowManufacInfo is true only for the value 1, so 2 gives
        /// false.
        /// </summary>
        private static void SetBasicInfo(System.Data.DataTable dt)
        {
            foreach (System.Data.DataRow row in dt.Rows)
            {
                string varName = row["name"].ToString();
                if (varName == "HostProtocolName") studioCtrl.HostProtocolName = row["value"].ToString();
                else if (varName == "HostProtocolVerStr") studioCtrl.HostProtocolVerStr = row["value"].ToString();
                else if (varName == "CP_MeterTmprType") studioCtrl.CP_MeterTmprType = row["value"].ToString();
                else if (varName == "CP_ParaTmprType") studioCtrl.CP_ParaTmprType = row["value"].ToString();
                else if (varName == "HistoryPICDeviation") studioCtrl.HistoryPICDeviation = Convert.ToInt32(row["value"]);
                else if (varName == "HistoryPIADeviation") studioCtrl.HistoryPIADeviation = Convert.ToInt32(row["value"]);
                else if (varName == "HistoryPIBDeviation") studioCtrl.HistoryPIBDeviation = Convert.ToInt32(row["value"]);
                else if (varName == "HistoryTotalNum") studioCtrl.HistoryTotalNum = Convert.ToInt32(row["value"]);
                else if (varName == "AllowShowManufacInfo") studioCtrl.AllowShowManufacInfo=Convert.ToInt32(row["value"])==1? true:false;
            }
        }
        #endregion

        #region PIA数据定义加载部分
        /// <summary>
        /// Every row goes into PIADataList; displayed rows of type OtherInfo also go into
        /// TeleMeterOtherList, so the same object sits in both lists.
        /// </summary>
        private static void LoadPIADataDefine(System.Data.DataTable dt)
        {
            foreach (PackDataModel item in packItemsList)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    DigitVarModel newVar = new DigitVarModel(row);
                    if (newVar.VarDataType == "OtherInfo" && newVar.VarIsDisplay)
                    {
                        item.TeleMeterOtherList.Add(newVar);
                    }
                    item.PIADataList.Add(newVar);
                }
            }
        }
        #endregion

        #region PIB数据定义加载部分
        /// <summary>
        /// Hidden rows still go into PIBDataList. Displayed CellInfo rows go to the cell list;
        /// displayed OtherInfo rows go to the other list, and those at addresses 0x1110 to 0x1117
        /// also go to the temperature list, so address 0x1112 ends up in both.
        /// </summary>
        private static void LoadPIBDataDefine(System.Data.DataTable dt)
        {
            foreach (PackDataModel item in packItemsList)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    DigitVarModel newVar = new DigitVarModel(row);
                    if (newVar.VarIsDisplay)
                    {
                        if (newVar.VarDataType == "CellInfo")
                            item.TeleMeterCellList.Add(newVar);
                        else if (newVar.VarDataType == "OtherInfo")
                        {
                            if (newVar.RTUAddress >= 0x1110 && newVar.RTUAddress <= 0x1117)
                            {
                                item.TeleMeterTempList.Add(newVar);
                            }
                            item.TeleMeterOtherList.Add(newVar);
                        }
                    }
                    item.PIBDataList.Add(newVar);
                }
            }
        }
        #endregion

        #region PIC定义加载部分
        /// <summary>
        /// Each state row is routed by its data type; every row, whatever its type or display flag,
        /// ends in PICDataList.
        /// </summary>
        private static void LoadPICDataDefine(System.Data.DataTable dt)
        {
            foreach (PackDataModel item in packItemsList)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    StateVarModel newVar = new StateVarModel(row);
                    if (newVar.VarDataType == "CellStatus" || newVar.VarDataType == "TempStatus")
                    {
                        // Links the status to the PIB variable whose address equals LinkAddress;
                        // Find yields null when no PIB entry matches.
                        newVar.LinkDigitVarModel = item.PIBDataList.Find(d => d.RTUAddress == newVar.LinkAddress);
                    }
                    else if (newVar.VarDataType == "OtherStatusInfo" && newVar.VarIsDisplay)
                    {
                        item.WarnStateList.Add(newVar);
                    }
                    else if (newVar.VarDataType == "ControlStatusInfo" && newVar.VarIsDisplay)
                    {
                        // Looks for a displayed SCA control at the linked address; hidden controls
                        // were never added to TeleCtrlList and cannot be found.
                        CtrlVarModel temp = item.TeleCtrlList.Find(d => d.RTUAddress == newVar.LinkAddress);
                        if (temp != null)
                        {
                            if (temp.CtrlType == "OnOff")
                            {
                                newVar.LinkCtrlVarModel = temp;
                            }
                            else if (temp.CtrlType == "OffOn")
                            {
                                newVar.LinkCtrlVarModel = temp;
                            }
                        }
                        // A status linked to 0x1511 is bound to the control at 0x1515 instead,
                        // replacing any link set just above, or null if 0x1515 is absent.
                        if (newVar.LinkAddress == Convert.ToInt32("1511", 16))
                        {
                            newVar.LinkCtrlVarModel = item.TeleCtrlList.Find(d => d.RTUAddress == Convert.ToInt32("1515", 16));
                        }
                        item.NormalStateList.Add(newVar);
                    }
                    else if (newVar.VarDataType == "ModeInfo" && newVar.VarIsDisplay)
                    {
                        item.ModeDataList.Add(newVar);
                    }
                    item.PICDataList.Add(newVar);
                }
            }
        }
        #endregion

        #region SCA定义加载部分
        /// <summary>
        /// SCA rows are split by their datatype column: AdjustInfo rows are kept whether displayed
        /// or not, ControlInfo rows only when displayed, and rows of any other type are dropped. No
        /// full SCA list is kept.
        /// </summary>
        private static void LoadSCADataDefine(System.Data.DataTable dt)
        {
            foreach (PackDataModel item in packItemsList)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    if (row["datatype"].ToString()=="AdjustInfo")
                    {
                        ParaIntVarModel newVar = new ParaIntVarModel(row);
                        item.AdjustParaList.Add(newVar);
                    }
                    else if (row["datatype"].ToString() == "ControlInfo")
                    {
                        CtrlVarModel newVar = new CtrlVarModel(row);
                        if (newVar.VarIsDisplay)
                        {
                            item.TeleCtrlList.Add(newVar);
                        }
                    }
                }
            }
        }
        #endregion

        #region SPA定义加载部分
        /// <summary>
        /// Every row goes into SPADataList and displayed rows also into IntParaList. The row at
        /// address 0x1301 becomes ParaCellNum; ParaCellNum is not cleared at the start of a load,
        /// so it is only replaced when such a row exists.
        /// </summary>
        private static void LoadSPADataDefine(System.Data.DataTable dt)
        {
            foreach (PackDataModel item in packItemsList)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    ParaIntVarModel newVar = new ParaIntVarModel(row);
                    if (newVar.RTUAddress == Convert.ToUInt16("1301", 16))
                    {
                        item.ParaCellNum = newVar;
                    }
                    if (newVar.VarIsDisplay)
                    {
                        item.IntParaList.Add(newVar);
                    }
                    item.SPADataList.Add(newVar);
                }
            }
        }
        #endregion

        #region SFA定义加载部分
        /// <summary>
        /// Every bit parameter goes into SFADataList; only displayed ones also go into BitParaList.
        /// </summary>
        private static void LoadSFADataDefine(System.Data.DataTable dt)
        {
            foreach(PackDataModel item in packItemsList)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    ParaBitVarModel newVar = new ParaBitVarModel(row);
                    if (newVar.VarIsDisplay)
                    {
                        item.BitParaList.Add(newVar);
                    }
                    item.SFADataList.Add(newVar);
                }
            }
        }
        #endregion

        #region PCT定义加载部分
        /// <summary>
        /// Only the protocolName column is kept, as a plain string per row.
        /// </summary>
        private static void LoadPCTDataDefine(System.Data.DataTable dt)
        {
            foreach (PackDataModel item in packItemsList)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    string protocolName = row["protocolName"].ToString();
                    item.PCSProtocolList.Add(protocolName);
                }
            }
        }
        #endregion

        #region 历史与告警表处理部分
        /// <summary>
        /// realRecordDataDefList holds every PIA definition followed by every PIB definition,
        /// hidden ones included, while columns are made only for displayed ones, so that list and
        /// the data columns do not line up one to one.
        /// </summary>
        private static void InitRealTimeRecordDataTable()
        {
            foreach (PackDataModel item in packItemsList)
            {
                item.realRecordDataDefList.Clear();

                foreach (DigitVarModel dbType in item.PIADataList)
                    item.realRecordDataDefList.Add(dbType);
                foreach (DigitVarModel dbType in item.PIBDataList)
                    item.realRecordDataDefList.Add(dbType);

                // Columns are cleared first so a reload does not add the same names again;
                // DataColumnCollection throws on a duplicate name, which would also happen if two
                // displayed variables share a VarNameUnit.
                item.RealRecordDataTable.Columns.Clear();
                // Five fixed columns take their captions from application resources, except the
                // literal "Pack#", before the per-variable columns.
                item.RealRecordDataTable.Columns.Add(Application.Current.Resources["UINumber"] as string);
                item.RealRecordDataTable.Columns.Add("Pack#");
                item.RealRecordDataTable.Columns.Add(Application.Current.Resources["UITime"] as string);
                item.RealRecordDataTable.Columns.Add(Application.Current.Resources["UIMode"] as string);
                item.RealRecordDataTable.Columns.Add(Application.Current.Resources["CSAlarm"] as string);

                foreach (DigitVarModel dataTypeDef in item.realRecordDataDefList)
                {
                    if (!dataTypeDef.VarIsDisplay)
                        continue;
                    item.RealRecordDataTable.Columns.Add(dataTypeDef.VarNameUnit);
                }
            }
        }

        /// <summary>
        /// Only entries that are both in history and displayed are copied. Each copy's byte index
        /// is shifted by the matching offset from BASIC, so an entry at byte 4 with
        /// HistoryPIADeviation 10 is read at byte 14 in a history record.
        /// </summary>
        private static void InitHitstoryWarnDataTable()
        {
            foreach (PackDataModel item in packItemsList)
            {
                item.HistoryRecordDigitList.Clear();
                item.HistoryRecordStateList.Clear();
                foreach (DigitVarModel dbType in item.PIADataList)
                {
                    if (dbType.InHistory && dbType.VarIsDisplay)
                    {
                        DigitVarModel hisDigitVarDef = BLLCommon.Copy<DigitVarModel>(dbType);
                        hisDigitVarDef.VarByteIndex += studioCtrl.HistoryPIADeviation;
                        item.HistoryRecordDigitList.Add(hisDigitVarDef);
                    }
                }
                foreach (DigitVarModel dbType in item.PIBDataList)
                {
                    if (dbType.InHistory && dbType.VarIsDisplay)
                    {
                        DigitVarModel hisDigitVarDef = BLLCommon.Copy<DigitVarModel>(dbType);
                        hisDigitVarDef.VarByteIndex += studioCtrl.HistoryPIBDeviation;
                        item.HistoryRecordDigitList.Add(hisDigitVarDef);
                    }
                }
                foreach (StateVarModel dbType in item.PICDataList)
                {
                    if (dbType.InHistory && dbType.VarIsDisplay)
                    {
                        StateVarModel hisStateVarDef = BLLCommon.Copy<StateVarModel>(dbType);
                        hisStateVarDef.ByteIndex += studioCtrl.HistoryPICDeviation;
                        item.HistoryRecordStateList.Add(hisStateVarDef);
                    }
                }

                // Four fixed columns (no Pack# column here), then one per history digit variable;
                // history state entries get no column of their own.
                item.HistoryRecordDataTable.Columns.Clear();
                item.HistoryRecordDataTable.Columns.Add(Application.Current.Resources["UINumber"] as string);
                item.HistoryRecordDataTable.Columns.Add(Application.Current.Resources["UITime"] as string);
                item.HistoryRecordDataTable.Columns.Add(Application.Current.Resources["UIMode"] as string);
                item.HistoryRecordDataTable.Columns.Add(Application.Current.Resources["CSAlarm"] as string);

                foreach (DigitVarModel dataTypeDef in item.HistoryRecordDigitList)
                {
                    DataColumn dataCol = new DataColumn(dataTypeDef.VarNameUnit);
                    item.HistoryRecordDataTable.Columns.Add(dataCol);
                }
            }
        }

        #endregion

        #region 参数设置数据值读取

        /// <summary>
        /// Rows are matched to definitions by their rtuAddress column read as hex, so "1301"
        /// matches address 0x1301; rows with no matching definition and rows of other types are
        /// skipped. With isFirst true only the default value is set; otherwise the current value is
        /// also set to the new default.
        /// </summary>
        public static void LoadParamValueFile(string fileName, bool isFirst)
        {
            DataTable dt = CSVFileHelper.OpenCSV(fileName);
            foreach (PackDataModel item in packItemsList)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row["type"].ToString() == "SPA")
                    {
                        try
                        {
                            int defID = Convert.ToInt32(row["ID"]);
                            ushort varAddr = Convert.ToUInt16(row["rtuAddress"].ToString(), 16);
                            string varDescr = row["caption"].ToString();
                            decimal varValue = Convert.ToDecimal(row["value"]);
                            string varUnit = row["unit"].ToString();

                            ParaIntVarModel temp = item.SPADataList.Find(d => d.RTUAddress == varAddr);
                            if (temp != null)
                            {
                                temp.VarDefaultValue = varValue;
                                if (!isFirst)
                                {
                                    temp.VarValue = temp.VarDefaultValue;
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            throw err;
                        }
                    }
                    else if (row["type"].ToString() == "SFA")
                    {
                        try
                        {
                            int defID = Convert.ToInt32(row["ID"]);
                            ushort varAddr = Convert.ToUInt16(row["rtuAddress"].ToString(), 16);
                            string varDescr = row["caption"].ToString();
                            decimal varValue = Convert.ToDecimal(row["value"]);
                            string varUnit = row["unit"].ToString();

                            ParaBitVarModel temp = item.SFADataList.Find(d => d.RTUAddress == varAddr);
                            if (temp != null)
                            {
                                // Only a value of exactly 1 turns the switch ON; 0, 2 or any other
                                // number gives OFF.
                                temp.VarDefaultValue = (varValue == 1 ? FunSwitchStatus.ON : FunSwitchStatus.OFF);
                                if (!isFirst)
                                {
                                    temp.VarValue = temp.VarDefaultValue;
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            throw err;
                        }
                    }
                    else if (row["type"].ToString() == "VIA")
                    {
                        // Only the VIA row captioned RemoteModualName is used; its value becomes
                        // the pack's module name with surrounding spaces trimmed.
                        if (row["caption"].ToString() == "RemoteModualName")
                        {
                            try
                            {
                                item.ParaModualName = row["value"].ToString().Trim();
                            }
                            catch (Exception err)
                            {
                                throw err;
                            }
                        }
                    }
                }
                // Set per pack after all rows have been applied; an exception from a bad row stops
                // the loop, leaving this pack and all later ones unmarked.
                item.IsLoadedPara = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds a value with its byte count and a byte-order flag that defaults to false.
    /// </summary>
    public class SendParaInfo
    {
        public int Value;
        public int ByteNum;
        public bool isLittleEdian = false;
    }
}

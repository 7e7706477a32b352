/*
 * One state bit, built from a protocol table row: caption in the current language, byte and bit
 * position, state type, data type, link address, history and display flags. UpdateValue reads the
 * bit from the block's data and hands it to LinkDigitVarModel and LinkCtrlVarModel, public fields
 * this class leaves unset. Every setter raises PropertyChanged for bindings.
 */
using System;
using System.Data;
using System.ComponentModel;
using DevBMSStudio;

namespace DevBMSStudio.DataModels
{
    /// <summary>
    /// One state bit of the PIC block, handed on to the channel or control it is linked to.
    /// </summary>
    [Serializable]
    public class StateVarModel : INotifyPropertyChanged
    {
        private string stateName;
        private bool stateValue;
        private string stateType;
        private string varDataType;
        private int byteIndex;
        private int bitIndex;
        private UInt16 linkAddress;
        private bool inHistory;
        private bool varIsDisplay;

        /// <summary>
        /// 关联的遥测量（电芯、温度状态）
        /// </summary>
        public DigitVarModel LinkDigitVarModel;
        /// <summary>
        /// 关联的遥控按钮（控制状态）
        /// </summary>
        public CtrlVarModel LinkCtrlVarModel;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // PropertyChanged is null while nothing listens, hence the check.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public StateVarModel()
        {
        }

        public StateVarModel(DataRow dr)
        {
            // The caption column follows App.Language at construction; a later language change
            // leaves StateName as it is.
            StateName = dr["caption_" + App.Language].ToString();
            ByteIndex = Convert.ToInt32(dr["byteIndex"]);
            BitIndex = Convert.ToInt32(dr["bitIndex"]);
            VarDataType = Convert.ToString(dr["datatype"]);
            // The attribute column becomes StateType, which UpdateValue passes on to the linked
            // channel.
            StateType = Convert.ToString(dr["attribute"]);
            // Link addresses are hex text, parsed like RTU addresses: "1A00" gives 0x1A00.
            LinkAddress = Convert.ToUInt16(dr["linkAddress"].ToString(), 16);
            // Only 1 counts as true for these two flags.
            InHistory = Convert.ToInt32(dr["inHistory"]) == 1;
            VarIsDisplay = Convert.ToInt32(dr["isDisplay"]) == 1;
        }

        /// <summary>
        /// Reads the state's bit and hands it on to its links.
        /// </summary>
        public void UpdateValue(byte[] arrData)
        {
            // ByteIndex 0 and BitIndex 5 with arrData[0] = 0x20 give true. StateValue is set
            // before the links, so its own listeners hear the new value first.
            StateValue = ((arrData[ByteIndex] >> BitIndex) & 0x01) == 0x01;
            // An unlinked state skips these calls. The channel also gets StateType; the control
            // gets only the bit.
            LinkDigitVarModel?.UpdateLinkStatus(StateType, StateValue);
            LinkCtrlVarModel?.UpdateLinkStatus(StateValue);
        }

        public string StateName
        {
            get { return stateName; }
            set { stateName = value; OnPropertyChanged(new PropertyChangedEventArgs("StateName")); }
        }

        public bool StateValue
        {
            get { return stateValue; }
            // No equality check: each UpdateValue raises StateValue again, even when the bit has
            // not changed.
            set { stateValue = value; OnPropertyChanged(new PropertyChangedEventArgs("StateValue")); }
        }

        /// <summary>
        /// 状态类型：Normal、Under、Over
        /// </summary>
        public string StateType
        {
            get { return stateType; }
            set { stateType = value; OnPropertyChanged(new PropertyChangedEventArgs("StateType")); }
        }

        public string VarDataType
        {
            get { return varDataType; }
            set { varDataType = value; OnPropertyChanged(new PropertyChangedEventArgs("VarDataType")); }
        }

        public int ByteIndex
        {
            get { return byteIndex; }
            set { byteIndex = value; OnPropertyChanged(new PropertyChangedEventArgs("ByteIndex")); }
        }

        public int BitIndex
        {
            get { return bitIndex; }
            set { bitIndex = value; OnPropertyChanged(new PropertyChangedEventArgs("BitIndex")); }
        }

        public UInt16 LinkAddress
        {
            get { return linkAddress; }
            set { linkAddress = value; OnPropertyChanged(new PropertyChangedEventArgs("LinkAddress")); }
        }

        public bool InHistory
        {
            get { return inHistory; }
            set { inHistory = value; OnPropertyChanged(new PropertyChangedEventArgs("InHistory")); }
        }

        public bool VarIsDisplay
        {
            get { return varIsDisplay; }
            set { varIsDisplay = value; OnPropertyChanged(new PropertyChangedEventArgs("VarIsDisplay")); }
        }
    }
}

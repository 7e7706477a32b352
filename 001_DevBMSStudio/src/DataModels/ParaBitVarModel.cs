/*
 * One switch, built from a protocol table row: its coil address, its caption in the current
 * language, and its byte and bit within the coil data. UpdateValue sets VarValue from that bit,
 * and every setter raises PropertyChanged, so bound controls follow each change.
 */
using System;
using System.Data;
using System.ComponentModel;
using DevBMSStudio;

namespace DevBMSStudio.DataModels
{
    /// <summary>
    /// One function switch, a coil of the SFA block.
    /// </summary>
    [Serializable]
    public class ParaBitVarModel : INotifyPropertyChanged
    {
        private UInt16 rtuAddress;
        private string varName;
        /// <summary>
        /// Value and default start OFF; the DataRow constructor does not set them.
        /// </summary>
        private FunSwitchStatus varValue = FunSwitchStatus.OFF;
        private FunSwitchStatus varDefaultValue = FunSwitchStatus.OFF;
        private bool varIsDisplay;
        private int byteIndex;
        private int bitIndex;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public ParaBitVarModel()
        {
        }

        public ParaBitVarModel(DataRow dr)
        {
            // The address column is hex text: "1A00" gives 0x1A00.
            RTUAddress = Convert.ToUInt16(dr["rtuAddress"].ToString(), 16);
            // The caption column is chosen by App.Language at construction, such as caption_en, so
            // a later language change leaves this name as it is.
            VarName = dr["caption_" + App.Language].ToString();
            ByteIndex = Convert.ToInt32(dr["byteIndex"]);
            BitIndex = Convert.ToInt32(dr["bitIndex"]);
            // Only 1 makes the switch shown; any other number hides it.
            VarIsDisplay = Convert.ToInt32(dr["isDisplay"]) == 1;
        }

        /// <summary>
        /// Reads the switch's coil: a set bit is ON.
        /// </summary>
        public void UpdateValue(byte[] arrData)
        {
            // ByteIndex 1 and BitIndex 3 with arrData[1] = 0x08 give ON. arrData must reach
            // ByteIndex, or the read throws.
            VarValue = ((arrData[ByteIndex] >> BitIndex) & 0x01) == 0x01 ? FunSwitchStatus.ON : FunSwitchStatus.OFF;
        }

        public UInt16 RTUAddress
        {
            get { return rtuAddress; }
            set { rtuAddress = value; OnPropertyChanged(new PropertyChangedEventArgs("RTUAddress")); }
        }

        public string VarName
        {
            get { return varName; }
            set { varName = value; OnPropertyChanged(new PropertyChangedEventArgs("VarName")); }
        }

        public FunSwitchStatus VarValue
        {
            get { return varValue; }
            set { varValue = value; OnPropertyChanged(new PropertyChangedEventArgs("VarValue")); }
        }

        public FunSwitchStatus VarDefaultValue
        {
            get { return varDefaultValue; }
            set { varDefaultValue = value; OnPropertyChanged(new PropertyChangedEventArgs("VarDefaultValue")); }
        }

        public bool VarIsDisplay
        {
            get { return varIsDisplay; }
            set { varIsDisplay = value; OnPropertyChanged(new PropertyChangedEventArgs("VarIsDisplay")); }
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
    }
}

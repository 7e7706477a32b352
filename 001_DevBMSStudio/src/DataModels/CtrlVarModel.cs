/*
 * Holds the description and on/off state of one button-style control variable and reports every
 * property write to listeners through INotifyPropertyChanged. An instance is built either from an
 * explicit name, byte index and bit index, or from a configuration DataRow whose columns supply
 * address, caption, index, type and display flag. Each property setter stores its value and then
 * calls OnPropertyChanged with the property's name, so bound views refresh even when the new value
 * equals the old one. UpdateLinkStatus is the entry point for pushing a new on/off state, and it
 * goes through the StateValue setter so that change is announced too.
 */
using System;
using System.Data;
using System.ComponentModel;
using DevBMSStudio;
using DevBMSStudio.Common;
using DevBMSStudio.Properties;

namespace DevBMSStudio.DataModels
{
    [Serializable]
    public class CtrlVarModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the notifying properties below; writing these fields directly stores
        /// the value without raising PropertyChanged.
        /// </summary>
        private bool varIsDisplay;
        private UInt16 rtuAddress;
        private String ctrlName;
        private int byteIndex;
        private int bitIndex;
        /// <summary>
        /// 按钮控件类型
        /// </summary>
        public String ctrlType; 
        /// <summary>
        /// 按钮状态
        /// </summary>
        private bool stateValue = false;
        
        /// <summary>
        /// 按钮通讯类信息
        /// </summary>
        public CtrlVarModel()
        {

        }

        /// <summary>
        /// 按钮通讯类信息
        /// </summary>
        /// <param name="ctrlName">按钮名称</param>
        /// <param name="byte_index">字节索引</param>
        /// <param name="bit_index">字节数</param>
        /// <param name="type">按钮类型</param>
        public CtrlVarModel(String ctrlName, int byte_index, int bit_index, String type = "Simple")
        {
            // Assigns through the properties rather than the fields, so each assignment raises its
            // own change event; RTUAddress and VarIsDisplay keep their defaults of 0 and false in
            // this constructor.
            CtrlName = ctrlName;
            ByteIndex = byte_index;
            BitIndex = bit_index;
            CtrlType = type;
        }

        /// <summary>
        /// 按钮通讯类信息
        /// </summary>
        /// <param name="dr">按钮数据模型</param>
        public CtrlVarModel(DataRow dr)
        {
            // The address cell is parsed as hexadecimal text, so a cell holding "1A" gives 26;
            // text that is not valid hex makes Convert throw a FormatException.
            RTUAddress = Convert.ToUInt16(dr["rtuAddress"].ToString(), 16);
            // The caption column name is built by appending App.Language to "caption_", so the row
            // needs a caption column for the current language or the DataRow lookup throws.
            CtrlName = dr["caption_"+App.Language].ToString();
            ByteIndex = Convert.ToInt32(dr["Index"]);
            CtrlType = Convert.ToString(dr["attribute"]);
            // Only the number 1 marks the control as displayed; 0 or any other value leaves it
            // hidden.
            VarIsDisplay = Convert.ToInt32(dr["isDisplay"]) == 1 ? true : false;
        }

        /// <summary>
        /// 按钮是否显示
        /// True:显示
        /// False:不显示
        /// </summary>
        public bool VarIsDisplay
        {
            get
            {
                return varIsDisplay;
            }
            set
            {
                varIsDisplay = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarIsDisplay"));
            }
        }

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变不触发事件
        /// </summary>
        /// <param name="e">属性变化</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event field is null, so this check keeps a property write
            // from throwing before any view has attached a handler.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// 修改按钮状态
        /// </summary>
        /// <param name="newState">状态值</param>
        public void UpdateLinkStatus(bool newState)
        {
            // Routed through the property rather than the field so the StateValue change
            // notification reaches bound views.
            StateValue = newState;
        }

        /// <summary>
        /// RTU地址
        /// </summary>
        public UInt16 RTUAddress
        {
            get 
            {
                return rtuAddress; 
            }
            set 
            {
                rtuAddress = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RTUAddress"));
            }
        }
        /// <summary>
        /// 按钮名称
        /// </summary>
        public String CtrlName
        {
            get
            {
                return ctrlName;
            }
            set
            {
                ctrlName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CtrlName"));
            }
        }
        /// <summary>
        /// 按钮字节索引
        /// </summary>
        public int ByteIndex
        {
            get
            {
                return byteIndex;
            }
            set
            {
                byteIndex = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ByteIndex"));
            }
        }
        /// <summary>
        /// 按钮字节数量
        /// </summary>
        public int BitIndex
        {
            get
            {
                return bitIndex;
            }
            set
            {
                bitIndex = value;
                OnPropertyChanged(new PropertyChangedEventArgs("BitIndex"));
            }
        }
        /// <summary>
        /// 按钮类型
        /// </summary>
        public String CtrlType
        {
            get
            {
                return ctrlType;
            }
            set
            {
                ctrlType = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CtrlType"));
            }
        }

        /// <summary>
        /// 按钮状态
        /// True:On
        /// False:Off
        /// </summary>
        public bool StateValue
        {
            get
            {
                return stateValue;
            }
            set
            {
                stateValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StateValue"));
            }
        }
    }
}

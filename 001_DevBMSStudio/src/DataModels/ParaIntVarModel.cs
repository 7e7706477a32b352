using System;
using System.Data;
using System.ComponentModel;
using DevBMSStudio.Common;

namespace DevBMSStudio.DataModels
{
    /// <summary>
    /// An integer parameter or calibration point: a register read like any analog channel, with a
    /// default value and a value to send back.
    /// </summary>
    [Serializable]
    public class ParaIntVarModel : DigitVarModel
    {
        private decimal varDefaultValue;
        private string ctrlType;

        public ParaIntVarModel()
        {
        }

        public ParaIntVarModel(DataRow dr) : base(dr)
        {
            CtrlType = Convert.ToString(dr["attribute"]);
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public decimal VarDefaultValue
        {
            get
            {
                return varDefaultValue;
            }
            set
            {
                varDefaultValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarDefaultValue"));
            }
        }

        /// <summary>
        /// 类型：Normal发送数值，其他发送触发字
        /// </summary>
        public string CtrlType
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
        /// The raw value to send: a temperature goes back to the device unit para, then the scale
        /// is taken off.
        /// </summary>
        public int ConvertBack(String para = null)
        {
            decimal value = VarValue;
            if (isTemperatureVar)
            {
                value = Temperature.Get(para, value, VarUnit);
            }
            return (int)Math.Round(value / VarScale);
        }
    }
}

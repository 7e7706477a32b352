/*
 * Models one numeric variable read from a device's byte stream, turns its raw bytes into a scaled
 * decimal, and keeps display text and alarm prompt state in step for bound views. A configuration
 * DataRow supplies address, caption, unit, scale, byte width, byte offset, signedness and flags;
 * setting the unit also decides whether the variable is handled as a temperature. UpdateValue
 * slices the variable's bytes from a received frame with GetObjectByIndex, then ConvertFill
 * reinterprets two-byte values as negative where the unit calls for it, multiplies by the scale,
 * applies temperature conversion and stores the result in VarValue. Writing VarValue cascades into
 * VarValueStr and VarValueStrUnit, while UpdateLinkStatus derives the prompt status string from
 * separate under and over flags.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using DevBMSStudio;
using DevBMSStudio.Common;
using DevBMSStudio.Properties;

namespace DevBMSStudio.DataModels
{
    [Serializable]
    public class DigitVarModel : INotifyPropertyChanged
    {
        private UInt16 rtuAddress;
        private string varName;
        private decimal varValue;
        private string varUnit;
        private decimal varScale;
        private int varByteNum;
        private int byteIndex;
        private bool hasSign;
        private string varDataType;
        private bool varIsDisplay;
        /// <summary>
        /// Written only through IsBalance, which UpdateLinkStatus sets when it receives the
        /// "Normal" state type.
        /// </summary>
        private bool isBalance;
        private bool inHistory;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// ADC通道
        /// True:温度
        /// False:电压
        /// </summary>
        public Boolean isTemperatureVar = false;
        /// <summary>
        /// Prompt控件情况
        /// True：ON
        /// False：OFF
        /// </summary>
        private Boolean isUnderON = false;
        /// <summary>
        /// Prompt控件情况
        /// True：ON
        /// False：OFF
        /// </summary>
        private Boolean isOverON = false;

        /// <summary>
        /// 控制连接状态
        /// </summary>
        private String varPromptStatus = "NormalOff";
        /// <summary>
        /// 输出连接状态
        /// </summary>
        private String varValueStr = "-";
        /// <summary>
        /// 输出单位连接状态
        /// </summary>
        private String varValueStrUnit = "-";

        /// <summary>
        /// ADC通道
        /// </summary>
        public DigitVarModel()
        {

        }

        /// <summary>
        /// ADC通道
        /// </summary>
        /// <param name="dr">ADC通道信息模型</param>
        public DigitVarModel(DataRow dr)
        {
            // The address cell is parsed as hexadecimal, so "0A" gives 10; non-hex text throws a
            // FormatException.
            RTUAddress = Convert.ToUInt16(dr["rtuAddress"].ToString(), 16);
            VarName = dr["caption_" + App.Language].ToString();
            // The VarUnit setter also sets isTemperatureVar from this text, so later conversions
            // in ConvertFill follow whichever unit the row names.
            VarUnit = dr["unit"].ToString();
            string scaleText = dr["scale"].ToString();
            // Finds the first comma, period, apostrophe or space so the scale text can be
            // rewritten to the decimal point chosen in settings before it is parsed.
            int separatorIndex = scaleText.IndexOfAny(new Char[] { ',', '.', '\'', ' ' });//check for any symbol
            // A separator at position 0 is left as is; otherwise every occurrence of that first
            // separator character is replaced, so with DefaultPoint set to '.' the text "0,01"
            // becomes "0.01".
            if (separatorIndex > 0)
            {
                scaleText = scaleText.Replace(scaleText[separatorIndex], Settings.Default.DefaultPoint);//Change according to selection
            }
            // Convert.ToDecimal reads the text with the current thread culture's number format.
            VarScale = Convert.ToDecimal(scaleText);
            VarByteNum = Convert.ToInt32(dr["byte"]);
            VarByteIndex = Convert.ToInt32(dr["byteIndex"]);
            // Flag columns are stored as numbers; only 1 means true, and any other value means
            // false.
            HasSign = Convert.ToInt32(dr["hasSign"]) == 1 ? true : false;
            InHistory = Convert.ToInt32(dr["inHistory"]) == 1 ? true : false;
            VarDataType = Convert.ToString(dr["datatype"]);
            VarIsDisplay = Convert.ToInt32(dr["isDisplay"]) == 1 ? true : false;
        }

        /// <summary>
        /// ADC更新prompt控件的值
        /// </summary>
        public void UpdateLinkStatus(string stateType, bool stateValue)
        {
            // "Normal" only sets IsBalance and leaves the prompt status untouched; "Under" sets
            // the under flag, and every other state type string sets the over flag.
            if (stateType == "Normal")
                IsBalance = stateValue;
            else
            {
                if (stateType == "Under")
                {
                    isUnderON = stateValue;
                }
                else
                {
                    isOverON = stateValue;
                }
                // The prompt status is recomputed from both flags with under taking precedence:
                // under on gives "UnderOn" whatever the over flag holds, over alone gives
                // "OverOn", and neither gives "NormalOn". Once any under or over update has
                // arrived, this method never sets the initial "NormalOff" again.
                if (isUnderON)
                {
                    VarPromptStatus = "UnderOn";
                }
                else
                {
                    if (isOverON)
                    {
                        VarPromptStatus = "OverOn";
                    }
                    else
                    {
                        VarPromptStatus = "NormalOn";
                    }
                }

            }
        }
        /// <summary>
        /// 温度变量数据处理
        /// </summary>
        /// <param name="rawValue">150-扣除设备有符号62</param>
        /// <param name="para">温度补偿参数</param>
        /// <returns>返回温度数值</returns>
        public decimal ConvertFill(long rawValue, String para = null)
        {
            // The raw value arrives as a long; UpdateValue widens the boxed short, ushort, sbyte,
            // byte, int or uint from GetObjectByIndex to it through its dynamic call.
            decimal ret;
            
            // Two-byte values from 0x8000 up are read as 16-bit two's complement only for current
            // ("A") or non-absolute temperature units. Negative inputs from signed widths are below
            // 0x8000, and wider values are whole, so both fall through unchanged.
            if (rawValue >= 0x8000 && VarByteNum <= 2)
            {

                // maybe negative number, check the varunit is temperature or current
                if (VarUnit == "A" || (isTemperatureVar&&DevBMSStudio.Common.Temperature.GetType(VarUnit) != DevBMSStudio.Common.Temperature.TmprType.AbsoluteTmpr))
                {
                    // transform complement to original code
                    // 补码反算原码  去掉符号位，减一取反加符号位
                    ret = (~((int)rawValue) + 1) & 0xFFFF;
                    // Example: raw 0xFFFE (65534) gives ~65534 + 1 = -65534, masked with 0xFFFF to
                    // 2, then negated to -2; with a scale of 0.1 and unit "A" the stored value
                    // becomes -0.2.
                    ret = -ret;

                }
                else
                {
                    ret = rawValue;    // keep the original value, such as MODBUS type [unsigned short]
                }
            }
            else
            {
                ret = rawValue;
            }
            // Scaling comes after sign handling, so the scale multiplies the signed count; a scale
            // of 0 yields 0 before any temperature step.
            ret *= VarScale;
            if (isTemperatureVar)
            {
                // For temperature units, the scaled value, the unit and the optional para string
                // go to Temperature.Get, and its result replaces the value.
                ret = Temperature.Get(VarUnit, ret, para);
            }
            // Storing through the property rather than the field raises the VarValue change event
            // and regenerates both display strings.
            VarValue = ret;
            return ret;
        }

        /// <summary>
        /// 设备地址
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
        /// 变量名称
        /// </summary>
        public string VarName
        {
            get
            {
                return varName;
            }
            set
            {
                varName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarName"));
            }
        }

        /// <summary>
        /// 变量名称带单位最终形式
        /// </summary>
        public string VarNameUnit
        {
            get
            {
                // Built on every read from the current name and unit, for example "Voltage(V)"; no
                // change event is raised for this property when either part changes.
                return string.Format("{0}({1})", VarName,VarUnit);
            }
        }

        /// <summary>
        /// 变量值
        /// </summary>
        public decimal VarValue
        {
            get
            {
                return varValue;
            }
            set
            {
                varValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarValue"));
                
                // The display text is regenerated from the current scale on each value write, and
                // the VarValueStr setter in turn rebuilds VarValueStrUnit.
                VarValueStr = BLLCommon.GeDataByScale(VarScale,value);
            }
        }
        /// <summary>
        /// 变量单位
        /// </summary>
        public string VarUnit
        {
            get
            {
                return varUnit;
            }
            set
            {
                varUnit = value;
                // Any unit that Temperature.GetType classifies as something other than NonTmpr
                // makes this a temperature variable, which turns on the Temperature.Get step in
                // ConvertFill and, for non-absolute units, the negative reading of two-byte
                // values.
                if (Temperature.GetType(varUnit) == DevBMSStudio.Common.Temperature.TmprType.NonTmpr)
                    isTemperatureVar = false;
                else
                    isTemperatureVar = true;
                OnPropertyChanged(new PropertyChangedEventArgs("VarUnit"));
                
            }
        }
        /// <summary>
        /// 变量刻度系数
        /// </summary>
        public decimal VarScale
        {
            get
            {
                return varScale;
            }
            set
            {
                varScale = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarScale"));
            }
        }
        /// <summary>
        /// 变量占用字节数
        /// </summary>
        public int VarByteNum
        {
            get
            {
                return varByteNum;
            }
            set
            {
                varByteNum = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarByteNum"));
            }
        }

        /// <summary>
        /// Prompt控件状态
        /// </summary>
        public string VarPromptStatus
        {
            get
            {
                return varPromptStatus;
            }
            set
            {
                varPromptStatus = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarPromptStatus"));
            }
        }

        /// <summary>
        /// 变量索引(接受数据流中的索引)
        /// </summary>
        public int VarByteIndex
        {
            get
            {
                return byteIndex;
            }
            set
            {
                byteIndex = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarByteIndex"));
            }
        }
        /// <summary>
        /// 是否有符号
        /// True:有符号
        /// False:无符号
        /// </summary>
        public bool HasSign
        {
            get
            {
                return hasSign;
            }
            set
            {
                hasSign = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HasSign"));
            }
        }
        /// <summary>
        /// 变量数据类型（未使用）
        /// </summary>
        public string VarDataType
        {
            get
            {
                return varDataType;
            }
            set
            {
                varDataType = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarDataType"));
            }
        }
        /// <summary>
        /// 变量是否需要VIEW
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
        /// 根据数据类型返回数据值
        /// </summary>
        /// <param name="arrData">字节数据</param>
        private object GetObjectByIndex(List<byte> arrData)
        {
            // Copies VarByteNum bytes starting at VarByteIndex; GetRange throws ArgumentException
            // when the frame is too short for that span. The first byte is treated as most
            // significant, so on a little-endian machine the copy is reversed before BitConverter
            // reads it: bytes 0x01 0x02 become 0x02 0x01 and decode as 0x0102 = 258.
            byte[] temp = arrData.GetRange(VarByteIndex, varByteNum).ToArray();
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
            }
            // Widths of 1, 2 and 4 bytes honour HasSign; a width of 3 is handled separately below,
            // and any other width decodes to 0.
            if (VarByteNum == 2)
            {
                if (HasSign)
                {
                    return BitConverter.ToInt16(temp, 0);
                }
                else
                {
                    return BitConverter.ToUInt16(temp, 0);
                }
            }
            else if (VarByteNum == 1)
            {
                if (HasSign)
                {
                    return (sbyte)temp[0];
                }
                else
                {
                    return temp[0];
                }
            }
            else if (VarByteNum == 3)
            {
                // Three-byte values are assembled straight from the frame with the first byte
                // highest, ignore HasSign and are never negative; for example 0x01 0x00 0x02 gives
                // 65538.
                return arrData[VarByteIndex] << 16 | arrData[VarByteIndex + 1] << 8 | arrData[VarByteIndex + 2];
            }
            else if (VarByteNum == 4)
            {
                if (HasSign)
                {
                    return BitConverter.ToInt32(temp, 0);
                }
                else
                {
                    return BitConverter.ToUInt32(temp, 0);
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// 更新基本数据类型的数据量
        /// </summary>
        public void UpdateValue(List<byte> arrData, String para = null)
        {
            //整理当前变量的字节列表
            ConvertFill((dynamic)GetObjectByIndex(arrData), para);
        }

        /// <summary>
        /// 应用不平衡值
        /// </summary>
        public bool IsBalance
        {
            get
            {
                return isBalance;
            }
            set
            {
                isBalance = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsBalance"));
            }
        }
        /// <summary>
        /// ADC是否发布到信息栏
        /// True：发布
        /// False：不发布
        /// </summary>
        public bool InHistory
        {
            get
            {
                return inHistory;
            }
            set
            {
                inHistory = value;
                OnPropertyChanged(new PropertyChangedEventArgs("InHistory"));
            }
        }

        /// <summary>
        /// 变量值字符串
        /// </summary>
        public string VarValueStr
        {
            get
            {
                return varValueStr;
            }
            set
            {
                varValueStr = value;
                // The unit string is rebuilt only here, from the current unit text, so a changed
                // unit shows up in it at the next value update.
                VarValueStrUnit = value +" "+ varUnit;
                OnPropertyChanged(new PropertyChangedEventArgs("VarValueStr"));
            }
        }

        /// <summary>
        /// 变量值单位字符串
        /// </summary>
        public string VarValueStrUnit
        {
            get
            {
                return varValueStrUnit;
            }
            set
            {
                varValueStrUnit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VarValueStrUnit"));
            }
        }


        


    }
}

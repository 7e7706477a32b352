/*
 * Plain data holders describing blocks of a protocol layout: one for a run of state bytes with a
 * signal type, one for a group of meters with a meter type, count and starting position. Their
 * fields are public and raise no change notifications, so readers see whatever was last assigned.
 */
using DevExpress.Mvvm;
using DevBMSStudio;
using DevBMSStudio.Properties;

namespace DevBMSStudio.DataModels
{
    /// <summary>
    /// 协议中的状态变量块
    /// </summary>
    public class ProtoclStateBlock
    {
        public string Name;
        public bool NumFieldEnable;
        public int ByteNum;
        /// <summary>
        /// Neither constructor sets this field, so it stays 0 unless assigned directly.
        /// </summary>
        public int ByteNumAdjust;
        public string SignalType;

        public ProtoclStateBlock()
        {

        }

        public ProtoclStateBlock(string name, bool numFieldEnable, int byteNum, string signalType)
        {
            Name = name;
            NumFieldEnable = numFieldEnable;
            ByteNum = byteNum;
            SignalType = signalType;
        }
    }
    /// <summary>
    /// 协议中的转表变量块
    /// </summary>
    public class ProtoclMeterBlock
    {
        public string Name;
        public bool NumFieldEnable;
        public int MeterNum;
        public string MeterType;
        public int MeterStart;

        public ProtoclMeterBlock()
        {

        }

        public ProtoclMeterBlock(string name, bool numFieldEnable, int meterNum, string meterType, int meterStart)
        {
            Name = name;
            NumFieldEnable = numFieldEnable;
            MeterNum = meterNum;
            MeterType = meterType;
            MeterStart = meterStart;
        }

    }
}

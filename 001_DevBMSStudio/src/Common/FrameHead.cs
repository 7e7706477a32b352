using DevBMSStudio.DataBLL;

namespace DevBMSStudio.Common
{
    /// <summary>
    /// The PIA summary registers the ABU monitor shows.
    /// </summary>
    public enum FrameHead : ushort
    {
        CarData = MainRTUAddress.TotalV_Addr,
        CarCurrent = MainRTUAddress.TotalCurrent_Addr,
        CarRemainCapacity = MainRTUAddress.RemainCapa_Addr,
        CarTemperatureMax = MainRTUAddress.MaxCellTemp_Addr,
        CarTemperatureMin = MainRTUAddress.MinCellTemp_Addr
    }
}

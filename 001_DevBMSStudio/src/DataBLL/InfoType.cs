/*
 * Nine tags whose names match the RTUStartAddr blocks used by the frame builders.
 */
namespace DevBMSStudio.DataBLL
{
    public enum InfoType
    {
        PIA, PIB, PIC, SPA, SFA, SCA, HIA,VIA,PCT
    }

   
}

/*
 * Names of web service contract types as strings, one per constant.
 */
namespace HFM.Data
{
    public static class HfmContractNames
    {
        public const string Hfm11121 = "HFMWebService.IGalveRiaWebService";
        public const string Hfm11123 = "HFM11123WebService.IGalveRiaWebService";
        public const string Hfm11124 = "Hfm11124WebService.HfmWebService";
    }
}

/*
 * Carries a new and an old data adaptor type string.
 */
namespace Data
{
    public class ShowDataAdaptorDialogParameter
    {
        public string NewAdaptorType { get; set; }
        public string OldAdaptorType { get; set; }
    }
}

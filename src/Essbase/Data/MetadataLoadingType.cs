/*
 * Names the metadata loading choices, from none to a full reload.
 */
namespace Essbase.Data
{
	public enum MetadataLoadingType
	{
		None,

		LoadFingerPrintMatched,

		ReloadFingerPrintMatched,

		Reload
    }
}

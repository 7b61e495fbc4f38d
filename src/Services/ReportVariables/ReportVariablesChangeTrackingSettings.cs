/*
 * Holds a settable flag that says whether report-variable change tracking is suppressed.
 */
namespace Services.ReportVariables
{
	internal sealed class ReportVariablesChangeTrackingSettings : IReportVariablesChangeTrackingSettings
	{
		public bool IsChangeTrackingSuppressed
		{
			get;
			set;
		}
	}
}

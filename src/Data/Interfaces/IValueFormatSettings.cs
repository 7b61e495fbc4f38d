/*
 * Change-tracking format settings: a transformation rule and an unsigned decimals count, copyable
 * from another instance or cloned.
 */
namespace Data.Interfaces
{
	using Common.ViewModelInfrastructure;

    public interface IValueFormatSettings : IChangeTrackingViewModel
	{
		IXbrlTransformationRule TransformationRule { get; set; }
		uint                    SignificantDecimals { get; set; }

		void InjectFrom(IValueFormatSettings valueFormatSettings);
		object Clone();
    }
}

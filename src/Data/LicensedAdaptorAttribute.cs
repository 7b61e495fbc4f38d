using System;

namespace Data
{
	/// <summary>
	/// Attribute used to deployment script to check that an external dll is a DataAdaptor rather than a plain lib.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class LicensedAdaptorAttribute : Attribute
	{
		/// <summary>
		/// Marker only; it carries no data.
		/// </summary>
		public LicensedAdaptorAttribute()
		{
		}
	}
}

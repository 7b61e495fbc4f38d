/*
 * Constant set with no dimension list: Dimensions throws, so ConfigurationPaths and
 * ConfigurationLabels throw as well.
 */
namespace HFM.Constants
{
	using System;

	public class CommonHFMConstants : HFMConstantsBase<CommonHFMConstants>
	{
		#region Public Properties

		public override string[] Dimensions
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		#endregion
	}
}

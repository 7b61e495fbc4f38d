/*
 * Resolves each Essbase limit and timeout on every property read. A user-scoped setting wins when
 * it differs from its type's default. Otherwise the value comes from the app settings section.
 */
using System;
using static Services.Application.Contracts.Constants;
using Common;
using Essbase.Properties;
using Services.Contracts;

namespace Essbase.ConfigureParameters
{
	internal sealed class EssbaseConfigurationProvider : IEssbaseConfigurationProvider
	{
		public int DimensionMembersLimit => GetSetting(Essbase.Properties.Settings.Default.EssbaseDimensionMembersLimit, CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DimensionMembersLimit);

		public int DimensionMembersPerRequest => GetSetting(Essbase.Properties.Settings.Default.EssbaseDimensionMembersPerRequest, CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DimensionMembersPerRequest);

		public int QueryResultLimit => GetSetting(Essbase.Properties.Settings.Default.EssbaseQueryResultLimit, CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.QueryResultLimit);

		public TimeSpan QueryServiceTimeout => GetSetting(Essbase.Properties.Settings.Default.EssbaseQueryServiceTimeout, CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.QueryServiceTimeout);

		public TimeSpan DatasourceServiceTimeout => GetSetting(Essbase.Properties.Settings.Default.EssbaseDatasourceServiceTimeout, CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DatasourceServiceTimeout);

		public TimeSpan AdminServiceTimeout => GetSetting(Essbase.Properties.Settings.Default.EssbaseAdminServiceTimeout, CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.AdminServiceTimeout);

		/// <summary>
		/// With a user value of 0 and an app value of 1000, this returns 1000. A TimeSpan.Zero user
		/// timeout likewise yields the app timeout.
		/// </summary>
		private static T GetSetting<T>(T userSetting, T appSetting)
		{
			if (!Equals(userSetting, default(T)))
			{
				return userSetting;
			}
			return appSetting;
		}
	}
}

/*
 * Keeps editable copies of the Essbase limits and service timeouts for a confirmation dialog. It
 * seeds them from the configuration provider, with timeouts shown as whole minutes. On confirm,
 * each value is compared with its app-settings default: a value equal to the default is stored in
 * user settings as zero or TimeSpan.Zero, and any other value is stored as entered. The settings
 * are then saved. EssbaseConfigurationProvider treats a zero value as unset and falls back to the
 * app setting, so an unchanged value keeps following the app default.
 */
using System;
using static Services.Application.Contracts.Constants;
using Common;
using Common.Interaction;
using Essbase.Properties;
using GalaSoft.MvvmLight.CommandWpf;

namespace Essbase.ConfigureParameters
{
	internal sealed class ConfigureParametersDialogViewModel : ConfirmationDialogViewModelBase
	{
		private int _dimensionMembersLimit;

		private int _dimensionMembersPerRequest;

		private int _queryResultLimit;

		private int _datasourceServiceTimeout;

		private int _queryServiceTimeout;

		private int _adminServiceTimeout;

		public ConfigureParametersDialogViewModel(IEssbaseConfigurationProvider configurationProvider)
		{
			this._dimensionMembersLimit = configurationProvider.DimensionMembersLimit;
			this._dimensionMembersPerRequest = configurationProvider.DimensionMembersPerRequest;
			this._queryResultLimit = configurationProvider.QueryResultLimit;

			// The cast drops fractional minutes, so a 90-second timeout shows as 1.
			this._adminServiceTimeout = (int)configurationProvider.AdminServiceTimeout.TotalMinutes;
			this._datasourceServiceTimeout = (int)configurationProvider.DatasourceServiceTimeout.TotalMinutes;
			this._queryServiceTimeout = (int)configurationProvider.QueryServiceTimeout.TotalMinutes;
		}

		public int DimensionMembersLimit
		{
			get { return this._dimensionMembersLimit; }
			set { this.SetValue(ref this._dimensionMembersLimit, value); }
		}

		public int DimensionMembersPerRequest
		{
			get { return this._dimensionMembersPerRequest; }
			set { this.SetValue(ref this._dimensionMembersPerRequest, value); }
		}

		public int QueryResultLimit
		{
			get { return this._queryResultLimit; }
			set { this.SetValue(ref this._queryResultLimit, value); }
		}

		public int AdminServiceTimeout
		{
			get { return this._adminServiceTimeout; }
			set { this.SetValue(ref this._adminServiceTimeout, value); }
		}

		public int DatasourceServiceTimeout
		{
			get { return this._datasourceServiceTimeout; }
			set { this.SetValue(ref this._datasourceServiceTimeout, value); }
		}

		public int QueryServiceTimeout
		{
			get { return this._queryServiceTimeout; }
			set { this.SetValue(ref this._queryServiceTimeout, value); }
		}

		/// <summary>
		/// Minutes are turned back into TimeSpan values before comparing, so a seeded 1-minute
		/// value compares against the full app TimeSpan, not the truncated one.
		/// </summary>
		protected override void DoConfirm()
		{
			Settings.Default.EssbaseDimensionMembersLimit = GetSetting(
				                                                this.DimensionMembersLimit,
				                                                CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DimensionMembersLimit);

			Settings.Default.EssbaseDimensionMembersPerRequest = GetSetting(
                this.DimensionMembersPerRequest,
                CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DimensionMembersPerRequest);

			Settings.Default.EssbaseQueryResultLimit = GetSetting(
                this.QueryResultLimit,
                CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.QueryResultLimit);


            Settings.Default.EssbaseAdminServiceTimeout = GetSetting(
                TimeSpan.FromMinutes(this.AdminServiceTimeout), 
                CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.AdminServiceTimeout);

            Settings.Default.EssbaseDatasourceServiceTimeout = GetSetting(
                TimeSpan.FromMinutes(this.DatasourceServiceTimeout), 
                CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DatasourceServiceTimeout);

            Settings.Default.EssbaseQueryServiceTimeout = GetSetting(
                TimeSpan.FromMinutes(this.QueryServiceTimeout), 
                CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.QueryServiceTimeout);

            // Persists the user settings before the base confirmation logic runs.
            Settings.Default.Save();

			base.DoConfirm();
		}

		/// <summary>
		/// Returns default(T) when the edited value equals the app value. For example, an app limit
		/// of 500 with 500 entered stores 0, and 700 entered stores 700. An entered 0 is also
		/// stored as 0 and later reads back as the app value.
		/// </summary>
		private static T GetSetting<T>(T currentValue, T appValue)
		{
			if (!Equals(currentValue, appValue))
			{
				return currentValue;
			}

			return default(T);
		}
	}
}

namespace Services.Serialization.Properties
{
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.Resources;

	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	public class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("Services.Serialization.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		public static string DateIsNotInValidaFormatException
		{
			get { return ResourceManager.GetString("DateIsNotInValidaFormatException", resourceCulture); }
		}

		public static string FailedToLoadTaxonomies
		{
			get { return ResourceManager.GetString("FailedToLoadTaxonomies", resourceCulture); }
		}

		public static string LoadTaxonomyPackageButton
		{
			get { return ResourceManager.GetString("LoadTaxonomyPackageButton", resourceCulture); }
		}

		public static string LoadTaxonomyPackageResultCommentColumn
		{
			get { return ResourceManager.GetString("LoadTaxonomyPackageResultCommentColumn", resourceCulture); }
		}

		public static string LoadTaxonomyPackageResultResultColumn
		{
			get { return ResourceManager.GetString("LoadTaxonomyPackageResultResultColumn", resourceCulture); }
		}

		public static string LoadTaxonomyPackageResultTaxonomyColumn
		{
			get { return ResourceManager.GetString("LoadTaxonomyPackageResultTaxonomyColumn", resourceCulture); }
		}

		public static string LoadTaxonomyPackageResultTitle
		{
			get { return ResourceManager.GetString("LoadTaxonomyPackageResultTitle", resourceCulture); }
		}

		public static string TableSettingsHeaderTextAbsoluteString
		{
			get { return ResourceManager.GetString("TableSettingsHeaderTextAbsoluteString", resourceCulture); }
		}

		public static string TableSettingsHeaderTextMillionsString
		{
			get { return ResourceManager.GetString("TableSettingsHeaderTextMillionsString", resourceCulture); }
		}

		public static string TableSettingsHeaderTextNoteString
		{
			get { return ResourceManager.GetString("TableSettingsHeaderTextNoteString", resourceCulture); }
		}

		public static string TableSettingsHeaderTextShortScaleBillions
		{
			get { return ResourceManager.GetString("TableSettingsHeaderTextShortScaleBillions", resourceCulture); }
		}

		public static string TableSettingsHeaderTextShortScaleTrillions
		{
			get { return ResourceManager.GetString("TableSettingsHeaderTextShortScaleTrillions", resourceCulture); }
		}

		public static string TaxonomyRegisterAdded
		{
			get { return ResourceManager.GetString("TaxonomyRegisterAdded", resourceCulture); }
		}

		public static string TaxonomyRegisterCloseDocumentWarning
		{
			get { return ResourceManager.GetString("TaxonomyRegisterCloseDocumentWarning", resourceCulture); }
		}

		public static string TaxonomyRegisterExist
		{
			get { return ResourceManager.GetString("TaxonomyRegisterExist", resourceCulture); }
		}

		public static string TaxonomyRegisterFailed
		{
			get { return ResourceManager.GetString("TaxonomyRegisterFailed", resourceCulture); }
		}

		public static string TaxonomyRegisterInvalidPackage
		{
			get { return ResourceManager.GetString("TaxonomyRegisterInvalidPackage", resourceCulture); }
		}

		public static string TaxonomyRegisterMustRestartMessage
		{
			get { return ResourceManager.GetString("TaxonomyRegisterMustRestartMessage", resourceCulture); }
		}

		public static string TaxonomyRegisterRejected
		{
			get { return ResourceManager.GetString("TaxonomyRegisterRejected", resourceCulture); }
		}

		public static string TaxonomyRegisterUpdated
		{
			get { return ResourceManager.GetString("TaxonomyRegisterUpdated", resourceCulture); }
		}

		public static string TaxonomySetCorrupted
		{
			get { return ResourceManager.GetString("TaxonomySetCorrupted", resourceCulture); }
		}

		public static string UnsupportedGalveRiaDocumentFormatMessage
		{
			get { return ResourceManager.GetString("UnsupportedGalveRiaDocumentFormatMessage", resourceCulture); }
		}
	}
}

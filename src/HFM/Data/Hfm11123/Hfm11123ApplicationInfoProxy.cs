using EnsureThat;
using HFM.Data.Interfaces;

namespace HFM.Data.Hfm11123
{
	internal sealed class Hfm11123ApplicationInfoProxy : IHfmApplicationInfo
	{
		public Hfm11123ApplicationInfoProxy(GalveRia.HFMDataAdaptor.HFM11123WebService.HFMApplicationInfo instance)
		{
			Ensure.That(instance, nameof(instance)).IsNotNull();
			ApplicationName = instance.ApplicationName;
		}

		public string ApplicationName { get; }
	}
}

/*
 * Holds the four POV default values (Scenario, View, IC and Origin) as change-notifying
 * properties. Callers can read or write them by OneStreamDimension, and IsEmpty reports whether
 * none of them is set.
 */
using System.Linq;
using Common.ViewModelInfrastructure;
using OneStream.Models;

namespace OneStream.DataConnectionEditor
{
	/// <summary>
	/// View model for editing <see cref="OneStreamDataConnection"/>'s POV <c>Scenario</c>, <c>View</c>,
	/// <c>IC</c>, and <c>Origin</c> defaults using the OneStream API.
	/// </summary>
	internal sealed class PovDefaultsViewModel : ViewModel
	{
		private string _scenario;
		private string _view;
		private string _ic;
		private string _origin;

		public string Scenario
		{
			get { return _scenario; }
			set { SetValue(ref _scenario, value); }
		}

		public string View
		{
			get { return _view; }
			set { SetValue(ref _view, value); }
		}

		public string IC
		{
			get { return _ic; }
			set { SetValue(ref _ic, value); }
		}

		public string Origin
		{
			get { return _origin; }
			set { SetValue(ref _origin, value); }
		}

		public void Clear()
		{
			// Clears through the setters, not the fields, so each reset goes through SetValue like
			// any other change.
			Scenario = null;
			View = null;
			IC = null;
			Origin = null;
		}

		public string Get(OneStreamDimension dimension)
		{
			if (dimension == OneStreamDimension.View) return View;
			if (dimension == OneStreamDimension.IC) return IC;
			if (dimension == OneStreamDimension.Scenario) return Scenario;
			// Any dimension other than View, IC or Scenario falls through to Origin, so
			// Get(OneStreamDimension.Account) returns the Origin value. Set behaves the same way.
			return Origin;
		}

		public void Set(OneStreamDimension dimension, string value)
		{
			if (dimension == OneStreamDimension.View) View = value;
			else if (dimension == OneStreamDimension.IC) IC = value;
			else if (dimension == OneStreamDimension.Scenario) Scenario = value;
			else Origin = value;
		}

		/// <summary>
		/// True only when each of the four POV dimensions is null or empty; a single whitespace
		/// value counts as set.
		/// </summary>
		public bool IsEmpty() => OneStreamDimension.PovDimensions.All(d => string.IsNullOrEmpty(Get(d)));
	}
}

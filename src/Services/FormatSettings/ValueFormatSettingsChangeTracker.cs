/*
 * Registers SignificantDecimals as the only tracked property of ValueFormatSettings; no other
 * property is registered here.
 */
using System.Linq.Expressions;
using Common.ViewModelInfrastructure;

namespace Services.FormatSettings {
    internal sealed class ValueFormatSettingsChangeTracker : PropertyChangeTrackerBase<ValueFormatSettings> {
        public ValueFormatSettingsChangeTracker() {
            TrackProperty(valueFormatSettings => valueFormatSettings.SignificantDecimals);
        }
    }
}

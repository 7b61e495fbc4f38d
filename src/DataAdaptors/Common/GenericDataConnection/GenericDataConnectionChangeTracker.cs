/*
 * Registers Name, Status and the Configuration dictionary as the tracked properties of a
 * GenericDataConnection. No other property, such as ConnectionType or TimeStamp, is registered
 * here.
 */
using System.Linq.Expressions;
using Common;
using Common.Collections;
using Common.Enums;
using Common.ViewModelInfrastructure;

namespace DataAdaptors.Common.GenericDataConnection
{
    public class GenericDataConnectionChangeTracker : PropertyChangeTrackerBase<GenericDataConnection>
    {
        public GenericDataConnectionChangeTracker()
        {
            TrackProperty((GenericDataConnection connection) => connection.Name);
            TrackProperty((GenericDataConnection connection) => connection.Status);
            TrackProperty((GenericDataConnection connection) => connection.Configuration);
        }
    }
}

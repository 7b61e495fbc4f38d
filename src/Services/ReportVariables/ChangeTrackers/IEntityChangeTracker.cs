using Data;

namespace Services.ReportVariables.ChangeTrackers
{
    /// <summary>
    /// Tracks an entity's default flag, identifier and name.
    /// </summary>
    internal interface IEntityChangeTracker : IGenericChangeTracker<XbrlEntity>
    {
    }
}

using Common.ServiceInfrastructure;

namespace Services.Contracts.TaxonomyMigration
{
    /// <summary>
    /// Updates or migrates the current document's taxonomy.
    /// </summary>
    public interface ITaxonomyMigrationCommandHandler : ICommandHandlerAsync<TaxonomyMigrationCommand>
    {
    }
}

/*
 * Builds placeholder IGenericDataObject instances from a PlaceholderObjectContext in three
 * variants: with a default value, an empty value or a random value.
 */
using Data;

namespace Services.Contracts
{
    public interface IPlaceholderObjectCreationService
    {
        IGenericDataObject GetPlaceholderObjectWithDefaultValue(PlaceholderObjectContext context);

        IGenericDataObject GetPlaceholderObjectWithEmptyValue(PlaceholderObjectContext context);

        IGenericDataObject GetPlaceholderObjectWithRandomValue(PlaceholderObjectContext context);
    }
}

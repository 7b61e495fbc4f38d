/*
 * Contract for loading calculations from source XML for the entry point with the given ID.
 */
namespace Calculations {
    using Common.Services;

    internal interface ICalculationsLoader {
        void LoadCalculations(string sourceXml, string entryPointId);
    }
}

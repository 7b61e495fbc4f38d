/*
 * Declares a single query that supplies a read-only collection of currencies.
 */
using System.Collections.Generic;
using Data;
using Data.Enums;

namespace DocumentCreationInfrastructure.Contracts
{
    public interface IDefaultValuesService
    {
        IReadOnlyCollection<CustomCurrency> GetCurrencies();
    }
}

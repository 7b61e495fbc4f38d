/*
 * Exposes a sequence of WPF resource dictionaries for data adaptor configuration.
 */
using System.Collections.Generic;
using System.Windows;

namespace GalveRia.DataAdaptorConfiguration;

internal interface IDataAdaptorResourceDictionariesContainer
{
    IEnumerable<ResourceDictionary> ResourceDictionaries { get; }
}

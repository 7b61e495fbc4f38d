/*
 * Declares the application and user binding kinds and a named, cloneable binding contract.
 */
using System;
using Prism.Mvvm;

namespace DataAdaptors.Common.Bindings
{
    public enum DataAdaptorBindingType
    {
        Application,
        User
    }

    public interface IDataAdaptorBinding : ICloneable
    {
        string Name { get; }

        DataAdaptorBindingType Type { get; set; }
    }
}

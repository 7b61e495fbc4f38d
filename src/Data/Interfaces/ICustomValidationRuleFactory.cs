using Common;

using System;
using System.Xml.Linq;

namespace Data.Interfaces
{
    /// <summary>
    /// Supports factory functions to create the custom validation rule view model objects
    /// </summary>
    public interface ICustomValidationRuleFactory : IFactory<ICustomValidationRuleViewModel>
    {
        /// <summary>
        /// Creates a custom validation rule view model instance with a default id
        /// </summary>
        /// <returns></returns>
        ICustomValidationRuleViewModel Create();

        /// <summary>
        /// Creates a custom validation rule view model instance with provided guid id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ICustomValidationRuleViewModel Create(Guid id);

        /// <summary>
        /// Clones the custom validation rule view model instance with provided new id
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="newId"></param>
        /// <returns></returns>
        ICustomValidationRuleViewModel Clone(ICustomValidationRuleViewModel rule, Guid newId);

        /// <summary>
        /// Creates the xml representation of the custom validation rule view model instance
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        XElement ToXml(ICustomValidationRuleViewModel rule);

        /// <summary>
        /// Creates a custom validation rule view model instance from its xml representation
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        ICustomValidationRuleViewModel FromXml(string xml);
    }
}

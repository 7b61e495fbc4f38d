/*
 * Validates a data object against a connection and collects one error message per failing mapped
 * dimension in DimensionErrors. The object is valid only if it has a connection id and no
 * dimension reports an error. A dimension fails if its path or label is unmapped, or if its member
 * cannot be found in the non-static dimension's cache.
 */
using Data;
using DataAdaptors.Common.GenericDataConnection;
using Essbase.Properties;

namespace Essbase.Services
{
    internal sealed class DataObjectValidator : IDataObjectValidator
    {      
        public DataAdaptorValidationResult GetValidationResult(IGenericDataObject completeDataObject, EssbaseDataConnection connection)
        {
            // The result starts valid only when a connection id is present. The dimension checks
            // still run without one, so all dimension errors are collected either way.
            var validationResult = new DataAdaptorValidationResult
            {
                IsValid = !string.IsNullOrEmpty(GenericDataConnection.GetConnectionId(completeDataObject))
            };
                       
            foreach (var uniqueName in connection.DimensionMappings.UniqueNames)
            {
                var povValidationResult = TryGetValidationError(completeDataObject, uniqueName, connection);

                if (povValidationResult != null)
                {
                    validationResult.DimensionErrors.Add(povValidationResult);
                    validationResult.IsValid = false;
                  
                }
              
            }
            return validationResult;
        }

        /// <summary>
        /// Returns a formatted error message for the dimension, or null when it passes.
        /// </summary>
        private string TryGetValidationError(IGenericDataObject completeDataObject, string povUniqName, EssbaseDataConnection connection)
        {
            var path = connection.GetPathFromDataObjectConfig(povUniqName, completeDataObject, connection.DimensionMappings);
            var label = connection.GetLabelFromDataObjectConfig(povUniqName, completeDataObject, connection.DimensionMappings);

            // Both path and label are required; whitespace-only values count as unmapped.
            if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(label))
            {
                // customer did not map it
                return string.Format(Resources.EssbaseDataConnectionCustomMemberNotDefined, povUniqName);
            }

            var povDimension = connection.DimensionsCache.GetByUniqueName(povUniqName);


            // A static dimension passes once it is mapped, with no member lookup.
            if (povDimension.IsStaticDimension)
            {
                return null;
            }

            // When the connection allows duplicate member names, the member is looked up by its
            // full path. Otherwise only the name taken from the path is looked up by display name.
            if (connection.DoesAllowDuplicateMemberNames)
            {
                if (!povDimension.HasMember(path))
                {
                    return string.Format(Resources.MemberNotFoundByPathError, path);
                }
            }
            else
            {
                var name = EssbaseHelper.GetMemberNameFromPath(path);

                if (povDimension.TryFindByDisplayName(name) == null)
                {
                    return string.Format(Resources.MemberNotFoundByNameError, name);
                }
            }

            return null;

        }
        
    }
}

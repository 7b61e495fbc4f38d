/*
 * Turns each Entity child of the saved element into an XbrlEntity and appends it to the document
 * in source order. Uid, Name, Id and IsDefault are required on every entity, and IsDefault must
 * hold true or false. Country and scheme are optional, and each is built only when both of its
 * attributes are present.
 */
using System.Xml;

using Data;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers
{
    internal sealed class EntitiesReader : RatDocumentReaderBase
    {
        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            foreach (var entity in ReadElement(xmlReader).Elements("Entity"))
            { 
                var currentEntity = new XbrlEntity(entity.Attribute("Uid").Value)
                {
                    Name = entity.Attribute("Name").Value,
                    EntityIdentifier = entity.Attribute("Id").Value,
                    IsDefault = bool.Parse(entity.Attribute("IsDefault").Value)
                };

                // Both attributes are needed; either one alone leaves CountryOfIncorporation
                // unset.
                if (entity.Attribute("CountryName") != null && entity.Attribute("Code") != null)
                {
                    currentEntity.CountryOfIncorporation = new Country
                    {
                        Name = entity.Attribute("CountryName").Value,
                        Code = entity.Attribute("Code").Value
                    };
                }

                // Pattern and error message default to empty and are kept only if a scheme is
                // built below. Without both scheme attributes they are discarded.
                var validationPattern = string.Empty;
                var validationErrorMessage = string.Empty;

                if (entity.Attribute("pattern") != null)
                {
                    validationPattern = entity.Attribute("pattern").Value;
                }

                if (entity.Attribute("errorMessage") != null)
                {
                    validationErrorMessage = entity.Attribute("errorMessage").Value;
                }

                if (entity.Attribute("SchemeDescription") != null && entity.Attribute("SchemeUri") != null)
                {
                    currentEntity.Scheme = new EntityScheme
                    {
                        SchemeDescription = entity.Attribute("SchemeDescription").Value,
                        SchemeUri = entity.Attribute("SchemeUri").Value,
                        Pattern = validationPattern,
                        ErrorMessage = validationErrorMessage
                    };
                }

                document.Entities.Add(currentEntity);
            }
        }
    }
}

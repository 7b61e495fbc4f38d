/*
 * Immutable name-and-description pair whose values are fixed by the constructor and exposed
 * through get-only properties.
 */
using System;
using Data.Enums;

namespace DocumentCreationInfrastructure.Contracts.Models
{
    public class Domain
    {
        public Domain(
            String name,
            String description)
        {
            Name = name;
            Description = description;
        }

        public String Name { get; }

        public String Description { get; }
    }
}

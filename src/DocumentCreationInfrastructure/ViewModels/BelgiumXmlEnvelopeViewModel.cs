/*
 * Concrete envelope form with one domain whose code and label are both INS, four identifier types,
 * and ToValue fixed to NBB, which ToModel writes into every envelope built from this form.
 */
using System.Collections.Generic;
using DocumentCreationInfrastructure.Contracts.Models;

namespace DocumentCreationInfrastructure.ViewModels
{
    public sealed class BelgiumXmlEnvelopeViewModel : XmlEnvelopeViewModel
    {
        /// <inheritdoc />
        public override IReadOnlyCollection<Domain> Domains { get; } = new[]
        {
            new Domain("INS", "INS")
        };

        /// <inheritdoc />
        public override IReadOnlyCollection<string> IdentifierTypes { get; } = new[]
        {
            "KBO",
            "CODE",
            "BIC",
            "LEI"
        };

        /// <inheritdoc />
        public override string ToValue { get; } = "NBB";
    }
}

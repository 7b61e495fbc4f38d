/*
 * Concrete envelope form offering eight domains, five banking and three insurance, each built from
 * a three-letter code and a label that repeats the code in parentheses, plus two identifier types.
 * ToValue is fixed to BDF, which ToModel writes into every envelope produced from this form.
 */
using System.Collections.Generic;
using DocumentCreationInfrastructure.Contracts.Models;

namespace DocumentCreationInfrastructure.ViewModels
{
    public sealed class FrenchXmlEnvelopeViewModel : XmlEnvelopeViewModel
    {
        /// <inheritdoc />
        public override IReadOnlyCollection<Domain> Domains { get; } = new[]
        {
            new Domain("BLC", "Banking - Money Laundering (BLC)"),
            new Domain("COR", "Banking - COREP (COR)"),
            new Domain("FIN", "Banking - FINREP (FIN)"),
            new Domain("SUR", "Banking - Surfi (SUR)"),
            new Domain("REU", "Banking - Remuneration (REU)"),
            new Domain("BLA", "Insurance - Money Laundering (BLA)"),
            new Domain("S2P", "Insurance - EIOPA Solvency II (S2P)"),
            new Domain("SNX", "Insurance - Taxonomie RAN (SNX)")
        };

        /// <inheritdoc />
        public override IReadOnlyCollection<string> IdentifierTypes { get; } = new[]
        {
            "CIB",
            "SIREN"
        };

        /// <inheritdoc />
        public override string ToValue { get; } = "BDF";
    }
}

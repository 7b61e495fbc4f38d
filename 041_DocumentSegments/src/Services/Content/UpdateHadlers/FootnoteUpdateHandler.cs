namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;

    using Data;
    using Data.Interfaces;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;

    using static System.String;

    /// <summary>
    /// Holds a footnote factory and implements the segment item update handler contract.
    /// </summary>
    internal sealed class FootnoteUpdateHandler : IRaSegmentItemContentUpdateHandler
    {
        private readonly IXbrlFootnoteFactory _xbrlFootnoteFactory;

        public FootnoteUpdateHandler(IXbrlFootnoteFactory xbrlFootnoteFactory)
        {
            EnsureArg.IsNotNull(xbrlFootnoteFactory, nameof(xbrlFootnoteFactory));

            _xbrlFootnoteFactory = xbrlFootnoteFactory;
        }
    }
}

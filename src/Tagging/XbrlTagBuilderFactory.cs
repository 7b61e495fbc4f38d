/*
 * Creates tag builders that share one validation service and one tag factory, using an id from the
 * caller or a generated one.
 */
using System;
using EnsureThat;
using Data.Interfaces;
using Services.Contracts.Validation;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class XbrlTagBuilderFactory : IXbrlTagBuilderFactory
    {
        private readonly IValidationService _validationService;
        private readonly IXbrlTagFactory _xbrlTagFactory;

        public XbrlTagBuilderFactory(IValidationService validationService, IXbrlTagFactory xbrlTagFactory)
        {
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(xbrlTagFactory, nameof(xbrlTagFactory)).IsNotNull();

            _validationService = validationService;
            _xbrlTagFactory = xbrlTagFactory;
        }

        /// <summary>
        /// Each call gets a fresh GUID string as its id, so builders created this way never share
        /// one.
        /// </summary>
        public IXbrlTagBuilder Create(bool isFixedFormatDocument)
        {
            return Create(Guid.NewGuid().ToString(), isFixedFormatDocument);
        }

        /// <summary>
        /// The id is passed through unchanged, so a caller that reuses an id gets builders with the
        /// same id.
        /// </summary>
        public IXbrlTagBuilder Create(string id, bool isFixedFormatDocument)
        {
            return new XbrlTagBuilder(id, isFixedFormatDocument, _validationService, _xbrlTagFactory);
        }
    }
}

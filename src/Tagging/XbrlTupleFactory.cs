/*
 * Clones a tuple into a new container with the same id, then copies same-named, same-typed
 * properties onto it with ValueInjecter.
 */
using EnsureThat;
using Common;
using Data;
using Data.Interfaces;
using Omu.ValueInjecter;
using TaxonomyData;


namespace Tagging
{
    internal sealed class XbrlTupleFactory : IXbrlTupleFactory
    {
        public IXbrlTuple Clone(IXbrlTuple tuple)
        {
            Ensure.That(tuple, nameof(tuple)).IsNotNull();

            var container = new XbrlTupleContainer(tuple.Id);
            container.InjectFrom(tuple);

            return container;
        }
    }
}

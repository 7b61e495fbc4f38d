/*
 * Owns a list of disposables and disposes them together, in list order. The items are copied into
 * a new list at construction, so later changes to the source sequence are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EnsureThat;

namespace Common
{
    public sealed class DisposableCollectionWrapper<T> : IDisposable
        where T : IDisposable
    {
        public DisposableCollectionWrapper(IEnumerable<T> items)
        {
            Ensure.That(items, nameof(items)).IsNotNull();

            this.Items = items.ToList().AsReadOnly();
        }

        public IReadOnlyList<T> Items { get; }

        public void Dispose()
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                this.Items[i].Dispose();
            }
        }
    }
}

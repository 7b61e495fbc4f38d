/*
 * Mutable holder of a suppression rule's id, name and order.
 */
using System;

namespace DocumentSegments.ViewModels
{
    internal sealed class SuppressionRuleViewModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }
    }
}

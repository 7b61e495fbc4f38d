/*
 * Orders tags by a single integer position, ascending. The non-generic CompareTo casts its
 * argument, so comparing with another type or with null throws.
 */
using System;

namespace GalveRia.TaggingInfrastructure
{
    public class SequentialTagOrder : IComparable<SequentialTagOrder>, IComparable
    {
        public SequentialTagOrder(int position)
        {
            Position = position;
        }

        public int Position { get; private set; }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo((SequentialTagOrder)obj);
        }

        public int CompareTo(SequentialTagOrder other)
        {
            return Position.CompareTo(other.Position);
        }
    }
}

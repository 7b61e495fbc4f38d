/*
 * Carries an inner exception under the Essbase base type and copies its message. A null inner
 * exception throws.
 */
using System;

namespace Essbase.Data.Exceptions
{
    public sealed class EssbaseCacheExpiredException : EssbaseException
    {
        public EssbaseCacheExpiredException(Exception inner)
            : base(inner.Message, inner)
        {
        }
    }
}

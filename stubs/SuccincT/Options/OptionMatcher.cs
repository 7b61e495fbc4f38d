// Stands in for SuccincT (not served by any registry here): option.Match().Some().Do(...)
// .None().Do(...) / .IgnoreElse() .Exec(), as the parts chain it.
using System;

namespace SuccincT.Options
{
    public sealed class OptionMatcher<T>
    {
        private readonly Option<T> _option;
        private Action<T> _onSome;
        private Action _onNone;
        private bool _ignoreElse;

        internal OptionMatcher(Option<T> option) => _option = option;

        public SomeMatcher Some() => new SomeMatcher(this);

        public NoneMatcher None() => new NoneMatcher(this);

        /// <summary>The cases not given do nothing, instead of throwing.</summary>
        public OptionMatcher<T> IgnoreElse()
        {
            _ignoreElse = true;
            return this;
        }

        /// <summary>Runs the case that fits; throws when no case fits and nothing was ignored.</summary>
        public void Exec()
        {
            if (_option.HasValue && _onSome != null)
                _onSome(_option.Value);
            else if (!_option.HasValue && _onNone != null)
                _onNone();
            else if (!_ignoreElse)
                throw new InvalidOperationException("No match action defined for " + _option);
        }

        public sealed class SomeMatcher
        {
            private readonly OptionMatcher<T> _matcher;

            internal SomeMatcher(OptionMatcher<T> matcher) => _matcher = matcher;

            public OptionMatcher<T> Do(Action<T> action)
            {
                _matcher._onSome = action;
                return _matcher;
            }
        }

        public sealed class NoneMatcher
        {
            private readonly OptionMatcher<T> _matcher;

            internal NoneMatcher(OptionMatcher<T> matcher) => _matcher = matcher;

            public OptionMatcher<T> Do(Action action)
            {
                _matcher._onNone = action;
                return _matcher;
            }
        }
    }
}

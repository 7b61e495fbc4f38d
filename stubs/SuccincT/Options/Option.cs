// Stands in for SuccincT (not served by any registry here): the optional value the parts pass
// around, with the members they call.
using System;
using System.Collections.Generic;

namespace SuccincT.Options
{
    public sealed class Option<T>
    {
        private static readonly Option<T> NoValue = new Option<T>(false, default);

        private readonly T _value;

        private Option(bool hasValue, T value)
        {
            HasValue = hasValue;
            _value = value;
        }

        public static Option<T> None() => NoValue;

        public static Option<T> Some(T value) => new Option<T>(true, value);

        /// <summary>A null reference becomes None.</summary>
        public static implicit operator Option<T>(T value) => value == null ? None() : Some(value);

        public bool HasValue { get; }

        public bool IsSome => HasValue;

        /// <summary>Throws InvalidOperationException when the option is None.</summary>
        public T Value => HasValue ? _value : throw new InvalidOperationException("Option has no value.");

        public OptionMatcher<T> Match() => new OptionMatcher<T>(this);

        public Option<TResult> Map<TResult>(Func<T, TResult> mapper) =>
            HasValue ? Option<TResult>.Some(mapper(_value)) : Option<TResult>.None();

        /// <summary>This option when it has a value, the other one otherwise.</summary>
        public Option<T> Or(Option<T> other) => HasValue ? this : other;

        public Option<T> Or(Func<Option<T>> getOther) => HasValue ? this : getOther();

        public override bool Equals(object obj) =>
            obj is Option<T> other && HasValue == other.HasValue && EqualityComparer<T>.Default.Equals(_value, other._value);

        public override int GetHashCode() => HasValue ? EqualityComparer<T>.Default.GetHashCode(_value) : 0;

        public override string ToString() => HasValue ? $"Some({_value})" : "None";
    }

    /// <summary>Option.None&lt;T&gt;().</summary>
    public static class Option
    {
        public static Option<T> None<T>() => Option<T>.None();
    }
}

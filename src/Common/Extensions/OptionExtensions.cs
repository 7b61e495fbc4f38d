/*
 * Extension methods over SuccincT's Option<T> that unwrap it, supply defaults, map it and branch
 * on whether it holds a value, plus parsers that turn strings into options. Each method tests
 * HasValue before reading Value, and calls only the delegate for the branch it chose, so fallbacks
 * run only when needed. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SuccincT.Options;

namespace Common.Extensions {
    public static class OptionExtensions {
        /// <summary>
        /// Only for reference types, since None has to become null.
        /// </summary>
        public static T AsValue<T>(this Option<T> option) where T : class => option.HasValue ? option.Value : null;

        public static Option<T> Some<T>(this T value) => Option<T>.Some(value);
        
        /// <summary>
        /// The fallback is evaluated by the caller even when the option holds a value; use the Func
        /// overload when computing the default costs something.
        /// </summary>
        public static T OrValue<T>(this Option<T> option, T value) => option.HasValue ? option.Value : value;

        /// <summary>
        /// The fallback delegate runs only when the option is empty.
        /// </summary>
        public static T OrValue<T>(this Option<T> option, Func<T> getValue) => option.HasValue ? option.Value : getValue();

        /// <summary>
        /// Chains alternatives: a.OrOption(() =&gt; b) gives a when it holds a value, and otherwise
        /// evaluates and returns b.
        /// </summary>
        public static Option<T> OrOption<T>(this Option<T> option, Func<Option<T>> getOption) => option.HasValue ? option : getOption();

        public static Option<TResult> FastMap<TInput, TResult>(this Option<TInput> option, Func<TInput, TResult> onSome) =>
            option.HasValue ? onSome(option.Value) : Option<TResult>.None();

        /// <summary>
        /// Both options must hold values. Because &amp;&amp; short-circuits, option2 is not
        /// unpacked when option1 is empty. For example, Some(2) and Some(3) with addition give
        /// Some(5), while Some(2) and None give None.
        /// </summary>
        public static Option<TResult> FastMap<TInput1, TInput2, TResult>(
            this Option<TInput1> option1,
            Option<TInput2> option2,
            Func<TInput1, TInput2, TResult> onSome)
            => option1.Match(out var value1) && option2.Match(out var value2) ? onSome(value1, value2) : Option<TResult>.None();

        /// <summary>
        /// onSome returns an option itself, so the result comes back flat instead of as an option
        /// inside an option.
        /// </summary>
        public static Option<TResult> FastMap<TInput, TResult>(this Option<TInput> option, Func<TInput, Option<TResult>> onSome) =>
            option.HasValue ? onSome(option.Value) : Option<TResult>.None();

        public static Option<TResult> FastMap<TInput, TResult>(
            this Option<TInput> option,
            Func<TInput, bool> @if,
            Func<TInput, Option<TResult>> then)
            => option.HasValue && @if(option.Value) ? then(option.Value) : Option<TResult>.None();

        public static void MatchExec<TInput>(this Option<TInput> option, Action<TInput> onSome) {
            if (option.HasValue) {
                onSome(option.Value);
            }
        }
        
        public static void MatchExec<TInput>(this Option<TInput> option, Action<TInput> onSome, Action onNone) {
            if (option.HasValue) {
                onSome(option.Value);
            }
            else {
                onNone();
            }
        }

        public static void MatchExec<TInput>(this Option<TInput> option, Func<TInput, bool> @if, Action<TInput> then) {
            if (option.HasValue && @if(option.Value)) {
                then(option.Value);
            }
        }

        public static TResult MatchResult<TInput, TResult>(this Option<TInput> option, Func<TInput, TResult> onSome, Func<TResult> onNone)
            => option.HasValue ? onSome(option.Value) : onNone();

        /// <summary>
        /// onNone is a plain value here, so it is computed even when the option holds a value.
        /// </summary>
        public static TResult MatchResult<TInput, TResult>(this Option<TInput> option, Func<TInput, TResult> onSome, TResult onNone)
            => option.HasValue ? onSome(option.Value) : onNone;
        
        /// <summary>
        /// Mirrors the TryGet pattern so options can be unpacked inside conditions; result is
        /// default when empty.
        /// </summary>
        public static bool Match<TInput>(this Option<TInput> option, out TInput result) {
            if (option.HasValue) {
                result = option.Value;
                return true;
            }

            // default is null for reference types and zero for numbers, so after a false result
            // the out value is not real data.
            result = default;
            return false;
        }

        public static IEnumerable<T> TryConcat<T>(this Option<T> item, IEnumerable<T> collection) =>
            item.HasValue ? item.Value.Yield().Concat(collection) : collection;

        /// <summary>
        /// Null or malformed text gives None rather than throwing.
        /// </summary>
        public static Option<decimal> TryParseDecimal(this string s, NumberStyles style, IFormatProvider provider) =>
            decimal.TryParse(s, style, provider, out var result) ? Option<decimal>.Some(result) : Option<decimal>.None();

        /// <summary>
        /// A null or blank string gives None without reaching bool.TryParse; any text other than
        /// true or false, such as "yes", also gives None.
        /// </summary>
        public static Option<bool> TryParseBool(this string s) =>
            !string.IsNullOrWhiteSpace(s) && bool.TryParse(s, out var result) ? Option<bool>.Some(result) : Option<bool>.None();

        /// <summary>
        /// Whitespace-only strings count as absent.
        /// </summary>
        public static Option<string> AsStringOption(this string option) =>
            string.IsNullOrWhiteSpace(option) ? Option<string>.None() : Option<string>.Some(option);
    }
}

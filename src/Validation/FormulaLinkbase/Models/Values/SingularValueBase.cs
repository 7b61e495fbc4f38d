/*
 * Base for single wrapped values: a value plus an optional fact id, where the value counts as
 * constant when that id is absent.
 */
using System;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal abstract class SingularValueBase<T> : FactValueBase, ISingularValue
	{
		public T                    Value      { get; }
		public Option<string>       FactId     { get; }
		public bool                 IsConstant => !FactId.HasValue;
		public virtual string       GetValueString() => Value.ToString();

		protected SingularValueBase(T value)
			: this(value, Option<string>.None()) { }

		protected SingularValueBase(T value, Option<string> factId)
		{
			Value    = value;
			FactId = factId;
		}

		/// <summary>
		/// Null throws; a different type or generic type gives false; otherwise only the values are
		/// compared, so a constant 5 equals a fact-bound 5.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));

			var other = obj as SingularValueBase<T>;
			return !(other is null) && Equals(other);
		}

		public override Int32 GetHashCode() => Value.GetHashCode();

		protected Boolean Equals(SingularValueBase<T> other) => Value.Equals(other.Value);
	}
}

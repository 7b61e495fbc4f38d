/*
 * Holds the period, entity and unit ids used for tagging, with change notification through
 * SetValue. Equality and hashing depend only on the three ids, not on the Period object.
 */
using System.Xml;
using Common.Extensions;
using Common.ViewModelInfrastructure;

namespace Data
{
	/// <summary>
	/// trivial class containing essential contexts for tagging
	/// </summary>
	public sealed class TaggingContext : NotifyPropertyChanged, System.ICloneable, System.IEquatable<TaggingContext>
	{
		public TaggingContext()
		{ }

		public TaggingContext(XbrlPeriod period, string entityId) : this(period, entityId, null)
		{ }

		public TaggingContext(XbrlPeriod period, string entityId, string unitId)
		{
			Period = period;
			_periodId = period?.Id;
			_entityId = entityId;
			// Empty unit ids become null, so contexts built with "" and with null compare equal.
			_unitId = string.IsNullOrEmpty(unitId) ? null : unitId;
		}

		public string PeriodId
		{
			get { return _periodId; }
			set { SetValue(ref _periodId, value); }
		}

		public string EntityId
		{
			get { return _entityId; }
			set { SetValue(ref _entityId, value); }
		}

		public string UnitId
		{
			get { return _unitId; }
			set { SetValue(ref _unitId, value); }
		}

		public XbrlPeriod Period { get; set; }

		public TaggingContext Clone(XbrlPeriod period)
		{
			return new TaggingContext(period, EntityId, UnitId);
		}

		public override string ToString()
		{
			return PeriodId + EntityId + UnitId;
		}

		public override int GetHashCode()
		{
			// The hash joins the three ids, so contexts such as "ab"+"c" and "a"+"bc" share a
			// hash, but Equals still tells them apart.
			return ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TaggingContext);
		}

		public bool Equals(TaggingContext other)
		{
			return other != null && EntityId == other.EntityId && PeriodId == other.PeriodId && UnitId == other.UnitId;
		}

		public object Clone()
		{
			// Writes the fields directly rather than through the setters. The copy keeps the same
			// Period reference.
			return new TaggingContext
			{
				_entityId = EntityId,
				_periodId = PeriodId,
				_unitId = UnitId,
				Period = Period
			};
		}

		public static TaggingContext ReadTaggingContext(XmlTextReader xmlReader)
		{
			var uid = xmlReader.GetAttributeValue("unitId");
			// Period is not read here and stays null; only PeriodId comes from the attribute.
			return new TaggingContext
			{
				_entityId = xmlReader.GetAttributeValue("entityId"),
				_periodId = xmlReader.GetAttributeValue("periodId"),
				_unitId = string.IsNullOrEmpty(uid) ? null : uid
			};
		}

		private string _periodId;
		private string _entityId;
		private string _unitId;
	}
}

/*
 * Reads the Units element into XbrlUnit objects on the document. Each Unit child must have an id,
 * a name, a numeratorExponent and a Numerator element, and may also have a denominatorExponent and
 * a Denominator. The measure elements are handed to the injected measure serializer. After every
 * unit has been added, a second pass reclassifies per-share units. That pass has to run last
 * because it looks across the whole collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EnsureThat;
using Services.Serialization.Contracts;
using SuccincT.Functional;
using TaxonomyData;

namespace Services.Serialization.Readers
{
  internal sealed class UnitsReader : RatDocumentReaderBase
  {
    private readonly IXbrlMeasureSerializer _xbrlMeasureSerializer;

    public UnitsReader(IXbrlMeasureSerializer xbrlMeasureSerializer)
    {
      Ensure.That(xbrlMeasureSerializer, nameof(xbrlMeasureSerializer)).IsNotNull();

      _xbrlMeasureSerializer = xbrlMeasureSerializer;
    }

    protected override void ReadImpl(XmlTextReader xmlReader, Data.IRatDocument document)
    {
      var unitsElement = ReadElement(xmlReader);

      foreach (var unitElement in unitsElement.Elements("Unit"))
      {
        // A missing required attribute makes .Value throw NullReferenceException. A non-integer
        // numeratorExponent makes int.Parse throw FormatException.
        var unit = new Data.XbrlUnit(unitElement.Attribute("id").Value)
        {
          Name = unitElement.Attribute("name").Value,

          NumeratorExponent = int.Parse(unitElement.Attribute("numeratorExponent").Value),
          Numerator =
              unitElement
                  .Element("Numerator")
                  .Into(_xbrlMeasureSerializer.FromXElement)
        };

        // When the attribute is absent, DenominatorExponent keeps whatever value XbrlUnit starts
        // with.
        if (unitElement.Attribute("denominatorExponent") != null)
        {
          unit.DenominatorExponent = int.Parse(unitElement.Attribute("denominatorExponent").Value);
        }

        if (unitElement.Element("Denominator") != null)
        {
          // Into passes the element to FromXElement, the same way the numerator is read.
          unit.Denominator =
              unitElement
                  .Element("Denominator")
                  .Into(_xbrlMeasureSerializer.FromXElement);
        }

        document.Units.Add(unit);
      }

      // This runs over document.Units as a whole, so units that were already there before this
      // read are also reclassified.
      ChangePerShareUnitsTypes(document.Units);
    }

    /// <summary>
    /// A divide unit counts as per share when its numerator names a plain, non-divide currency unit
    /// and its denominator value is exactly "shares". For example, with a plain unit whose
    /// numerator is USD, a unit USD/shares gets a Currency numerator and a Shares denominator.
    /// </summary>
    private static void ChangePerShareUnitsTypes(IReadOnlyCollection<Data.XbrlUnit> units)
    {
      // A HashSet gives constant-time lookups of currency names. Duplicate names from several
      // plain units collapse into one.
      var currencyUnitNames =
          units
              .Where(u => u.Numerator.Type == MeasureType.Currency && !u.IsDivide)
              .Select(u => u.Numerator.Value)
              .ToHashSet();

      // The compare is exact and case-sensitive, so a denominator of "Shares" does not qualify.
      var perShareUnits =
          units
              .Where(u =>
                         u.IsDivide &&
                         currencyUnitNames.Contains(u.Numerator.Value) &&
                         u.Denominator.Value == "shares")
              .ToList();

      foreach (var unit in perShareUnits)
      {
        // Both measures are changed in place on the existing objects.
        unit.Numerator.Type = MeasureType.Currency;
        unit.Denominator.Type = MeasureType.Shares;
      }
    }
  }
}

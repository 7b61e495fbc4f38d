/*
 * Exposes a document's custom validation rules as versionable items for time stamp processing.
 */
using System.Collections.Generic;
using Common;
using Data;

namespace Services.Versioning
{
  public class CustomValidationRuleViewModelEnumerator : IVersionableEnumerator
  {
    public IEnumerable<IVersionable> Enumerate(IRatDocument document)
    {
      return document.CustomValidationRules.Items;
    }
  }
}

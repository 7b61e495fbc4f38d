/*
 * Copies tag properties between the edit dialog's view model and a taxonomy node, in both
 * directions.
 */
using Common.Extensions;
using GalveRia.TaxonomyExtension.ChangeTagProperties;

namespace GalveRia.TaxonomyExtension
{
  internal sealed class ChangeTagPropertiesViewModelMapper : IChangeTagPropertiesViewModelMapper
  {
    public void Map(ChangeTagPropertiesViewModel from, TaxonomyData.TaxonomyNode to)
    {
      to.Name = from.Name;
      to.DisplayLabel = from.Label;
      to.StandardLabel = from.Label;
      to.DocumentationLabel = from.Label;
      to.LabelInEnglish = from.LabelInEnglishControlViewModel.LabelInEnglish;
      // Unset nullable selections fall back to the enum's default value.
      to.Balance = from.SelectedBalanceType.GetValueOrDefault();
      to.PeriodType = from.SelectedPeriodType.GetValueOrDefault();

      // Reads the Name assigned just above and replaces only its first colon, so "ext:Revenue"
      // becomes "ext_Revenue".
      to.Id = to.Name.ReplaceFirstOccurrence(":", "_");
    }

    public void Map(TaxonomyData.TaxonomyNode from, ChangeTagPropertiesViewModel to)
    {
      to.SelectedPeriodType = from.PeriodType;
      to.SelectedBalanceType = from.Balance;
      to.Label = from.DisplayLabel;
      to.Name = from.Name;
    }
  }
}

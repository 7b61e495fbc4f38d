/*
 * Appends a bracketed suffix such as " [axis]" to a display label once, and leaves labels that
 * already end with it unchanged.
 */
namespace GalveRia.TaxonomyExtension
{
  public static class DefinitionNodeDisplayLabelHelper
  {
    public const string AxisSuffix = "axis";
    public const string MemberSuffix = "member";

    public static string AddSuffixIfNeeded(string label, string suffix)
    {
      var endString = $" [{suffix}]";
      if (!label.EndsWith(endString))
      {
        return label + endString;
      }

      return label;
    }
  }
}

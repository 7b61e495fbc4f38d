/*
 * Outcome of a segment item validation: a validity flag and an error message that defaults to
 * null.
 */
namespace DocumentSegments.Services
{
  internal sealed class SegmentItemValidationResult
  {
    public SegmentItemValidationResult(bool isValid, string errorMessage = null)
    {
      IsValid = isValid;
      ErrorMessage = errorMessage;
    }

    public bool   IsValid       { get; }
    public string ErrorMessage  { get; }
  }
}

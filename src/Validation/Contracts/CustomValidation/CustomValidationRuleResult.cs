/*
 * Holds the string a custom validation rule evaluated to plus a success flag, and classifies that
 * string as boolean true, boolean false or zero; a failure carries a fixed error marker.
 */
namespace Validation.Contracts.CustomValidation
{
    public class CustomValidationRuleResult
    {
        private const string TrueResultValue = "true";
        private const string FalseResultValue = "false";
        private const string ZeroResultValue = "0.0";
        private const string ErrorResultValue = "error";

        public CustomValidationRuleResult(string result, bool isSuccessful)
        {
            Result = result;
            IsSuccessful = isSuccessful;
        }

        public string Result { get; }
        
        public bool IsSuccessful { get; }

        /// <summary>
        /// Lowercases before comparing, so "True" and "TRUE" both match.
        /// </summary>
        public bool IsBooleanTrue => Result.ToLower() == TrueResultValue;

        public bool IsBooleanFalse => Result.ToLower() == FalseResultValue;

        /// <summary>
        /// A numeric test rather than a string match, so "0", "0.00" and "-0" all count as zero.
        /// </summary>
        public bool IsZero => decimal.TryParse(Result, out var result) && result == 0.0M;

        public static CustomValidationRuleResult CreateSuccess(string result)
        {
            return new CustomValidationRuleResult(result, true);
        }

        public static CustomValidationRuleResult CreateFailure()
        {
            return new CustomValidationRuleResult(ErrorResultValue, false);
        }
    }
}

/*
 * A parameter whose label, pattern and error message must all be non-blank. ParameterBase checks
 * and stores the name, output type and format.
 */
using EnsureThat;
using SuccincT.Options;
using static Common.Extensions.OptionExtensions;

namespace Data
{
    public sealed class ManualParameter : ParameterBase
    {
        public ManualParameter(string name,
                               string outputType,
                               string format,
                               string label,
                               string pattern,
                               string errorMessage)
            : base(name, outputType, format)
        {
            // These checks run after the base constructor, so a blank name is reported before a
            // blank label.
            Ensure.That(label, nameof(label)).IsNotNullOrWhiteSpace();
            Ensure.That(pattern, nameof(pattern)).IsNotNullOrWhiteSpace();
            Ensure.That(errorMessage, nameof(errorMessage)).IsNotNullOrWhiteSpace();

            Label = label;
            Pattern = pattern;
            ErrorMessage = errorMessage;
        }

        public string Label { get; }
        public string Pattern { get; }
        public string ErrorMessage { get; }
    }
}

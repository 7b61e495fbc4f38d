/*
 * Base for parameters. Name must be non-blank, while output type and format are optional and are
 * stored as Option<string> through AsStringOption.
 */
using EnsureThat;
using SuccincT.Options;
using static Common.Extensions.OptionExtensions;

namespace Data
{
    public abstract class ParameterBase
    {
        #region Properties

        public string Name { get; }
        public Option<string> OutputType { get; }
        public Option<string> Format { get; }

        #endregion

        #region Construction

        protected ParameterBase(string name, string outputType, string format)
        {
            Ensure.That(name, nameof(name)).IsNotNullOrWhiteSpace();

            Name = name;
            OutputType = outputType.AsStringOption();
            Format = format.AsStringOption();
        }

        #endregion
    }
}

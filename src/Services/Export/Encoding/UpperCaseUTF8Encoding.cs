using System.Text;

namespace Services.Export.Encoding
{
    /// <summary>
    /// UTF8 Encoding for upper case usage
    /// </summary>
    public sealed class UpperCaseUTF8Encoding : UTF8Encoding
    {
        /// <summary>
        /// Initialize UpperCaseUTF8Encoding object
        /// </summary>
        /// <param name="encoderShouldEmitUTF8Identifier">Whether a byte order mark is emitted.</param>
        public UpperCaseUTF8Encoding(bool encoderShouldEmitUTF8Identifier) : base(encoderShouldEmitUTF8Identifier) { }

        /// <summary>
        /// A name that can be used with mail agent body tags, in upper case.
        /// </summary>
        public override string BodyName => base.BodyName.ToUpper();
        /// <summary>
        /// A name that can be used with mail agent header tags, in upper case.
        /// </summary>
        public override string HeaderName => base.HeaderName.ToUpper();
        /// <summary>
        /// The name registered with the IANA, in upper case.
        /// </summary>
        public override string WebName => base.WebName.ToUpper();
    }
}

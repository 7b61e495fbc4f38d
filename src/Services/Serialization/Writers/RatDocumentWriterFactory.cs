namespace Services.Serialization.Writers
{
	using EnsureThat;

	using Serialization.Contracts;

	using System.Collections.Generic;

	/// <summary>
	/// Returns the injected writers as given, in the same order, and each call hands back the same
	/// array.
	/// </summary>
	internal sealed class RatDocumentWriterFactory : IRatDocumentWriterFactory
	{
		private readonly IRatDocumentWriter[] _writers;

		/// <summary>
		/// Initializes a new instance of the <see cref="RatDocumentWriterFactory"/> class.
		/// </summary>
		public RatDocumentWriterFactory(IRatDocumentWriter[] writers)
		{
			Ensure.That(writers, nameof(writers)).IsNotNull();

			_writers = writers;
		}

		public IEnumerable<IRatDocumentWriter> GetWriters() => _writers;
	}
}

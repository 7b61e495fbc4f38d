/*
 * Factory for typed domain items that adds cloning under a caller-supplied Guid.
 */
namespace Data.Interfaces
{
	using System;
	using Data.Interfaces;
	using Common;

	public interface ITypedDomainItemFactory : IFactory<ITypedDomainItem>
	{
		ITypedDomainItem Clone(ITypedDomainItem typedDomainItem, Guid newId);
	}
}

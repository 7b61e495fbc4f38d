/*
 * TemplateId is always a Guid while TemplateReferenceId is nullable, so only the reference can be
 * absent.
 */
namespace Data
{
    using System;

    public interface ISupportTemplating
    {
        Guid TemplateId { get; set; }
        Guid? TemplateReferenceId { get; set; }

        string TemplateReferencePath { get; set; }
    }
}

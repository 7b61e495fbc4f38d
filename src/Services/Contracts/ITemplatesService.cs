/*
 * Lists template names, loads a template document by name, and gets or sets the default templates
 * folder.
 */
using Data;
using System.Collections.Generic;

namespace Services.Contracts
{
    public interface ITemplatesService
    {
        IEnumerable<string> GetAvailableTemplateNames();
        IRatDocument TryGetTemplateByName(string templateName);
        string GetTemplatesDefaultFolder();
        void SetTemplatesDefaultFolder(string path);
    }
}

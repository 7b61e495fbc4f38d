/*
 * Resource describing a function signature by QName name and output type string; its private
 * Inputs list starts empty and pairs each input object with a type string.
 */
using System.Collections.Generic;

namespace TaxonomyData.FormulaExtension
{
    class CustomFunctionSignature : Resource
    {
        private List<CustomFunctionSignatureInput> Inputs { get; set; }
        public QName Name { get; set; }
        public string Output { get; set; }

        public CustomFunctionSignature()
        {
            Inputs = new List<CustomFunctionSignatureInput>();
        }
    }

    class CustomFunctionSignatureInput
    {
        public object Input { get; set; }
        public string Type { get; set; }
    }
}

/*
 * Abstract base for named variables. XmlInclude lets XmlSerializer accept FactVariable and
 * GeneralVariable wherever VariableBase is declared and write them with an xsi:type.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using EnsureThat;

namespace ValidationRules.Models.Variables
{
    [XmlInclude(typeof(FactVariable))]
    [XmlInclude(typeof(GeneralVariable))]    
    public abstract class VariableBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Protected parameterless constructor used by subclasses that XmlSerializer creates.
        /// </summary>
        protected VariableBase()
        {
        }

        protected VariableBase(string? name, bool isBindAsSequence)
        {
            // Each subclass passes through here, so every variable built by a typed constructor
            // has a non-blank name.
            Ensure.That(name, nameof(name)).IsNotNullOrWhiteSpace();

            Name = name;
            IsBindAsSequence = isBindAsSequence;
        }

        #endregion

        #region Properties

        [XmlAttribute]
        public string? Name { get; set; }

        /// <summary>
        /// Written only when true. On read, a missing attribute leaves false.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsBindAsSequence { get; set; }

        #endregion
    }
}

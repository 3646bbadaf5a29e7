/*
 * Holds one window type map entry that XmlSerializer reads and writes as XML attributes: an
 * assembly name, a type name, a key and a cacheable flag, each kept in a plain backing field with
 * no checks.
 */
using System.Xml.Serialization;

namespace ElviLor.Services.UIService
{
    /// <summary>
    /// This class is used to put an item in the WindowTypeMap config.
    /// </summary>
    public class WindowTypeMapItem
    {
        private string assemblyName;
        private string typeName;
        private string key;
        private bool isCacheable;
        [XmlAttribute(AttributeName = "AssemblyName")]
        public string AssemblyName
        {
            get { return this.assemblyName; }
            set { this.assemblyName = value; }
        }

        [XmlAttribute(AttributeName = "TypeName")]
        public string TypeName
        {
            get { return this.typeName; }
            set { this.typeName = value; }
        }

        /// <summary>
        /// The XML attribute is named TypeKey, not Key, so config entries must use TypeKey for this
        /// value.
        /// </summary>
        [XmlAttribute(AttributeName = "TypeKey")]
        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// If the Cacheable attribute is absent, the field keeps its default of false.
        /// </summary>
        [XmlAttribute(AttributeName = "Cacheable")]
        public bool IsCacheable
        {
            get { return this.isCacheable; }
            set { this.isCacheable = value; }
        }
    }
}

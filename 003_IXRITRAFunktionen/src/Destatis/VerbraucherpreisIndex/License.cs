/*
 * XML data classes for a root License element holding a Type, a list of name/value Attribute
 * entries and a Signature, read and written through XmlSerializer. The price index service in this
 * namespace reads a version date from the first attribute and a Base64 CSV from the second, so the
 * order of LicenseAttributes matters.
 */
using System;
using System.Xml.Serialization;

namespace IXRITRA.Funktionen.Destatis.VerbraucherpreisIndex
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class License
    {
        private string typeField;

        private LicenseAttribute[] licenseAttributesField;

        private string signatureField;

        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <summary>
        /// Serialized as a LicenseAttributes element that contains one Attribute element per array
        /// entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Attribute", IsNullable = false)]
        public LicenseAttribute[] LicenseAttributes
        {
            get
            {
                return this.licenseAttributesField;
            }
            set
            {
                this.licenseAttributesField = value;
            }
        }

        public string Signature
        {
            get
            {
                return this.signatureField;
            }
            set
            {
                this.signatureField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class LicenseAttribute
    {
        private string nameField;

        private string valueField;

        /// <summary>
        /// name is written as an XML attribute and Value as the element text, e.g. &lt;Attribute
        /// name="x"&gt;text&lt;/Attribute&gt;.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}

// ALTO 2.0 (Analyzed Layout and Text Object) classes filled by CExportResults and written
// with XmlSerializer. Only the members that CExportResults sets are present. Every type lives
// in the ALTO 2.0 namespace; attributes are unqualified, as in the ALTO schema.

using System.Xml.Serialization;

namespace AgoraAlto
{
    /// <summary>
    /// XmlRoot makes this the document element "alto" in the ALTO 2.0 namespace; XmlSerializer
    /// leaves out a null Description, Styles or Layout.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    [XmlRoot("alto", Namespace = "http://www.loc.gov/standards/alto/ns-v2#", IsNullable = false)]
    public class alto
    {
        /// <summary>
        /// XmlSerializer writes child elements in the order the members are declared, which here is
        /// the order ALTO expects, so keep Description, Styles and Layout in this order.
        /// </summary>
        [XmlElement("Description")]
        public altoDescription Description { get; set; }

        [XmlElement("Styles")]
        public altoStyles Styles { get; set; }

        [XmlElement("Layout")]
        public altoLayout Layout { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class altoDescription
    {
        /// <summary>
        /// Because this is an enum, a value type, it always has a value; XmlSerializer pairs it by
        /// name with MeasurementUnitSpecified to decide whether to write it.
        /// </summary>
        [XmlElement("MeasurementUnit")]
        public altoDescriptionMeasurementUnit MeasurementUnit { get; set; }

        // MeasurementUnit is written only when this is true.
        [XmlIgnore]
        public bool MeasurementUnitSpecified { get; set; }

        [XmlElement("sourceImageInformation")]
        public sourceImageInformationType sourceImageInformation { get; set; }

        /// <summary>
        /// An array without XmlArray is written as repeated OCRProcessing elements with no wrapper
        /// element, and a null array writes nothing.
        /// </summary>
        [XmlElement("OCRProcessing")]
        public altoDescriptionOCRProcessing[] OCRProcessing { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public enum altoDescriptionMeasurementUnit
    {
        /// <summary>
        /// The member names are written as text, so pixel, mm10 and inch1200 must stay spelled as
        /// the ALTO schema spells them.
        /// </summary>
        pixel,
        mm10,
        inch1200
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class sourceImageInformationType
    {
        [XmlElement("fileName")]
        public string fileName { get; set; }

        /// <summary>
        /// Each entry becomes a fileIdentifier element with only the fileIdentifierLocation
        /// attribute, so the element has no content.
        /// </summary>
        [XmlElement("fileIdentifier")]
        public fileIdentifierType[] fileIdentifier { get; set; }
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class fileIdentifierType
    {
        [XmlAttribute("fileIdentifierLocation")]
        public string fileIdentifierLocation { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class altoDescriptionOCRProcessing
    {
        [XmlElement("ocrProcessingStep")]
        public processingStepType ocrProcessingStep { get; set; }

        [XmlAttribute("ID")]
        public string ID { get; set; }
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class processingStepType
    {
        /// <summary>
        /// Each string becomes its own processingStepDescription element.
        /// </summary>
        [XmlElement("processingStepDescription")]
        public string[] processingStepDescription { get; set; }

        [XmlElement("processingStepSettings")]
        public string processingStepSettings { get; set; }

        [XmlElement("processingSoftware")]
        public processingSoftwareType processingSoftware { get; set; }
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class processingSoftwareType
    {
        [XmlElement("softwareName")]
        public string softwareName { get; set; }

        [XmlElement("softwareVersion")]
        public string softwareVersion { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class altoStyles
    {
        /// <summary>
        /// The IDs written here are what the STYLEREFS attributes of blocks, lines and strings
        /// refer to.
        /// </summary>
        [XmlElement("ParagraphStyle")]
        public altoStylesParagraphStyle[] ParagraphStyle { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class altoStylesParagraphStyle
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class altoLayout
    {
        [XmlElement("Page")]
        public altoLayoutPage[] Page { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class altoLayoutPage
    {
        [XmlElement("PrintSpace")]
        public PageSpaceType PrintSpace { get; set; }

        [XmlAttribute("ID")]
        public string ID { get; set; }

        /// <summary>
        /// A float attribute with no Specified partner is always written, even when it is 0; the
        /// page's HEIGHT and WIDTH appear only when their flags are set, and XmlSerializer writes
        /// floats in culture-invariant form.
        /// </summary>
        [XmlAttribute("HEIGHT")]
        public float HEIGHT { get; set; }

        // HEIGHT is written only when this is true.
        [XmlIgnore]
        public bool HEIGHTSpecified { get; set; }

        [XmlAttribute("WIDTH")]
        public float WIDTH { get; set; }

        // WIDTH is written only when this is true.
        [XmlIgnore]
        public bool WIDTHSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class PageSpaceType
    {
        /// <summary>
        /// Two separate arrays mean the output holds every TextBlock first and then every
        /// Illustration; the two kinds are never interleaved.
        /// </summary>
        [XmlElement("TextBlock")]
        public TextBlockType[] TextBlock { get; set; }

        [XmlElement("Illustration")]
        public IllustrationType[] Illustration { get; set; }

        /// <summary>
        /// The PrintSpace position and size have no Specified flags, so all four are always
        /// written.
        /// </summary>
        [XmlAttribute("HPOS")]
        public float HPOS { get; set; }

        [XmlAttribute("VPOS")]
        public float VPOS { get; set; }

        [XmlAttribute("WIDTH")]
        public float WIDTH { get; set; }

        [XmlAttribute("HEIGHT")]
        public float HEIGHT { get; set; }
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class TextBlockType
    {
        [XmlElement("TextLine")]
        public TextBlockTypeTextLine[] TextLine { get; set; }

        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("STYLEREFS")]
        public string STYLEREFS { get; set; }

        [XmlAttribute("HPOS")]
        public float HPOS { get; set; }

        [XmlAttribute("VPOS")]
        public float VPOS { get; set; }

        [XmlAttribute("WIDTH")]
        public float WIDTH { get; set; }

        [XmlAttribute("HEIGHT")]
        public float HEIGHT { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class TextBlockTypeTextLine
    {
        /// <summary>
        /// Each StringType becomes a String element holding one word or token in CONTENT.
        /// </summary>
        [XmlElement("String")]
        public StringType[] String { get; set; }

        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("STYLEREFS")]
        public string STYLEREFS { get; set; }

        [XmlAttribute("HPOS")]
        public float HPOS { get; set; }

        [XmlAttribute("VPOS")]
        public float VPOS { get; set; }

        [XmlAttribute("WIDTH")]
        public float WIDTH { get; set; }

        [XmlAttribute("HEIGHT")]
        public float HEIGHT { get; set; }
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class StringType
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("STYLEREFS")]
        public string STYLEREFS { get; set; }

        [XmlAttribute("CONTENT")]
        public string CONTENT { get; set; }

        /// <summary>
        /// Of the four String coordinates, each is written only when its own Specified flag is
        /// true, so a string may carry text with no position.
        /// </summary>
        [XmlAttribute("HPOS")]
        public float HPOS { get; set; }

        // HPOS is written only when this is true.
        [XmlIgnore]
        public bool HPOSSpecified { get; set; }

        [XmlAttribute("VPOS")]
        public float VPOS { get; set; }

        // VPOS is written only when this is true.
        [XmlIgnore]
        public bool VPOSSpecified { get; set; }

        [XmlAttribute("WIDTH")]
        public float WIDTH { get; set; }

        // WIDTH is written only when this is true.
        [XmlIgnore]
        public bool WIDTHSpecified { get; set; }

        [XmlAttribute("HEIGHT")]
        public float HEIGHT { get; set; }

        // HEIGHT is written only when this is true.
        [XmlIgnore]
        public bool HEIGHTSpecified { get; set; }
    }

    [XmlType(Namespace = "http://www.loc.gov/standards/alto/ns-v2#")]
    public class IllustrationType
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("STYLEREFS")]
        public string STYLEREFS { get; set; }

        /// <summary>
        /// The position and size of an illustration have no Specified flags and are always written.
        /// </summary>
        [XmlAttribute("HPOS")]
        public float HPOS { get; set; }

        [XmlAttribute("VPOS")]
        public float VPOS { get; set; }

        [XmlAttribute("WIDTH")]
        public float WIDTH { get; set; }

        [XmlAttribute("HEIGHT")]
        public float HEIGHT { get; set; }
    }
}

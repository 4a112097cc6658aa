using System.Xml.Serialization;

namespace VellevanX.Core.Schemas.RendererProject
{
    /// <summary>
    /// The renderer's description of a project: its style, its page count and the pictures it rendered.
    /// </summary>
    public class UserProjectCollateral
    {
        [XmlAttribute]
        public string style;

        [XmlAttribute]
        public int numPages;

        public UserProjectCollateralItems items;
    }

    public class UserProjectCollateralItems
    {
        [XmlAttribute]
        public string SKU;

        [XmlAttribute]
        public int width;

        [XmlIgnore]
        public bool widthSpecified;

        [XmlAttribute]
        public int height;

        [XmlIgnore]
        public bool heightSpecified;

        /// <summary>
        /// The rendered pictures, cover first.
        /// </summary>
        [XmlElement("filename")]
        public string[] filename;
    }
}

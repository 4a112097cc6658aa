/*
 * Describes the XML shape that XmlSerializer reads from user_project.project_xml: a type attribute
 * and pages whose graphic items are captions.
 */
using System.Xml.Serialization;

namespace VellevanX.Core.Schemas.UserProject
{
    /// <summary>
    /// A user's project as the editor saves it.
    /// </summary>
    public class Project
    {
        [XmlAttribute]
        public int type;

        public ProjectPages pages;
    }

    public class ProjectPages
    {
        [XmlElement("page")]
        public ProjectPage[] page;
    }

    public class ProjectPage
    {
        /// <summary>
        /// Only caption children under graphicItems become t_caption objects; XmlSerializer skips
        /// other child elements.
        /// </summary>
        [XmlArrayItem("caption", typeof(t_caption))]
        public object[] graphicItems;
    }

    public class t_caption
    {
        public string text;
    }
}

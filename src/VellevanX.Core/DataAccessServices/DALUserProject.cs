using System;
using System.IO;
using System.Xml.Serialization;
using Npgsql;
using VellevanX.Core.Schemas.RendererProject;
using VellevanX.Core.Utility;

namespace VellevanX.Core.DataAccessServices
{
    /// <summary>
    /// Reads projects, shares, orders and published projects from the database that the pilot file's
    /// DatabaseConnection names. Where a retCode is given, it is RETCODE_SUCCESS only when a row was found and read.
    /// </summary>
    public class DALUserProject
    {
        /// <summary>
        /// The renderer XML of a share's version when sharedVersion, else of the project as it is now.
        /// </summary>
        public UserProjectCollateral GetUserProjectRendererXML(string projectID, long sharePK, ref ReturnCodes retCode, bool sharedVersion)
        {
            int xmlSize = 0;
            if (sharedVersion)
                return Read<UserProjectCollateral>("SELECT renderer_xml FROM share_renderer_xml WHERE project_id = @p0 AND share_pk = @p1", ref retCode, ref xmlSize, projectID, sharePK);
            return Read<UserProjectCollateral>("SELECT renderer_xml FROM project_renderer_xml WHERE project_id = @p0", ref retCode, ref xmlSize, projectID);
        }

        public UserProjectCollateral GetOldUserProjectRendererXML(string projectID, ref ReturnCodes retCode)
        {
            int xmlSize = 0;
            return Read<UserProjectCollateral>("SELECT old_renderer_xml FROM project_renderer_xml WHERE project_id = @p0", ref retCode, ref xmlSize, projectID);
        }

        /// <summary>
        /// A page's height over its width for the style.
        /// </summary>
        public double GetUserProjectStyleAspectRatio(string style)
        {
            object ratio = Scalar("SELECT aspect_ratio FROM style_aspect_ratio WHERE style = @p0", style);
            if (ratio == null) throw new InvalidOperationException("No aspect ratio for style <" + style + ">");
            return (double)ratio;
        }

        /// <summary>
        /// Where the renderer's pictures of a share's version (sharedVersion), or of the project as it is now, are kept.
        /// </summary>
        public string GetProjectPreviewPath(string projectID, long sharePK, bool sharedVersion)
        {
            return sharedVersion ? "projects/" + projectID + "/shares/" + sharePK : "projects/" + projectID;
        }

        public string GetOldProjectPreviewPath(string projectID)
        {
            return "projects/" + projectID + "/old";
        }

        /// <summary>
        /// The renderer XML of an order line, or of the whole order when orderLine is empty.
        /// </summary>
        public UserProjectCollateral GetUserOrderRendererXML(string orderNumber, string orderLine, ref ReturnCodes retCode)
        {
            int xmlSize = 0;
            return Read<UserProjectCollateral>("SELECT renderer_xml FROM order_renderer_xml WHERE order_number = @p0 AND order_line = @p1", ref retCode, ref xmlSize, orderNumber, orderLine);
        }

        public Schemas.UserProject.Project GetUserProjectXML(long userProjectPK, ref int xmlSize, ref ReturnCodes retCode)
        {
            return Read<Schemas.UserProject.Project>("SELECT project_xml FROM user_project WHERE user_project_pk = @p0", ref retCode, ref xmlSize, userProjectPK);
        }

        public string GetOrderPreviewPath(string orderNumber, string orderLine)
        {
            return orderLine == string.Empty ? "orders/" + orderNumber : "orders/" + orderNumber + "/" + orderLine;
        }

        public UserProjectCollateral GetPublishedProjectRendererXML(long userProjectPublishedPK, ref ReturnCodes retCode)
        {
            int xmlSize = 0;
            return Read<UserProjectCollateral>("SELECT renderer_xml FROM published_project WHERE user_project_published_pk = @p0", ref retCode, ref xmlSize, userProjectPublishedPK);
        }

        public string GetPublishedS3Key(long userProjectPublishedPK)
        {
            return (string)Scalar("SELECT s3_key FROM published_project WHERE user_project_published_pk = @p0", userProjectPublishedPK);
        }

        internal static NpgsqlConnection Connect()
        {
            var connection = new NpgsqlConnection(Pilot.Access["DatabaseConnection"]);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The first column of the first row that the query finds, its values given as @p0, @p1, ...; null when none.
        /// </summary>
        private static object Scalar(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Connect())
            using (var command = new NpgsqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("p" + i, values[i]);
                object value = command.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        private static T Read<T>(string sql, ref ReturnCodes retCode, ref int xmlSize, params object[] values) where T : class
        {
            try
            {
                string xml = (string)Scalar(sql, values);
                if (xml == null)
                {
                    retCode = ReturnCodes.RETCODE_NOT_FOUND;
                    return null;
                }
                xmlSize = xml.Length;
                T read;
                using (var reader = new StringReader(xml)) read = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                retCode = ReturnCodes.RETCODE_SUCCESS;
                return read;
            }
            catch (Exception)
            {
                retCode = ReturnCodes.RETCODE_ERROR;
                return null;
            }
        }
    }
}

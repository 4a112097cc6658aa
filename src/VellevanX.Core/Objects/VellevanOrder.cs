using System.Collections.Generic;
using Npgsql;
using VellevanX.Core.DataAccessServices;

namespace VellevanX.Core.Objects
{
    /// <summary>
    /// An order with the user project of each of its lines.
    /// </summary>
    public class VellevanOrder
    {
        public List<VellevanOrderItem> OrderItems { get; } = new List<VellevanOrderItem>();

        /// <summary>
        /// Loads the order's lines in their order; false when the order has none.
        /// </summary>
        public bool GetOrder(string orderNumber)
        {
            OrderItems.Clear();
            using (NpgsqlConnection connection = DALUserProject.Connect())
            using (var command = new NpgsqlCommand("SELECT user_project_pk FROM order_item WHERE order_number = @p0 ORDER BY order_line", connection))
            {
                command.Parameters.AddWithValue("p0", orderNumber);
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) OrderItems.Add(new VellevanOrderItem { UserProjectPK = reader.GetInt64(0) });
                }
            }
            return OrderItems.Count > 0;
        }
    }

    public class VellevanOrderItem
    {
        public long UserProjectPK { get; set; }
    }
}

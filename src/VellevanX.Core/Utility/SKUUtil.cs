using System;

namespace VellevanX.Core.Utility
{
    /// <summary>
    /// What a product's SKU tells of it.
    /// </summary>
    public static class SKUUtil
    {
        /// <summary>
        /// A custom cover book (style 10): its SKU starts with PBC.
        /// </summary>
        public static bool IsCustomCoverBook(string sku)
        {
            return sku.StartsWith("PBC", StringComparison.Ordinal);
        }

        /// <summary>
        /// A square custom cover book (style 18): its SKU starts with PBQ.
        /// </summary>
        public static bool IsSquareCustomCoverBook(string sku)
        {
            return sku.StartsWith("PBQ", StringComparison.Ordinal);
        }
    }
}

/*
 * Plain value type grouping a product version, title and id.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    public struct ProductConfigurationInformation
    {
        public Version ProductVersion;
        public string ProductTitle;
        public string ProductId;
    }
}

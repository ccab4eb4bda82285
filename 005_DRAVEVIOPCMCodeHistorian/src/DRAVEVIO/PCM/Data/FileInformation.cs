/*
 * Holds descriptive data about an export file: the product and database versions, the product id
 * and title, and whether the file holds a whole project or a single object. Each property reads
 * and writes its field directly, with no checks. The parameterless constructor leaves the versions
 * and strings null and the export type set to Project, so readers must cope with null versions and
 * strings.
 */
using System;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data
{
	public class FileInformation
	{
		#region fields

		private ExportType exportType;

		private Version productVersion;

		private Version databaseVersion;

		private string productId;

		private string productTitle;

		#endregion

		#region constructors

		public FileInformation()
		{
			this.productVersion = null;
			this.databaseVersion = null;
			this.productId = null;
			this.productTitle = null;
			this.exportType = ExportType.Project;
		}

		public FileInformation(Version productVersion,Version databaseVersion,string productId,
			string productTitle,ExportType exportType)
		{
			this.productVersion = productVersion;
			this.databaseVersion = databaseVersion;
			this.productId = productId;
			this.productTitle = productTitle;
			this.exportType = exportType;
		}

		#endregion

		#region properties

		public Version ProductVersion
		{
			get
			{
				return this.productVersion;
			}
			set
			{
				this.productVersion = value;
			}
		}

		public Version DatabaseVersion
		{
			get
			{
				return this.databaseVersion;
			}
			set
			{
				this.databaseVersion = value;
			}
		}

		public string ProductId
		{
			get
			{
				return this.productId;
			}
			set
			{
				this.productId = value;
			}
		}

		public string ProductTitle
		{
			get
			{
				return this.productTitle;
			}
			set
			{
				this.productTitle = value;
			}
		}

        /// <summary>
        /// Exposed under a different name from its backing field. It defaults to
        /// ExportType.Project, which has the value 0.
        /// </summary>
        public ExportType ExportFileType
        {
            get
            {
                return this.exportType;
            }
            set
            {
                this.exportType = value;
            }
        }

		#endregion
	}
}

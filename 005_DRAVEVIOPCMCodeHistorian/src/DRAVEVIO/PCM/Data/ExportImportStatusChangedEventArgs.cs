/*
 * Carries export and import progress text to ExportImportStatusChangedEventHandler subscribers.
 * The text is a general heading, a details heading, extra text for each heading, and a file name.
 * Every field starts as an empty string, and a constructor argument replaces it only when the
 * argument is not null, so the read-only properties never return null. The shorter constructors
 * chain to the five-argument one and pass null for the parts they omit.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    public delegate void ExportImportStatusChangedEventHandler(ExportImportStatusChangedEventArgs e);

    public class ExportImportStatusChangedEventArgs : EventArgs
    {
        #region fields

        /// <summary>
        /// Starting from an empty string means a null argument leaves a usable value rather than
        /// null.
        /// </summary>
        private string generalStatus = "";
        private string detailsStatus = "";

        private string additionalGeneralInfo = "";

        private string additionalDetailsInfo = "";

        private string fileName = "";

        #endregion

        #region constructors

        /// <summary>
        /// Arguments come in the order general heading, general extra text, details heading,
        /// details extra text, file name. Each one is assigned independently, so the order of the
        /// assignments below has no effect.
        /// </summary>
        public ExportImportStatusChangedEventArgs(string generalStatusHeading,string additionalGeneralStatusInfo,
            string detailsStatusHeading,string additionalDetailsStatusInfo,string fileName)
        {
            if (generalStatusHeading != null)
                this.generalStatus = generalStatusHeading;

            if (detailsStatusHeading != null)
                this.detailsStatus = detailsStatusHeading;

            if (additionalDetailsStatusInfo != null)
                this.additionalDetailsInfo = additionalDetailsStatusInfo;

            if (additionalGeneralStatusInfo != null)
                this.additionalGeneralInfo = additionalGeneralStatusInfo;

            if (fileName != null)
                this.fileName = fileName;

        }

        /// <summary>
        /// Passing only a heading leaves the other four properties empty; for example,
        /// ("Exporting") gives GeneralStatus "Exporting" and DetailsStatus "".
        /// </summary>
        public ExportImportStatusChangedEventArgs(string generalStatusHeading)
            : this(generalStatusHeading, null, null, null, null)
        {
        }

        public ExportImportStatusChangedEventArgs(string generalStatusHeading, string additionalGeneralStatusInfo, string detailsStatusHeading)
            : this(generalStatusHeading, additionalGeneralStatusInfo, detailsStatusHeading, null, null)
        {
        }

        #endregion

        #region properties

        public string GeneralStatus
        {
            get
            {
                return generalStatus;
            }
        }

		public string DetailsStatus
        {
            get
            {
                return detailsStatus;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
        }

        public string AdditionalGeneralStatusText
        {
            get
            {
                return additionalGeneralInfo;
            }
        }

        public string AdditionalDetailsStatusText
        {
            get
            {
                return additionalDetailsInfo;
            }
        }
        #endregion
    }
}

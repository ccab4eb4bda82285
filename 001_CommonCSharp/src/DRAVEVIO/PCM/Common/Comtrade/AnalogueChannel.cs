using System;
using System.Collections;

using DRAVEVIO.PCM.Common.CR.DataProvider;

namespace DRAVEVIO.PCM.Common.Comtrade
{
    public class AnalogueChannel : Channel
    {
        /// <summary>
        /// These initial values are what the object keeps when the row has neither 10 nor 13
        /// fields, because parsing then assigns nothing.
        /// </summary>
        private double fMultiplier = 1;
        private double fChannelOffset = 0;
        private int fRangeMin = -99999;
        private int fRangeMax = 99999;
        private double fPrimRatioFactor = 1;
        private double fSecRatioFactor = 1;
        private String fPrimaryOrSecondary = "";
        private double fSkew = 0;

        public double Multiplier
        {
            get { return fMultiplier; }
            set { fMultiplier = value; }
        }

        public double ChannelOffset
        {
            get { return fChannelOffset; }
            set { fChannelOffset = value; }
        }
        public double Skew
        {
            get { return fSkew; }
            set { fSkew = value; }
        }

        public AnalogueChannel(ArrayList channelData, ComtradeDataProvider dataProvider)
        {
            GetAnalogueChannelData(channelData, dataProvider);
        }

        private void GetAnalogueChannelData(ArrayList channelData, ComtradeDataProvider dataProvider)
        {
            string multiplier, offset, max, min, skew;

            // A row of 13 fields carries the ratio factors and the primary/secondary marker in
            // fields 10 to 12, and a row of 10 does not. Any other count skips all parsing, so the
            // inherited index, number and ID fields are left unset.
            if ((channelData.Count == 13) || (channelData.Count == 10))
            {
                fIndex = Convert.ToInt32(channelData[0]);
                // Without header data, the channel number is simply the row's own index.
                fChannelNo = fIndex;

                if (dataProvider.HeaderData != null)    // If a hdr file is avilable then try to find the databaser channel number for this analogue channel
                {
                    // HeaderData.AnalogueData is built by HeaderData from the header file, so this
                    // lookup links the config row to the header's channel entries.
                    fChannelNo = dataProvider.HeaderData.AnalogueData.FindChannelNo(fIndex);
                }
                fChannelID = channelData[1].ToString();
                fPhaseID = channelData[2].ToString();
                fCircuitComponentBeingMonitored = channelData[3].ToString();
                fUnits = channelData[4].ToString();

                // An empty multiplier means 1, so samples are not scaled.
                if (channelData[5].ToString().Length > 0)
                {

                    // Example: under a culture whose decimal separator is ",", the text "0.5"
                    // becomes "0,5" and parses to 0.5.
                    multiplier = CheckDecimal((channelData[5]).ToString());
                    fMultiplier = Convert.ToDouble(multiplier);
                }
                else
                {
                    fMultiplier = 1;
                }
                if (channelData[6].ToString().Length > 0)
                {
                    offset = CheckDecimal((channelData[6]).ToString());
                    fChannelOffset = Convert.ToDouble(offset);
                }
                else
                {
                    fChannelOffset = 0;
                }
                //Skew, is used when the samples from the different analog channels are not aligned in time
                if (channelData[7].ToString().Length > 0)
                {
                    skew = CheckDecimal((channelData[7]).ToString());
                    fSkew = Convert.ToDouble(skew);
                }
                else
                {
                    fSkew = 0;
                }

                // Range limits go straight to Convert.ToInt32 without separator rewriting, so a
                // field such as "1.5" throws FormatException.
                if (channelData[8].ToString().Length > 0)
                {
                    fRangeMin = Convert.ToInt32(channelData[8]);
                }
                else
                {
                    fRangeMin = -99999;
                }
                if (channelData[9].ToString().Length > 0)
                {
                    fRangeMax = Convert.ToInt32(channelData[9]);
                }
                else
                {
                    fRangeMax = 99999;
                }
                // A 10-field row has no ratio data, so the else branch resets the factors to 1 and
                // clears the marker.
                if (channelData.Count == 13)
                {
                    if (channelData[10].ToString().Length > 0)
                    {
                        max = CheckDecimal((channelData[10]).ToString());
                        fPrimRatioFactor = Convert.ToDouble(max);
                    }
                    else
                    {
                        fPrimRatioFactor = 1;
                    }
                    if (channelData[11].ToString().Length > 0)
                    {
                        min = CheckDecimal((channelData[11]).ToString());
                        fSecRatioFactor = Convert.ToDouble(min);
                    }
                    else
                    {
                        fSecRatioFactor = 1;
                    }

                    // The marker is copied verbatim and is never checked or trimmed here.
                    fPrimaryOrSecondary = channelData[12].ToString();
                }
                else
                {
                    fPrimRatioFactor = 1;
                    fSecRatioFactor = 1;
                    fPrimaryOrSecondary = "";
                }
            }
        }
        /// <summary>
        /// Swaps the decimal separator for the one the current culture uses. If the culture's
        /// NumberDecimalSeparator is ".", every comma becomes a dot, for example "1,5" becomes
        /// "1.5". For any other culture, every dot becomes a comma. The text is otherwise
        /// unchanged, and nothing is parsed here.
        /// </summary>
        private string CheckDecimal(string strValue)
        {
            String strTemp = "";
            System.Globalization.NumberFormatInfo numberFormat = null;
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            numberFormat = (System.Globalization.NumberFormatInfo)culture.NumberFormat.Clone();

            if (numberFormat.NumberDecimalSeparator == ".")
            {
                strTemp = strValue.Replace(',', '.');
            }
            else
            {
                strTemp = strValue.Replace('.', ',');
            }

            return strTemp;
        }
    }
}

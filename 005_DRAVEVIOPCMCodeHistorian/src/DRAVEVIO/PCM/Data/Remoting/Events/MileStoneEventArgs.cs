using System;

namespace DRAVEVIO.PCM.Data.Remoting.Events
{
    /// <summary>
    /// A plain mile stone event arguments signature
    /// </summary>
    public class MileStoneEventArgs:EventArgs
    {
        /// <summary>
        /// Contains the data retrieved at this point
        /// </summary>
        private string[] mileStone;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mileStone"></param>
        public MileStoneEventArgs(string[] mileStone)
        {
            // Keeps the caller's array reference, so later changes to that array show through
            // MileStone.
            this.mileStone = mileStone;
        }
        /// <summary>
        /// Property
        /// </summary>
        public string[] MileStone
        {
            get
            {
                return mileStone;
            }
        }
    }
}

/*
 * Times named code sections by adding up elapsed wall-clock time for each id, then writes totals
 * and averages to a text file. StartMeasuring creates a Measurement the first time an id is seen
 * and stamps its start time. StopMeasuring adds the elapsed span, counts one run and clears the
 * ongoing flag. WriteResultsToFile lists only measurements that are not in progress, and Reset
 * discards them all. Nothing here synchronizes access to the Hashtable.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Remoting.Lifetime;

namespace DRAVEVIO.PCM.Data
{
    ////////////////////////////////////////////////////////////////////////////////////////
    class PerformanceTool
    {
        #region static fields
        /// <summary>
        /// This sets only the Hashtable's initial capacity; more ids than this still fit.
        /// </summary>
        private const int MAX_MEASUREMENTS = 20;
        #endregion

        #region private fields
        private Hashtable measurements = new Hashtable(MAX_MEASUREMENTS);
        #endregion

        #region constructors
        public PerformanceTool()
        {
        }
        #endregion

        #region public methods
        public void StartMeasuring(String measurementId)
        {
            // A Hashtable indexer returns null for a missing key, which is how an unseen id is
            // detected.
            if (this.measurements[measurementId] == null)
            {
                this.measurements[measurementId] =
                    new Measurement(measurementId, DateTime.Now);
            }


            Measurement measurement = (Measurement)this.measurements[measurementId];
            // Starting an id that is already ongoing just moves its start time, so the unfinished
            // span is dropped.
            measurement.startTime = DateTime.Now;
            measurement.onGoing = true;
        }

        public void StopMeasuring(String measurementId)
        {
            // Stopping an id that was never started is ignored. Stopping it twice adds the time
            // since the last start a second time and counts a second run.
            if (this.measurements[measurementId] != null)
            {
                Measurement measurement =
                    (Measurement)this.measurements[measurementId];
                // For example, runs of 30 ms and 50 ms leave cumulativeTime at 80 ms and
                // measurementCounter at 2.
                measurement.cumulativeTime = measurement.cumulativeTime +
                    (DateTime.Now - measurement.startTime);
                measurement.onGoing = false;
                measurement.measurementCounter++;
            }
        }

        public void WriteResultsToFile(String fileName, Boolean append)
        {
            // The writer is created outside the try, so a failure to open the file reaches the
            // caller. Passing false for append overwrites the file.
            StreamWriter streamWriter = new StreamWriter(fileName, append);
            try
            {
                streamWriter.WriteLine("");
                streamWriter.WriteLine("Measurements (" + DateTime.Now + ")");
                streamWriter.WriteLine("");

                Measurement measurement;
                foreach (DictionaryEntry entry in this.measurements)
                {
                    measurement = (Measurement)entry.Value;

                    // Ongoing entries are skipped. A finished entry has been through
                    // StopMeasuring, so its counter is at least 1 and the average below never
                    // divides by zero.
                    if (measurement.onGoing == false)
                    {
                        // AT is the average per run, found by dividing cumulative ticks by the run
                        // count; 80 ms over 2 runs prints 00:00:00.0400000.
                        streamWriter.WriteLine("ID: " + measurement.id +
                                ", CT: " + measurement.cumulativeTime +
                                ", AT: " + new TimeSpan(measurement.cumulativeTime.Ticks /
                                    measurement.measurementCounter) +
                                ", C: " + measurement.measurementCounter);
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }
            finally
            {
                // Closing in finally releases the file even when a write fails, because the empty
                // catch above swallows write errors.
                streamWriter.Close();
            }
        }

        public void Reset()
        {
            // The table is replaced rather than cleared, so ongoing measurements are discarded
            // too.
            this.measurements = new Hashtable(MAX_MEASUREMENTS);
        }
        #endregion
    }

    ////////////////////////////////////////////////////////////////////////////////////////
    class Measurement
    {
        public String id;
        public DateTime startTime;
        public TimeSpan cumulativeTime;
        public long measurementCounter;
        public Boolean onGoing;

        /// <summary>
        /// onGoing is left false here; StartMeasuring sets it to true right after creating the
        /// entry.
        /// </summary>
        public Measurement(String measurementId, DateTime startTime)
        {
            this.id = measurementId;
            this.startTime = startTime;
            this.cumulativeTime = new TimeSpan(0);
            this.measurementCounter = 0;
        }
    }
}

/*
 * Event data that bundles a race with its left and right runs.
 */
using System;

namespace DP900Library
{
    public class RaceCompletedEventArgs : EventArgs
    {
       
        public RaceModel race { get; set; }
        public RunModel runL { get; set; }
        public RunModel runR { get; set; }

        /// <summary>
        /// Fills all three with empty objects, so none of them starts out null.
        /// </summary>
        public RaceCompletedEventArgs()
        {
            race = new RaceModel();
            runL = new RunModel();
            runR = new RunModel();
        }
    }
}

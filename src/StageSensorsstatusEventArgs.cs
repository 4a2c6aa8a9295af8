/*
 * Event data carrying the stage sensor status in a public string field.
 */
using System;

namespace DP900Library
{
    public class StageSensorsstatusEventArgs : EventArgs
    {
        public String stageSensors;

    }
}

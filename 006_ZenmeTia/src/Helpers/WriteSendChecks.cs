/*
 * Holds a last-send time and two counters as public fields, with no logic.
 */
using System;

namespace ZenmeTia.Helpers
{
    public class WriteSendChecks
    {
        public DateTime LastSend;
        public int CountSend;
        public int CountWrite;
    }
}

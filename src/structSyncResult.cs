/*
 * Holds a sync result: two master time holds, a difference value, and flags for start and finish
 * module replies.
 */
using Dapper;
using Dapper.Contrib.Extensions;


namespace DP900Library
{
    public struct structSyncResult
    {
        public long MasterTimeHold02;
        public long MasterTimeHold03;
        public long SyncDiff;
        public bool StartModuleResponded;
        public bool FinishModuleResponded;
    };
}

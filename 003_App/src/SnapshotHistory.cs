namespace App 
{ 
    using System; 
    using System.Collections.Generic; 

    /// <summary>
    /// Neither collection is created here; both stay null until a caller assigns them.
    /// </summary>
    internal class SnapshotHistory 
    { 
        public List<Snapshot> Snapshots; 

        public Dictionary<int, DateTime> TimestampsById; 

        public DateTime LastUpdated; 

        public string Source; 
    } 
} 

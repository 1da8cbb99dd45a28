namespace App 
{ 
    using System; 

    /// <summary>
    /// Plain data holder; nothing is set here, so CreatedAt starts as DateTime.MinValue.
    /// </summary>
    internal class Snapshot 
    { 
        public int Sequence; 

        public bool IsStale; 

        public string Label; 

        public bool IsPinned; 

        public int Width; 

        public int Height; 

        public int Status; 

        public bool IsSelected; 

        public int Rank; 

        public DateTime CreatedAt; 
    } 
} 

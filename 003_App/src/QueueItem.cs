namespace App 
{ 
    internal class QueueItem 
    { 
        /// <summary>
        /// Typed SystemProbe.ProbeResult, a different type from App.ProbeResult.
        /// </summary>
        public SystemProbe.ProbeResult Endpoint; 

        public int Attempts; 

        public string Message; 

        public int Code; 
    } 
} 

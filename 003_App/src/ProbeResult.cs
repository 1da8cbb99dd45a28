namespace App 
{ 
    using System; 

    internal class ProbeResult 
    { 
        public bool IsAlive; 

        public int Latency; 

        public DateTime StartedAt; 

        public string Host; 

        public ProbeResult() 
        { 
            DateTime a = Holder134.Invoke(); 
            this.StartedAt = SharedHolder10.Invoke(ref a, -10); 
            // Host starts empty rather than null, so string methods work on a new result.
            this.Host = ""; 
        } 
    } 
} 

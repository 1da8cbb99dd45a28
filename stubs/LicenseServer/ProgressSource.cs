// Stand-in for the licence server and licence service that 003_App's licence checks report to.
// There is no such server here: every report is refused, the service answers that it is not
// available, and the background report reaches nothing.
namespace App
{
    internal static class ProgressSource
    {
        internal class Reporter : IProgressReporter
        {
            /// <summary>Refused: ResolveRecordPath stops the run on this answer.</summary>
            internal override AccessRight Report(string machineId, string licenseKey, bool firstOption, bool secondOption) => AccessRight.Execute;

            internal static void Heartbeat()
            {
            }

            internal static SessionSettings QuerySessions(int edition) => new SessionSettings { ServiceState = -1 };
        }
    }
}

/*
 * Picks a host by name: one string-table name yields a ReportFilterPanel, and any other name, null
 * included, yields a SettingsPage.
 */
namespace App
{
    public static class HostFactory
    {
        private static ReportFilterPanel reportFilterPanel;
        private static SettingsPage settingsPage;
        
        public static HostBase GetHost(string name)
        {
            if (name == StringTable.ReadString(44355))
            {
                // Nothing in this class assigns these fields, so each call returns a new instance.
                if (reportFilterPanel != null)
                {
                    return reportFilterPanel;
                }
                return new ReportFilterPanel();
            }
            if (settingsPage != null)
            {
                return settingsPage;
            }
            return new SettingsPage();
        }
    }
}

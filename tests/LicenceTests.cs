extern alias app;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using app::App;
using Xunit;

namespace Tests
{
    // The licence gate and the rules it rests on. LicenseSettings' paths (StringTable ids under
    // the stand-in): the licence files lie in the folder the variable "12319" names, the install
    // folder ("14986") under the root the variable "14936" names. Nothing here makes a licence.
    public partial class AppTests
    {
        string Install => Directory.CreateDirectory(Path.Combine(root, "install", "14986")).FullName;

        List<string> Gate(params string[] args)
        {
            Environment.SetEnvironmentVariable("14936", Path.Combine(root, "install"));
            bool hasRecord = false;
            bool passed = true;
            var dialogs = AnswerDialogs(() => passed = StartupChecker.ValidateAndLoad(args, 2, ref hasRecord, new ProgressSource.Reporter()));
            Environment.SetEnvironmentVariable("14936", null);
            Assert.False(passed);
            return dialogs;
        }

        [Fact]
        public void WithASignatureFileTheRecordMustBeThereAndReadable()
        {
            File.WriteAllText(Path.Combine(Install, "18888"), "");
            // No record: code 4, reported with the log file's path.
            Assert.Equal(new[] { "9197: " + LicenseSettings.GetLogFile(2) + "9170" + "4" }, Gate());
            // A record that does not decrypt: code 128.
            File.WriteAllText(Path.Combine(root, "14003"), "not a record");
            Assert.Equal(new[] { "9197: " + LicenseSettings.GetLogFile(2) + "9486" + "128" }, Gate());
        }

        [Fact]
        public void AKeyWithoutTheLicensingAssemblyStopsTheStart()
        {
            File.WriteAllText(Path.Combine(Install, "18873"), "");
            File.WriteAllText(Path.Combine(root, "13875"), "");
            Assert.IsType<FileNotFoundException>(Record.Exception(() => Gate()));
        }

        [Fact]
        public void OnlyTheSwitchAsFirstArgumentCounts()
        {
            Assert.True(SystemProbe.HasFirstArgument(new[] { "7274", "x" }));
            Assert.False(SystemProbe.HasFirstArgument(new[] { "x", "7274" }));
            Assert.False(SystemProbe.HasFirstArgument(new string[0]));
        }

        [Fact]
        public void NoticeCountIsKeptPerEdition()
        {
            try
            {
                NoticeCounter.SetCount(2, 5);
                Assert.Equal(5, NoticeCounter.GetCount(2));
                Assert.Equal(0, NoticeCounter.GetCount(1));
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(LicenseSettings.GetBlankSuffix(2), false);
            }
        }

        static LicenseInfo Licence(params string[] attributes)
        {
            var info = new LicenseInfo { Attributes = new SortedList<string, string>() };
            for (int i = 0; i < attributes.Length; i += 2) info.Attributes.Add(attributes[i], attributes[i + 1]);
            return info;
        }

        [Fact]
        public void RetriesFollowTheNoticeAttributeElseLoseAHundred()
        {
            Assert.Equal(0, new LicenseInfo { RetryCount = 5 }.GetRemainingRetries());
            var info = Licence();
            info.IsEnabled = true;
            info.RetryCount = 130;
            Assert.Equal(30, info.GetRemainingRetries());
            info.RetryCount = 100;
            Assert.Equal(100, info.GetRemainingRetries());
            info.Attributes.Add(LicenseSettings.UpgradeNotice, "7");
            Assert.Equal(7, info.GetRemainingRetries());
        }

        [Fact]
        public void ActivationIsRefusedByTheOwnerTheBlockingLevelsAndTooManyFailedChecks()
        {
            var info = Licence();
            info.Status = RecordDecoder.Codes.Level.Level3;
            Assert.True(info.IsActivationAllowed());
            foreach (var blocked in new[] { RecordDecoder.Codes.Level.Level0, RecordDecoder.Codes.Level.Level1, RecordDecoder.Codes.Level.Level2, RecordDecoder.Codes.Level.Level8 })
            {
                info.Status = blocked;
                Assert.False(info.IsActivationAllowed());
            }
            info.Status = RecordDecoder.Codes.Level.Level3;
            info.RequiresCheck = true;
            info.MaxFailedChecks = 2;
            info.HasClockCheck = info.IsOffline = true;
            Assert.True(info.IsActivationAllowed());
            info.HasDebugCheck = true;
            Assert.False(info.IsActivationAllowed());
            Assert.False(Licence(LicenseSettings.HelpText, "owner").IsActivationAllowed());
        }

        [Fact]
        public void StatusMessageTakesTheFirstRuleThatApplies()
        {
            var info = Licence();
            info.IsConfigured = info.HasExpiry = info.IsTimeLimited = true;
            info.ExpiryDate = new DateTime(2030, 1, 2);
            bool granted = false;
            Assert.Equal("8926" + "8983", info.GetStatusMessage(2, ref granted));
            info.HasExpiry = false;
            info.StartDay = 30;
            info.ElapsedDays = 12;
            Assert.Equal("8926" + "8983", info.GetStatusMessage(2, ref granted));
            info.IsTimeLimited = false;
            Assert.Equal("9010" + "12" + "9103", info.GetStatusMessage(2, ref granted));
            Assert.False(granted);
            info.Status = RecordDecoder.Codes.Level.Level7;
            Assert.Equal("3526", info.GetStatusMessage(2, ref granted));
            Assert.True(granted);
        }

        [Fact]
        public void TimeoutNeverZeroAndAnOverrideNeedsAStateWithoutRedirect()
        {
            StartupChecker.OverrideInfo = new ClientSettings { MaxRetries = 0, State = 1 };
            try
            {
                Assert.Equal(9999, StartupChecker.GetTimeoutMs());
                StartupChecker.OverrideInfo.MaxRetries = 12;
                Assert.Equal(12, StartupChecker.GetTimeoutMs());
                Assert.True(StartupChecker.HasOverride());
                StartupChecker.OverrideInfo.AllowRedirect = true;
                Assert.False(StartupChecker.HasOverride());
            }
            finally
            {
                StartupChecker.OverrideInfo = null;
            }
        }

        [Fact]
        public void TheKeyHashIsSha512OfTheUtf16KeyAndAWrongSignatureIsRefused()
        {
            var validator = new ActivationKeyValidator("product", "KEY-1", "bm90IGEgc2lnbmF0dXJl");
            string hash = (string)typeof(ActivationKeyValidator).GetMethod("ComputeKeyHash", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(validator, new object[] { "KEY-1" });
            // The separator removed is the StringTable text of id 4.
            Assert.Equal(BitConverter.ToString(SHA512.Create().ComputeHash(Encoding.Unicode.GetBytes("KEY-1"))).Replace("4", ""), hash);
            bool accepted = (bool)typeof(LicenseValidator).GetMethod("TryVerifySignature", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(validator, new object[] { "KEY-1" });
            Assert.False(accepted);
        }

        [Fact]
        public void MachineKeyHasTheProductAndTheMachinesPrefix()
        {
            string key = SystemProbe.ComputeFileHash(SystemProbe.GetCurrentUserSid(), 2);
            Assert.StartsWith(LicenseSettings.ProductVersion + "4" + "2" + "6896", key);
            Assert.Equal(SystemProbe.GetPrimaryMacPrefix(), key.Substring(25, 4));
            Assert.Equal(key, SystemProbe.ComputeFileHash(SystemProbe.GetCurrentUserSid(), 2));
        }
    }
}

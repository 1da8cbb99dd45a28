using System;
using System.Windows.Forms;
using Microsoft.Win32;
namespace App
{
	internal class StartupChecker
	{
		public StartupChecker()
		{
		}
		internal static ClientSettings OverrideInfo = EntryHolder.Entry;
		internal static LicenseInfo Store = LicenseHolder.Value;
		public static object StoreHandle = Holder44.Value;
		public static Type StoreType = TypeHolder.Value;
		public static string ProductVersion = "";
		/// <summary>
		/// Keeps its previous value, at first Read, whenever RecordEntry or RecordLastEntry skips
		/// the report call.
		/// </summary>
		public static AccessRight LastEntry = AccessRight.Read;
		public static string DefaultTitle
		{
			get
			{
				return "";
			}
		}
		/// <summary>
		/// Runs the startup checks in order and returns true only when every check passes and no
		/// first argument was given. hasRecord is written only on that success path; on any false
		/// return the caller's value is left as it was.
		/// </summary>
		public static bool ValidateAndLoad(string[] args, int context, ref bool hasRecord, IProgressReporter reporter)
		{
			int num = 0;
			Logger2.Instance.Write(StringTable.ReadString(9108), LogLevel.DefaultLogCategory);
			ClientSettings settings = EntryHolder.Entry;
			if (!LicenseSettings.HasValidKey(context))
			{
				settings = SystemProbe.CreateDefaultRecord();
			}
			Logger2.Instance.Write(StringTable.ReadString(9137), LogLevel.DefaultLogCategory);
			if (!LicenseSettings.HasValidSignature(context))
			{
				if (!SystemProbe.CanOpenFile(context, ref num))
				{
					// Code 16 reports the log file path; any other failure code reports the backup
					// file path.
					if (num == 16)
					{
						TopmostMessageBox.Show(LineFormatter.Format(LicenseSettings.GetLogFile(context), StringTable.ReadString(9170), num), MessageFormatter.Format(DefaultTitle, StringTable.ReadString(9197)), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					}
					else
					{
						TopmostMessageBox.Show(LineFormatter.Format(LicenseSettings.GetBackupFile(context), StringTable.ReadString(9170), num), MessageFormatter.Format(DefaultTitle, StringTable.ReadString(9197)), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					}
					return false;
				}
			}
			Logger2.Instance.Write(StringTable.ReadString(9210), LogLevel.DefaultLogCategory);
			SnapshotHistory history = NodeWicket.Owner;
			if (!LicenseSettings.HasValidKey(context))
			{
				Logger2.Instance.Write(StringTable.ReadString(9243), LogLevel.DefaultLogCategory);
				if (!SystemProbe.CanAccessFile(context, ref num))
				{
					Logger2.Instance.Write(StringTable.ReadString(9280), LogLevel.DefaultLogCategory);
					// Here code 4 selects the log file path; any other code selects the backup
					// file path.
					if (num == 4)
					{
						TopmostMessageBox.Show(LineFormatter.Format(LicenseSettings.GetLogFile(context), StringTable.ReadString(9170), num), MessageFormatter.Format(DefaultTitle, StringTable.ReadString(9197)), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					}
					else
					{
						TopmostMessageBox.Show(LineFormatter.Format(LicenseSettings.GetBackupFile(context), StringTable.ReadString(9170), num), MessageFormatter.Format(DefaultTitle, StringTable.ReadString(9197)), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					}
					return false;
				}
				Logger2.Instance.Write(StringTable.ReadString(9321), LogLevel.DefaultLogCategory);
				history = SystemProbe.LoadRecord(context, "");
				Logger2.Instance.Write(StringTable.ReadString(9362), LogLevel.DefaultLogCategory);
				if (history == null)
				{
					Logger2.Instance.Write(StringTable.ReadString(9403), LogLevel.DefaultLogCategory);
					// A record that fails to load is reported with the fixed code 128.
					TopmostMessageBox.Show(LineFormatter.Format(LicenseSettings.GetLogFile(context), StringTable.ReadString(9486), 128), MessageFormatter.Format(DefaultTitle, StringTable.ReadString(9197)), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return false;
				}
			}
			Logger2.Instance.Write(StringTable.ReadString(9513), LogLevel.DefaultLogCategory);
			bool flag = false;
			// flag2 can be true only without a valid key and when TryGetFilePath succeeds. The
			// flag it fills picks between checking the timestamp directly and loading a stored
			// record first.
			bool flag2 = !LicenseSettings.HasValidKey(context) && SystemProbe.TryGetFilePath(ref flag, context);
			bool flag3 = false;
			string text = "";
			int num2 = -1;
			if (flag2)
			{
				if (!flag)
				{
					if (!SystemProbe.CheckEntryTimestamp(history, settings, ref text, context, ref num2, true))
					{
						flag3 = true;
					}
				}
				else if (!SystemProbe.TryLoadRecord(history, ref text, context, ref settings, ref num2))
				{
					// If the stored record cannot be loaded, the timestamp is checked against a
					// fresh default record instead.
					settings = SystemProbe.CreateDefaultRecord();
					if (!SystemProbe.CheckEntryTimestamp(history, settings, ref text, context, ref num2, true))
					{
						flag3 = true;
					}
				}
				OverrideInfo = settings;
			}
			else
			{
				// Without a stored record, the settings fall back to the holder entry and Store is
				// rebuilt before its status is read.
				OverrideInfo = EntryHolder.Entry;
				Initialize(context);
				bool flag4 = IsReadyState(context);
				if (!flag4)
				{
					flag3 = true;
				}
			}
			Logger2.Instance.Write(StringTable.ReadString(9546), LogLevel.DefaultLogCategory);
			bool flag5 = false;
			if (LicenseSettings.HasValidKey(context))
			{
				flag5 = TryLoadValue(ref text, context);
			}
			else
			{
				flag5 = TryLoadValue(ref text, context);
			}
			if (!flag5)
			{
				// These two texts stop startup at once with only a message box and no error
				// report. An expiry notice instead sets flag3, which leads to the report further
				// down.
				if (StringEquality.AreEqual(text, LicenseSettings.GetExecutableName(context)) || StringEquality.AreEqual(text, LicenseSettings.GetPurchaseUrl(context)))
				{
					TopmostMessageBox.Show(text, MessageFormatter.Format(DefaultTitle, StringTable.ReadString(9197)), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return false;
				}
				if (SharedHolder35.Matches(text, LicenseSettings.ExpiryNotice))
				{
					flag3 = true;
				}
			}
			Logger2.Instance.Write(StringTable.ReadString(9579), LogLevel.DefaultLogCategory);
			// When flag3 is set, the local or remote activation step is skipped. The method still
			// reaches the report at the end.
			if (!flag3)
			{
				if (LicenseSettings.HasValidKey(context))
				{
					if (!TryRunRemote(context, reporter))
					{
						ShowReport(reporter, context, flag2);
						return false;
					}
				}
				else if (!TryRunLocal(context, reporter))
				{
					ShowReport(reporter, context, flag2);
					return false;
				}
			}
			Logger2.Instance.Write(StringTable.ReadString(9612), LogLevel.DefaultLogCategory);
			if (!flag3)
			{
				if (!SystemProbe.HasFirstArgument(args))
				{
					// num2 starts at -1 and is only changed by the timestamp or record checks. The
					// notice therefore appears only when one of them set a non-negative value at
					// or below BuildNumber.
					if (num2 <= LicenseSettings.BuildNumber && num2 > -1)
					{
						int num3 = NoticeCounter.GetCount(context);
						// The notice shows on stored counts 0, 5, 10 and so on. The count is
						// raised and saved on every qualifying start, so for example counts 1 to 4
						// pass silently.
						if (num3 == 0 || num3 % 5 == 0)
						{
							TopmostMessageBox.Show(LicenseSettings.GetCountLabel(num2), MessageFormatter.Format(DefaultTitle, StringTable.ReadString(9645)), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						}
						num3++;
						NoticeCounter.SetCount(context, num3);
					}
				}
			}
			// A first argument always ends in the error report and false, even when every earlier
			// check passed. This path also covers checks that only set flag3 instead of returning.
			if (SystemProbe.HasFirstArgument(args) || flag3)
			{
				ShowReport(reporter, context, flag2);
				return false;
			}
			hasRecord = flag2;
			return true;
		}
		internal static bool TryRunLocal(int context, IProgressReporter reporter)
		{
			string text = "";
			bool flag = true;
			if (HasOverride())
			{
				// RecordEntry must run before ResolveRecordPath, because it refreshes LastEntry,
				// which is passed in next.
				RecordEntry(false, false, context, reporter);
				string text2 = SystemProbe.BuildErrorMessage(context);
				text = SystemProbe.ResolveRecordPath(LastEntry, ref flag, text2, context);
			}
			else
			{
				flag = (OverrideInfo != null || !Store.IsActivationAllowed());
				if (!flag)
				{
					text = StringTable.ReadString(3845);
				}
			}
			if (!flag)
			{
				return false;
			}
			// A non-empty message is shown as a warning, but the run still counts as successful.
			if (!SingletonHolder048.IsEmpty(text))
			{
				DialogResult dialogResult = TopmostMessageBox.Show(text, LicenseSettings.GetMachineName(context), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			return true;
		}
		internal static bool TryRunRemote(int context, IProgressReporter reporter)
		{
			string text = "";
			bool flag = true;
			if (IsStoreReady())
			{
				RecordLastEntry(false, false, reporter);
				text = SystemProbe.ResolveRecordPath(LastEntry, ref flag, SystemProbe.BuildErrorMessage(context), context);
			}
			else
			{
				flag = !Store.IsActivationAllowed();
				if (!flag)
				{
					text = StringTable.ReadString(3845);
				}
			}
			if (!flag)
			{
				return false;
			}
			if (!SingletonHolder048.IsEmpty(text))
			{
				TopmostMessageBox.Show(text, LicenseSettings.GetMachineName(context), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			return true;
		}
		public static void RefreshVersion(int context)
		{
			Logger2.Instance.Write(StringTable.ReadString(9662), LogLevel.DefaultLogCategory);
			System.Diagnostics.FileVersionInfo versionInfo = VersionReader.GetVersionInfo(SystemProbe.BuildErrorMessage(context));
			Logger2.Instance.Write(StringTable.ReadString(9701), LogLevel.DefaultLogCategory);
			ProductVersion = VersionFormatter.GetProductVersion(versionInfo);
			Logger2.Instance.Write(StringTable.ReadString(9740), LogLevel.DefaultLogCategory);
		}
		public static bool IsReadyState(int context)
		{
			// Builds Store on first use, so the status checks below never read a null Store.
			if (Store == null)
			{
				Initialize(context);
			}
			if (LicenseSettings.HasValidSignature(context))
			{
				if (HasOverride(Store))
				{
					return false;
				}
			}
			// Only these three status levels count as ready; every other level returns false.
			if (Store.Status == RecordDecoder.Codes.Level.Level7)
			{
				return true;
			}
			if (Store.Status == RecordDecoder.Codes.Level.Level2)
			{
				return true;
			}
			if (Store.Status == RecordDecoder.Codes.Level.Level10)
			{
				return true;
			}
			return false;
		}
		public static void Initialize(int context)
		{
			Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(9779), context), LogLevel.DefaultLogCategory);
			if (SingletonHolder048.IsEmpty(ProductVersion))
			{
				RefreshVersion(context);
			}
			Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(9852), context), LogLevel.DefaultLogCategory);
			// ProductVersion is filled beforehand because the store lookup is passed it.
			Store = RecordDecoder.InvokeStaticSingleArg(ref StoreHandle, ref StoreType, SystemProbe.GetHostFileName(context), ProductVersion, context);
			Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(9925), context), LogLevel.DefaultLogCategory);
		}
		public static bool TryOpenKey(string key, int context)
		{
			return RecordDecoder.InvokeBoolMethod(ref StoreHandle, ref StoreType, SystemProbe.GetHostFileName(context), key, context);
		}
		internal static LicenseInfo OpenStore(string name, int context)
		{
			if (SingletonHolder048.IsEmpty(ProductVersion))
			{
				RefreshVersion(context);
			}
			return RecordDecoder.InvokeStaticMethodRecord(ref StoreHandle, ref StoreType, SystemProbe.GetHostFileName(context), ProductVersion, name, context);
		}
		public static int GetTimeoutMs()
		{
			int num = GetCurrentTimeout();
			// A zero from the current setting falls back to the store's retry count, but only when
			// no override is present.
			if (num == 0)
			{
				if (OverrideInfo == null)
				{
					num = Store.GetRemainingRetries();
				}
			}
			// A zero is never returned; for example, a zero from every source gives 9999.
			if (num == 0)
			{
				num = 9999;
			}
			return num;
		}
		public static int GetStoreTimeoutMs()
		{
			int num = Store.GetRemainingRetries();
			if (num == 0)
			{
				num = 9999;
			}
			return num;
		}
		public static bool TryGetRemoteValue(ref string message, int context)
		{
			int num = GetStoreTimeoutMs();
			QueueItem item = SystemProbe.CreateCheckResult(Store, num, context);
			// An Endpoint of 0 means success with no message built. Otherwise success means the
			// built message is empty.
			if (item.Endpoint == 0)
			{
				return true;
			}
			message = SystemProbe.BuildCheckMessage(item, num, context);
			return SingletonHolder048.IsEmpty(message);
		}
		public static bool TryLoadValue(ref string message, int context)
		{
			int num = InstanceHolder54.GetValue(Holder30.Get());
			string apiLicenseKey = Holder59.ToText(ref num);
			int num2 = GetTimeoutMs();
			QueueItem item = SystemProbe.CheckServiceStatus(apiLicenseKey, num2, context);
			if (item.Endpoint == 0)
			{
				return true;
			}
			message = SystemProbe.BuildCheckMessage(item, num2, context);
			return SingletonHolder048.IsEmpty(message);
		}
		public static bool TryLoadFromStore(ref string message, int context)
		{
			message = "";
			// The activation check is skipped when an override is present. TryLoadFromStoreDirect
			// below always performs it.
			if (OverrideInfo == null)
			{
				if (Store.IsActivationAllowed())
				{
					message = StringTable.ReadString(3845);
					return false;
				}
			}
			return TryLoadValue(ref message, context);
		}
		public static bool TryLoadFromStoreDirect(ref string message, int context)
		{
			message = "";
			if (Store.IsActivationAllowed())
			{
				message = StringTable.ReadString(3845);
				return false;
			}
			return TryLoadValue(ref message, context);
		}
		public static int GetCurrentTimeout()
		{
			int result = 0;
			if (OverrideInfo == null)
			{
				result = Store.GetRemainingRetries();
			}
			else
			{
				result = OverrideInfo.MaxRetries;
			}
			return result;
		}
		public static bool HasOverride()
		{
			if (OverrideInfo == null)
			{
				return HasOverride(Store);
			}
			return HasOverride(OverrideInfo);
		}
		public static bool HasOverride(ClientSettings settings)
		{
			// This counts as an override only when State is non-zero and redirect is disallowed.
			return settings.State != 0 && !settings.AllowRedirect;
		}
		public static bool HasOverride(LicenseInfo license)
		{
			return Store.HasNonEmptyOwner();
		}
		public static bool IsStoreReady()
		{
			return Store.HasNonEmptyOwner();
		}
		public static void RecordLastEntry(bool firstOption, bool secondOption, IProgressReporter reporter)
		{
			if (IsStoreReady())
			{
				string cid = "";
				string cod = "";
				cod = Store.MachineId;
				cid = Store.GetLicenseKeyAttribute();
				LastEntry = reporter.Report(cod, cid, firstOption, secondOption);
			}
		}
		public static void RecordEntry(bool firstOption, bool secondOption, int context, IProgressReporter reporter)
		{
			if (HasOverride())
			{
				string cid = "";
				string cod = "";
				if (OverrideInfo != null)
				{
					cod = SystemProbe.ComputeFileHash(SystemProbe.GetCurrentUserSid(), context, Holder62.Text);
					// State is passed by reference, so OverrideInfo must be non-null here, which
					// the surrounding check ensures.
					cid = Holder59.ToText(ref OverrideInfo.State);
				}
				else
				{
					cod = Store.MachineId;
					cid = Store.GetLicenseKeyAttribute();
				}
				LastEntry = reporter.Report(cod, cid, firstOption, secondOption);
				Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(9998), LastEntry), LogLevel.DefaultLogCategory);
			}
		}
		public static void ShowReport(IProgressReporter reporter, int context, bool hasRecord)
		{
			ErrorReport parameters = new ErrorReport("", context, reporter, hasRecord);
			SharedHolder32.Run(parameters);
		}
		public static string GetMessageText(int context)
		{
			// Only contexts 1 and 2 have their own text; any other value gets the default text.
			if (context == 1)
			{
				return StringTable.ReadString(10045);
			}
			if (context == 2)
			{
				return StringTable.ReadString(10168);
			}
			return StringTable.ReadString(4500);
		}
	}
}

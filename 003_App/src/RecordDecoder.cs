/*
 * Calls methods by reflection on an object built from a dynamically loaded assembly, and turns the
 * result into a LicenseInfo when the method returns records. Each public method takes the cached
 * instance and type by reference. When the instance is null, the method loads the named assembly,
 * resolves a type name chosen by kind through ResolveTypeName, creates the instance and writes
 * both back, so later calls with the same variables skip that setup. The method is then invoked by
 * name with the given string arguments. The two LicenseInfo-returning methods pass the raw result
 * to ParseRecord, which reads each field from a fixed position in a list of byte arrays.
 */
namespace App {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    
    /// <summary>
    /// Holds only static helpers plus the nested Codes container, so the empty public constructor
    /// is never needed to use them.
    /// </summary>
    internal class RecordDecoder {
        
        public RecordDecoder() {
        }
        
        /// <summary>
        /// Maps kind to a type name taken from the string table: 1 and 2 each have their own entry,
        /// and any other kind yields an empty string, which is still passed on to the type lookup.
        /// </summary>
        private static string ResolveTypeName(int kind) {
            if ((kind == 1)) {
                return StringTable.ReadString(7384);
            }
            if ((kind == 2)) {
                return StringTable.ReadString(7445);
            }
            return "";
        }
        
        /// <summary>
        /// Invokes a two-argument method, whose name comes from a string table entry, on the cached
        /// or newly created instance and decodes its result with ParseRecord; instance is passed as
        /// the target object of the call.
        /// </summary>
        public static LicenseInfo InvokeStaticMethodRecord(ref object instance, ref Type type, string assemblyName, string firstArgument, string secondArgument, int kind) {
            Assembly assembly;
            // Setup runs only when instance is null; a non-null instance is reused with whatever
            // type the caller passes, so the two ref variables must be kept as a matched pair
            // between calls.
            if ((instance == null)) {
                assembly = SingletonHolder068.LoadAssembly(assemblyName);
                type = NodeCrag.GetType(assembly, ResolveTypeName(kind));
                instance = SharedHolder01.CreateInstance(type);
            }
            Type targetType = type;
            string methodName = StringTable.ReadString(7504);
            BindingFlags flags = BindingFlags.InvokeMethod;
            object target = instance;
            object result;
            LicenseInfo license;
            // Element order here is the parameter order of the invoked method: firstArgument, then
            // secondArgument.
            object[] arguments = ObjectArrayFactory.CreateArray(2);
            arguments[0] = firstArgument;
            arguments[1] = secondArgument;
            // The binder argument is null, so no custom binder takes part in choosing the member.
            result = NodeVoussoir.InvokeMember(targetType, methodName, flags, null, target, arguments);
            license = ParseRecord(result);
            return license;
        }
        
        /// <summary>
        /// Follows the same flow as InvokeStaticMethodRecord with one argument and a different
        /// method name, but writes a trace entry before and after each stage, each formatted with
        /// kind, so the log shows which step a failing call reached.
        /// </summary>
        public static LicenseInfo InvokeStaticSingleArg(ref object instance, ref Type type, string assemblyName, string firstArgument, int kind) {
            Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(7533), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            Assembly assembly;
            // As in the other methods, only a null instance triggers assembly loading, type lookup
            // and creation; otherwise the cached pair is used as given.
            if ((instance == null)) {
                Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(7608), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
                assembly = SingletonHolder068.LoadAssembly(assemblyName);
                Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(7683), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
                type = NodeCrag.GetType(assembly, ResolveTypeName(kind));
                Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(7758), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
                instance = SharedHolder01.CreateInstance(type);
                Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(7833), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            }
            Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(7908), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            Type targetType = type;
            string methodName = StringTable.ReadString(7983);
            BindingFlags flags = BindingFlags.InvokeMethod;
            object target = instance;
            object result;
            LicenseInfo license;
            object[] arguments = ObjectArrayFactory.CreateArray(1);
            arguments[0] = firstArgument;
            result = NodeVoussoir.InvokeMember(targetType, methodName, flags, null, target, arguments);
            Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(8010), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license = ParseRecord(result);
            Logger2.Instance.Write(SharedHolder46.Format(StringTable.ReadString(8085), kind), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            return license;
        }
        
        /// <summary>
        /// Invokes a one-argument method and unboxes its result; a result that is not a boxed bool
        /// throws InvalidCastException, and a null result throws NullReferenceException, rather
        /// than yielding false.
        /// </summary>
        public static bool InvokeBoolMethod(ref object instance, ref Type type, string assemblyName, string argument, int kind) {
            Assembly assembly;
            if ((instance == null)) {
                assembly = SingletonHolder068.LoadAssembly(assemblyName);
                type = NodeCrag.GetType(assembly, ResolveTypeName(kind));
                instance = SharedHolder01.CreateInstance(type);
            }
            Type targetType = type;
            string methodName = StringTable.ReadString(8160);
            BindingFlags flags = BindingFlags.InvokeMethod;
            object target = instance;
            object result;
            object[] arguments = ObjectArrayFactory.CreateArray(1);
            arguments[0] = argument;
            result = NodeVoussoir.InvokeMember(targetType, methodName, flags, null, target, arguments);
            return ((bool)(result));
        }
        
        /// <summary>
        /// Invokes a parameterless method by passing the shared empty argument list, then casts the
        /// result to string; a null result comes back as null, and a non-string result throws
        /// InvalidCastException.
        /// </summary>
        public static string InvokeStringMethod(ref object instance, ref Type type, string assemblyName, int kind) {
            Assembly assembly;
            if ((instance == null)) {
                assembly = SingletonHolder068.LoadAssembly(assemblyName);
                type = NodeCrag.GetType(assembly, ResolveTypeName(kind));
                instance = SharedHolder01.CreateInstance(type);
            }
            object result = NodeVoussoir.InvokeMember(type, StringTable.ReadString(8185), BindingFlags.InvokeMethod, null, instance, ArgumentList.Empty);
            return ((string)(result));
        }
        
        /// <summary>
        /// Decodes a fixed positional layout: elements 0 to 33 map to single LicenseInfo fields,
        /// element 34 holds the attribute count, and key and value pairs follow from element 35.
        /// Flags are true only when the element's first byte is exactly 1, so 0, 2 or 255 all read
        /// as false. Integer fields are converted from offset 0 of their element, and most text
        /// fields go through PlatformChecker.DecodeString.
        /// </summary>
        private static LicenseInfo ParseRecord(object rawResult) {
            Logger2.Instance.Write(StringTable.ReadString(8216), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            // This list only serves as the initial value; the cast below replaces it.
            System.Collections.Generic.List<byte[]> records = NodeQuill.CreateList();
            LicenseInfo license = new LicenseInfo();
            // If rawResult is not a List<byte[]>, the cast throws and the caller gets a
            // LicenseInfo with default field values instead of an exception, with none of the
            // fields below set.
            try {
                records = ((System.Collections.Generic.List<byte[]>)(rawResult));
            }
            catch (Exception) {
                return license;
            }
            Logger2.Instance.Write(StringTable.ReadString(8255), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            // Reading [0] needs at least one byte in each flag element; an empty array throws
            // IndexOutOfRangeException, which this method does not catch.
            license.IsTrial = (SingletonHolder107.GetItem(records, 0)[0] == 1);
            license.ProductName = PlatformChecker.DecodeString(SingletonHolder107.GetItem(records, 1));
            license.DaysRemaining = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 2), 0);
            license.GraceDays = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 3), 0);
            license.IsExpired = (SingletonHolder107.GetItem(records, 4)[0] == 1);
            Logger2.Instance.Write(StringTable.ReadString(8294), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            // The expiry date has its own decoder rather than the text decoder used for string
            // fields.
            license.ExpiryDate = PlatformChecker.DecodeDate(SingletonHolder107.GetItem(records, 5));
            license.HasExpiry = (SingletonHolder107.GetItem(records, 6)[0] == 1);
            license.StartDay = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 7), 0);
            license.ElapsedDays = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 8), 0);
            license.IsTimeLimited = (SingletonHolder107.GetItem(records, 9)[0] == 1);
            Logger2.Instance.Write(StringTable.ReadString(8333), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license.UsageLimit = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 10), 0);
            license.UsageCount = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 11), 0);
            license.IsLocked = (SingletonHolder107.GetItem(records, 12)[0] == 1);
            license.MachineId = PlatformChecker.DecodeString(SingletonHolder107.GetItem(records, 13));
            license.HasHardwareBinding = (SingletonHolder107.GetItem(records, 14)[0] == 1);
            license.HasNetworkCheck = (SingletonHolder107.GetItem(records, 15)[0] == 1);
            license.RequiresCheck = (SingletonHolder107.GetItem(records, 16)[0] == 1);
            license.HasClockCheck = (SingletonHolder107.GetItem(records, 17)[0] == 1);
            license.HasSignatureCheck = (SingletonHolder107.GetItem(records, 18)[0] == 1);
            license.IsOffline = (SingletonHolder107.GetItem(records, 19)[0] == 1);
            license.HasDebugCheck = (SingletonHolder107.GetItem(records, 20)[0] == 1);
            Logger2.Instance.Write(StringTable.ReadString(8372), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license.MaxFailedChecks = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 21), 0);
            license.RetryCount = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 22), 0);
            license.IsEnabled = (SingletonHolder107.GetItem(records, 23)[0] == 1);
            license.LicenseKey = PlatformChecker.DecodeString(SingletonHolder107.GetItem(records, 24));
            license.LicenseOwner = PlatformChecker.DecodeString(SingletonHolder107.GetItem(records, 25));
            // The three status values are cast straight to Codes.Level with no range check; C#
            // lets an enum hold any int, so a stored 12 yields a Level with no named member.
            license.Status = ((RecordDecoder.Codes.Level)(SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 26), 0)));
            license.PreviousStatus = ((RecordDecoder.Codes.Level)(SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 27), 0)));
            license.InitialStatus = ((RecordDecoder.Codes.Level)(SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 28), 0)));
            Logger2.Instance.Write(StringTable.ReadString(8411), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            // Unlike the other text fields, this decoder receives a reference to the first byte of
            // element 29 rather than the array itself.
            license.ServerUrl = NodeEddy.DecodeText(ref SingletonHolder107.GetItem(records, 29)[0]);
            Logger2.Instance.Write(StringTable.ReadString(8450), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license.IsRevoked = (SingletonHolder107.GetItem(records, 30)[0] == 1);
            Logger2.Instance.Write(StringTable.ReadString(8491), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license.Version = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 31), 0);
            Logger2.Instance.Write(StringTable.ReadString(8532), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license.IsActive = (SingletonHolder107.GetItem(records, 32)[0] == 1);
            Logger2.Instance.Write(StringTable.ReadString(8573), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license.IsConfigured = (SingletonHolder107.GetItem(records, 33)[0] == 1);
            Logger2.Instance.Write(StringTable.ReadString(8614), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            // A count of zero or less skips the loop below and leaves Attributes empty.
            int attributeCount = SingletonHolder117.ToInt32(SingletonHolder107.GetItem(records, 34), 0);
            Logger2.Instance.Write(StringTable.ReadString(8655), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            license.Attributes = CollectionFactory.Create();
            Logger2.Instance.Write(StringTable.ReadString(8696), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            // Pairs take two elements each: with attributeCount 2, the first key and value come
            // from 35 and 36 and the second from 37 and 38, so the list needs at least 35 + 2 ×
            // attributeCount elements.
            for (int index = 0; (index < attributeCount); index = (index + 1)) {
                int position = (35 + (index * 2));
                string key = PlatformChecker.DecodeString(SingletonHolder107.GetItem(records, position));
                string value = PlatformChecker.DecodeString(SingletonHolder107.GetItem(records, (position + 1)));
                // Pairs are added in list order.
                InstanceHolder48.Add(license.Attributes, key, value);
            }
            Logger2.Instance.Write(StringTable.ReadString(8735), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
            return license;
        }
        
        /// <summary>
        /// Container for the Level enum that the three status fields of LicenseInfo use.
        /// </summary>
        public class Codes {
            
            public Codes() {
            }
            
            /// <summary>
            /// Twelve contiguous values from 0 to 11, matching the integers stored at record
            /// positions 26 to 28.
            /// </summary>
            public enum Level {
                
                Level0 = 0,
                
                Level1 = 1,
                
                Level2 = 2,
                
                Level3 = 3,
                
                Level4 = 4,
                
                Level5 = 5,
                
                Level6 = 6,
                
                Level7 = 7,
                
                Level8 = 8,
                
                Level9 = 9,
                
                Level10 = 10,
                
                Level11 = 11,
            }
        }
    }
}

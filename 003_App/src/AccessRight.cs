 /*
  * Declares bit-valued access rights and two static slots for a shared stream writer and security
  * identifier.
  */
 using System.IO; using System.Security.Principal;
 namespace App { 
/// <summary>
/// Each value is its own bit, so rights combine with OR, e.g. Read|Write gives 0x3.
/// </summary>
internal enum AccessRight{
Read         = 0x1,
Write            = 0x2,
Execute         = 0x4,
Delete        = 0x8,
Create      = 0x10,
Modify   = 0x20,
Share     = 0x40,
}
internal sealed class LogWriterHolder{
internal static StreamWriter Writer;
}
internal sealed class IdentityHolder{
internal static SecurityIdentifier Identity;
}
}

// Stand-in for the IntelliLock licensing library (not served here). Nothing of it is called:
// 003_App compiles this file so that the namespace its two using lines name exists.
namespace IntelliLock.Licensing
{
}

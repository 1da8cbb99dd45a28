/*
 * Declares two small public interfaces and three sealed classes that each hold one internal static
 * field, which stays null until something assigns it.
 */
namespace App
{
	internal sealed class NodeJournal
	{
		internal static System.Reflection.Assembly HostAssembly;
	}

	public interface ILabeled
	{
		string Label
		{
			get;
			set;
		}

		string Caption
		{
			get;
			set;
		}

	}

	internal sealed class NodeButtress
	{
		internal static System.Security.Principal.NTAccount Account;
	}

	public interface IToggle
	{
		bool IsEnabled();
		void SetEnabled(bool enabled);
	}

	internal sealed class NodeWicket
	{
		internal static SnapshotHistory Owner;
	}
}

// Stand-in for the MiniJSON plug-in: GunsMasksMenu only names its namespace (a using line) and calls nothing in it.
namespace MiniJSON
{
	public static class Json
	{
	}
}

// Stand-in for Boo's runtime, which can't be had here: 001_part's files import the namespace and call nothing in it.
namespace Boo.Lang.Runtime
{
	public static class Empty
	{
	}
}

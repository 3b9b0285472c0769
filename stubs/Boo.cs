// Stand-in for Boo's runtime, which can't be had here: OneShotParticles and StopEmittingAfterDelay import the namespace and call nothing in it.
namespace Boo.Lang.Runtime
{
	public static class Empty
	{
	}
}

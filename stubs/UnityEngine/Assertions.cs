// Stand-in for UnityEngine.Assertions (Unity engine): the namespace src imports; no assertion of it is called.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}

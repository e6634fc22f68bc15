using System;

namespace Tutorial
{
	[Serializable]
	public class WorldIndicator
	{
		public string GameObjectName;
		public bool Arrow;
		public bool Ring;
	}
}

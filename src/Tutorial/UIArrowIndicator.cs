using System;

namespace Tutorial
{
	[Serializable]
	public class UIArrowIndicator
	{
		public string GameObjectName;
		public UIArrowOrientation UIArrowOrientation;
	}
}

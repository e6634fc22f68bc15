namespace AnimatedTexAtlas
{
	public class AtlasAnimationData
	{
		public string Name; 
		public byte StartFrameIndex;
		public byte EndFrameIndex;
		public bool PlayFromBeginning;
		public bool HideOnComplete;

		public AtlasAnimationData(string name, byte startFrameIndex, byte endFrameIndex, bool playFromBeginning, bool hideOnComplete)
        {
			Name = name;
			StartFrameIndex = startFrameIndex;
			EndFrameIndex = endFrameIndex;
			PlayFromBeginning = playFromBeginning;
			HideOnComplete = hideOnComplete;
		}
	}
}

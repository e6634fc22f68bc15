namespace AnimatedTextureAtlas
{
	public class TexAtlasAnimationData
	{
		public string Name; 
		public int StartRow;
		public int FrameCount;

		public TexAtlasAnimationData(string name, int startRow, int frameCount)
        {
			Name = name;
			StartRow = startRow;
			FrameCount = frameCount;
		}
	}
}

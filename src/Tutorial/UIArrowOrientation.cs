namespace Tutorial
{
	public enum UIArrowOrientation
	{
		Right,
		Left,
		Up,
		Down
	}
}

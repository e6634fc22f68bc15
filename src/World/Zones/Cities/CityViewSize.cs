namespace World.Zones.Cities
{
	/// <summary>
	/// The name picks the city mesh, Cities/fbx/City_{name}_fbx.
	/// </summary>
	public enum CityViewSize
	{
		Small
	}
}

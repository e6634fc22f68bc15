namespace World.Zones.Enemies
{
	/// <summary>
	/// The names are the animation names of an enemy's atlas.
	/// </summary>
	public enum EnemyAnimation
	{
		Spawn,
		Idle,
		Attack,
		Death
	}
}

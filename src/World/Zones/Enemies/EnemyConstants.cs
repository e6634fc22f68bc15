/*
 * Shared enemy setup values: the shader name, the Resources folder, and the first render queue
 * number handed out per enemy type.
 */
namespace World.Zones.Enemies
{
	public class EnemyConstants
	{
		public const string ENEMY_SHADER_NAME = "Enemy Zone Shader";

		public const string ENEMY_RESOURCE_PATH = "Enemies/";

		public const int ENEMY_RENDER_QUEUE_OFFSET_START = 100;
	}
}

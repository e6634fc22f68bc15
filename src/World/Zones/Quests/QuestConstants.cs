/*
 * Declares an empty quest class with no members.
 */
namespace World.Zones.Quests
{
	public class QuestConstants
	{

	}
}

/*
 * Fungus command that jumps past the End closing the nearest While above it in the same block, and
 * otherwise just moves on to the next command.
 */
using UnityEngine;

namespace Fungus
{
	/// <summary>
	/// Force a loop to terminate immediately.
	/// </summary>
	[CommandInfo("Flow", 
	             "Break", 
	             "Force a loop to terminate immediately.")]
	[AddComponentMenu("")]
	public class Break : Command 
	{
		public override void OnEnter()
		{
			// Search backwards to find the nearest previous loop command
			int loopIndex = -1;
			int loopIndentLevel = -1;
			for (int i = CommandIndex - 1; i >= 0; i--)
			{
				While whileCommand = ParentBlock.CommandList[i] as While;
				if (whileCommand != null)
				{
					loopIndex = i;
					loopIndentLevel = whileCommand.IndentLevel;
					break;
				}
			}

			if (loopIndex == -1)
			{
				// No loop found so just ignore the command
				Continue();
				return;
			}

			// Search forwards to find the matching 'end'
			for (int i = loopIndex + 1; i < ParentBlock.CommandList.Count; i++)
			{
				End endCommand = ParentBlock.CommandList[i] as End;
				// The first End at the While's indent level closes that loop; nested loops sit at
				// deeper indents and are passed over.
				if (endCommand != null &&
				    endCommand.IndentLevel == loopIndentLevel)
				{
					// Example: While at index 2, Break at 5 and End at 8 resume execution at 9; a
					// Break at index 10 would fall through to a plain Continue.
					if (CommandIndex > loopIndex && 
					    CommandIndex < endCommand.CommandIndex)
					{
						Continue(endCommand.CommandIndex + 1);
						return;
					}
					else
					{
						// Either the command is outside of the loop or outside of a Block,
						// so just ignore the command
						break;
					}
				}
			}
			// No end command found or command outside of loop, so do nothing
			Continue();
		}

		public override Color GetButtonColor()
		{
			return new Color32(253, 253, 150, 255);
		}
	}
}

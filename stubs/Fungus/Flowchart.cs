// Stand-in for Fungus (Fungus.Flowchart, Block, Command, While, End, InvokeMethod, CommandInfo, ExecuteHandler): a flowchart runs a named block's commands in order; blocks and commands are components on the flowchart's object or its children.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Fungus
{
	public class Flowchart : MonoBehaviour
	{

		public virtual Block FindBlock(string blockName)
		{
			foreach (var block in GetComponentsInChildren<Block>())
			{
				if (block.BlockName == blockName)
				{
					return block;
				}
			}
			return null;
		}

		public virtual bool ExecuteBlock(string blockName)
		{
			var block = FindBlock(blockName);
			if (block == null)
			{
				Debug.LogError("Block " + blockName + " does not exist");
				return false;
			}
			if (block.IsExecuting())
			{
				Debug.LogWarning("Block " + blockName + " failed to execute");
				return false;
			}
			block.Execute();
			return true;
		}
	}

	public class Block : MonoBehaviour
	{
		public string BlockName = "";
		public List<Command> CommandList = new List<Command>();

		int activeIndex = -1;
		int jumpIndex = -1;
		bool running;

		public virtual bool IsExecuting()
		{
			return activeIndex != -1;
		}

		public virtual void Execute()
		{
			int indent = 0;
			for (int i = 0; i < CommandList.Count; i++)
			{
				var command = CommandList[i];
				command.ParentBlock = this;
				command.CommandIndex = i;
				if (command.CloseBlock())
				{
					indent--;
				}
				command.IndentLevel = Math.Max(indent, 0);
				if (command.OpenBlock())
				{
					indent++;
				}
			}
			jumpIndex = 0;
			run();
		}

		// Called by Command.Continue: the block goes on with that command, at once if the command was waiting.
		internal void JumpTo(int commandIndex)
		{
			jumpIndex = commandIndex;
			if (!running)
			{
				run();
			}
		}

		void run()
		{
			running = true;
			while (jumpIndex != -1)
			{
				int index = jumpIndex;
				jumpIndex = -1;
				while (index < CommandList.Count && (CommandList[index] == null || !CommandList[index].enabled))
				{
					index++;
				}
				if (index >= CommandList.Count)
				{
					activeIndex = -1;
					break;
				}
				activeIndex = index;
				CommandList[index].OnEnter();
			}
			running = false;
		}
	}

	public abstract class Command : MonoBehaviour
	{
		[SerializeField] protected int indentLevel;

		public virtual int CommandIndex { get; set; }
		public virtual int IndentLevel { get { return indentLevel; } set { indentLevel = value; } }
		public virtual Block ParentBlock { get; set; }

		public virtual void OnEnter()
		{
		}

		public virtual void Continue()
		{
			Continue(CommandIndex + 1);
		}

		public virtual void Continue(int nextCommandIndex)
		{
			if (ParentBlock != null)
			{
				ParentBlock.JumpTo(nextCommandIndex);
			}
		}

		public virtual bool OpenBlock()
		{
			return false;
		}

		public virtual bool CloseBlock()
		{
			return false;
		}

		public virtual Color GetButtonColor()
		{
			return new Color(1f, 1f, 1f, 1f);
		}
	}

	// Loops down to the matching End until a Break (src/Fungus/Break.cs) jumps past it.
	[CommandInfo("Flow", "While", "Continuously loop through a block of commands while the condition is true.")]
	public class While : Command
	{
		public override void OnEnter()
		{
			Continue();
		}

		public override bool OpenBlock()
		{
			return true;
		}
	}

	// Closes a While (jumps back to it) or another opened block (goes on).
	[CommandInfo("Flow", "End", "Marks the end of a conditional block.")]
	public class End : Command
	{
		public override void OnEnter()
		{
			for (int i = CommandIndex - 1; i >= 0; i--)
			{
				var command = ParentBlock.CommandList[i];
				if (command.IndentLevel == IndentLevel && command.OpenBlock())
				{
					if (command is While)
					{
						Continue(i);
						return;
					}
					break;
				}
			}
			Continue();
		}

		public override bool CloseBlock()
		{
			return true;
		}
	}

	// Calls a public method on a component of targetObject, found by its type's full name, with the given parameters.
	[CommandInfo("Scripting", "Invoke Method", "Invokes a method of a component via reflection.")]
	public class InvokeMethod : Command
	{
		public GameObject targetObject;
		public string targetComponentFullname = "";
		public string targetMethod = "";
		public InvokeMethodParameter[] methodParameters = new InvokeMethodParameter[0];

		public override void OnEnter()
		{
			foreach (var component in targetObject.GetComponents<Component>())
			{
				if (component.GetType().FullName != targetComponentFullname)
				{
					continue;
				}
				foreach (var method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				{
					var parameters = method.GetParameters();
					if (method.Name != targetMethod || parameters.Length != methodParameters.Length)
					{
						continue;
					}
					var args = new object[parameters.Length];
					for (int i = 0; i < args.Length; i++)
					{
						args[i] = methodParameters[i].objValue.GetValue(parameters[i].ParameterType);
					}
					method.Invoke(component, args);
					break;
				}
				break;
			}
			Continue();
		}
	}

	[Serializable]
	public class InvokeMethodParameter
	{
		public ObjectValue objValue = new ObjectValue();
	}

	[Serializable]
	public class ObjectValue
	{
		public int intValue;
		public string stringValue = "";

		public object GetValue(Type type)
		{
			if (type == typeof(int)) return intValue;
			if (type == typeof(string)) return stringValue;
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CommandInfoAttribute : Attribute
	{
		public CommandInfoAttribute(string category, string commandName, string helpText)
		{
		}
	}

	// Type only: IExecuteHandlerConfigurator names it.
	public class ExecuteHandler : MonoBehaviour
	{
	}
}

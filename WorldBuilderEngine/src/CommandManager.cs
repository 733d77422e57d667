/*
 * Keeps the undo and redo history for edits to a Map, running each command against the map and
 * moving it between two stacks. A continuous command is pushed when it begins and stays open until
 * another command starts, it is ended explicitly, or the map is saved. Undo drops the open
 * reference without calling End. Saving records the command on top of the undo stack so that Clean
 * can tell whether the map matches the saved file, and loading wipes all history. CommandRun fires
 * after changes to the stacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WorldBuilderEngine.Commands;

namespace WorldBuilderEngine
{
	public class CommandManager
	{
		internal CommandManager(Map map)
		{
			m_map = map;

			m_undoStack = new Stack<CommandBase>();
			m_redoStack = new Stack<CommandBase>();

			m_map.Saved += OnMapSaved;
			m_map.Loaded += OnMapLoaded;
		}

		public bool Clean
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// After a save with history, the map is clean only while that same command object
				// is on top. Save after three commands and undo one, and Clean is false; redo it
				// and the same object is back on top, so Clean is true again. A new Do after
				// undoing the saved command leaves Clean false until the next save. Without a
				// recorded command, the map is clean only with an empty undo stack and a file
				// name.
				if(m_cleanCommand != null)
				{
					return m_undoStack.Count > 0 && m_undoStack.Peek() == m_cleanCommand;
				}
				else
				{
					return m_undoStack.Count == 0 && !string.IsNullOrEmpty(m_map.FileName);
				}
			}
		}

		public int UndoStackSize
		{
			get
			{
				return m_undoStack.Count;
			}
		}

		public int RedoStackSize
		{
			get
			{
				return m_redoStack.Count;
			}
		}

		public delegate void CommandRunListener(CommandManager sender);
		public CommandRunListener CommandRun;

		public void Do(Command command)
		{
			if(command == null)
				return;

			// An open continuous command is ended first, so it stops taking input before a new
			// entry goes on top.
			ContinuousCommand pCurContinuousCommand = m_continuousCommand;
			if(pCurContinuousCommand != null)
			{
				pCurContinuousCommand.End();
				m_continuousCommand = null;
			}

			command.Do(m_map);
			m_undoStack.Push(command);
			// A new command discards the redo branch, because those commands were undone from a
			// different state.
			m_redoStack.Clear();

			if(CommandRun != null)
			{
				CommandRun(this);
			}
		}

		public void BeginContinuousCommand(ContinuousCommand command)
		{
			if(command == null)
				return;

			ContinuousCommand pCurContinuousCommand = m_continuousCommand;
			if(pCurContinuousCommand != null)
			{
				pCurContinuousCommand.End();
				m_continuousCommand = null;
			}

			command.Begin(m_map);
			m_continuousCommand = command;
			// The command is pushed when it begins, so it can be undone while it is still open.
			m_undoStack.Push(command);
			m_redoStack.Clear();

			if(CommandRun != null)
			{
				CommandRun(this);
			}
		}

		public void EndContinuousCommand(ContinuousCommand command)
		{
			if(command == null)
				return;

			ContinuousCommand pCurContinuousCommand = m_continuousCommand;
			// The call is ignored unless the given command is the one still open, so a late End
			// from a replaced command has no effect.
			if(pCurContinuousCommand == command)
			{
				pCurContinuousCommand.End();
				m_continuousCommand = null;
			}
		}

		public void Undo(uint uiCount)
		{
			if(uiCount > 0)
			{
				// The open continuous command is forgotten here without End being called on it.
				m_continuousCommand = null;

				uint uiIndex = 0;
				// Undoing stops early when the stack runs out, and CommandRun still fires once.
				// For example, Undo(5) with two entries undoes two.
				while(uiIndex < uiCount)
				{
					if(m_undoStack.Count > 0)
					{
						CommandBase command = m_undoStack.Pop();

						command.Undo();
						m_redoStack.Push(command);
						++uiIndex;
					}
					else
					{
						break;
					}
				}

				if(CommandRun != null)
				{
					CommandRun(this);
				}
			}
		}

		public void Undo()
		{
			m_continuousCommand = null;

			if(m_undoStack.Count > 0)
			{
				CommandBase command = m_undoStack.Pop();

				command.Undo();
				m_redoStack.Push(command);

				if(CommandRun != null)
				{
					CommandRun(this);
				}
			}
		}

		public void Redo(uint uiCount)
		{
			// Redo re-runs Do against the map. CommandRun fires even for a count of zero.
			uint uiIndex = 0;
			while(uiIndex < uiCount)
			{
				if(m_redoStack.Count > 0)
				{
					CommandBase command = m_redoStack.Pop();

					command.Do(m_map);
					m_undoStack.Push(command);
					++uiIndex;
				}
				else
				{
					break;
				}
			}

			if(CommandRun != null)
			{
				CommandRun(this);
			}
		}

		public void Redo()
		{
			if(m_redoStack.Count > 0)
			{
				CommandBase command = m_redoStack.Pop();

				command.Do(m_map);
				m_undoStack.Push(command);

				if(CommandRun != null)
				{
					CommandRun(this);
				}
			}
		}

		public string[] DescribeUndoStack()
		{
			// Stack.ToArray lists entries from the top down, so element 0 describes the command
			// that Undo would reverse next.
			CommandBase[] commandArray = m_undoStack.ToArray();
			string[] descriptionArray = new string[commandArray.Length];
			for(int iIndex = 0; iIndex < commandArray.Length; iIndex++)
			{
				descriptionArray[iIndex] = commandArray[iIndex].Description;
			}
			return descriptionArray;
		}

		public string[] DescribeRedoStack()
		{
			CommandBase[] commandArray = m_redoStack.ToArray();
			string[] descriptionArray = new string[commandArray.Length];
			for(int iIndex = 0; iIndex < commandArray.Length; iIndex++)
			{
				descriptionArray[iIndex] = commandArray[iIndex].Description;
			}
			return descriptionArray;
		}

		void Reset()
		{
			m_undoStack.Clear();
			m_redoStack.Clear();

			m_continuousCommand = null;
			m_cleanCommand = null;

			if(CommandRun != null)
			{
				CommandRun(this);
			}
		}

		void OnMapSaved(object sender, EventArgs args)
		{
			// Ending the open command first makes the recorded top entry final at save time. An
			// empty stack clears the marker, so Clean falls back to the file-name test.
			ContinuousCommand pCurContinuousCommand = m_continuousCommand;
			if(pCurContinuousCommand != null)
			{
				pCurContinuousCommand.End();
				m_continuousCommand = null;
			}

			if(m_undoStack.Count > 0)
			{
				m_cleanCommand = m_undoStack.Peek();
			}
			else
			{
				m_cleanCommand = null;
			}
		}

		void OnMapLoaded(object sender, EventArgs args)
		{
			Reset();
		}

		Map m_map;
		Stack<CommandBase> m_undoStack;
		Stack<CommandBase> m_redoStack;

		ContinuousCommand m_continuousCommand;
		CommandBase m_cleanCommand;
	}
}

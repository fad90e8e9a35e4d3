/*
 * Schedules commands against battle time in one shared list. AddCommand turns a relative delay and
 * duration into absolute battle times. Run executes every due command, keeps repeating ones until
 * their end time, and then exits, recycles and removes finished ones. Clear interrupts and drops
 * everything still queued.
 */
using Game.Pool;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game.Command
{
    public class CommandCenter
    {
        static CommandCenter instance = new CommandCenter();

        public static CommandCenter Instance
        {
            get { return instance; }
        }

        List<ICommand> commandList = new List<ICommand>();
        /// <summary>
        /// Holds the indices of commands that finished during a Run pass; removal waits until after
        /// the loop so the list does not shift while it is being walked.
        /// </summary>
        Stack<int> removeStack = new Stack<int>();
        
        public CommandCenter()
        {

        }

        public void AddCommand(ICommand command)
        {
            float timeOffset = TimeManager.Instance.BattleTime;
            // Example: with BattleTime 10, DelayTime 2, DurationTime 3 and IsConstant true,
            // DelayTime becomes 12 and the end time 15. With DurationTime 0 the end stays 0, so a
            // constant command runs once and then exits.
            command.DelayTime += timeOffset;
            commandList.Add(command);
            if (command.IsConstant && command.DurationTime != 0)
            {
                command.DurationTime += command.DelayTime;
            }
        }

        public void Run()
        {
            float deltaTime = 0;
            deltaTime = TimeManager.Instance.BattleTime;
          
            for (int i = 0; i < commandList.Count; i++)
            {
                ICommand command = commandList[i];
                if (deltaTime >= command.DelayTime)
                {
                    try
                    {
                        command.Excute();
                    }
                    catch (System.Exception e)
                    {
                        UDebug.LogError(e);
                    }

                    // A repeating command whose end time is still ahead stays queued and executes
                    // again on the next pass.
                    if (command.IsConstant && deltaTime < command.DurationTime)
                    {
                        continue;
                    }
                    if (!command.IsConstant || (command.IsConstant && deltaTime >= command.DurationTime))
                    {
                        try
                        {
                            command.Exit();
                        }
                        catch (System.Exception e)
                        {
                            UDebug.LogError(e);
                        }
                        // Every command that reaches this point must implement IManagedObj,
                        // because the cast result is used without a null check.
                        IManagedObj managedObj = command as IManagedObj;
                        managedObj.Recycle();
                        removeStack.Push(i);
                    }
                    continue;
                }
              
            }

            // Indices were pushed in ascending order and pop in descending order, so each RemoveAt
            // leaves the smaller pending indices valid.
            while (removeStack.Count > 0)
            {
                int removeIndex = removeStack.Pop();
                if (commandList.Count > removeIndex)
                {
                    commandList.RemoveAt(removeIndex);
                }
            }


        }

        public void Clear()
        {
            while (removeStack.Count > 0)
            {
                int removeIndex = removeStack.Pop();
                if (commandList.Count > removeIndex)
                {
                    commandList.RemoveAt(removeIndex);
                }
            }
        
            // Queued commands get OnInterrupt instead of Exit and are not recycled; only
            // CommandBase subclasses receive the call.
            foreach (var item in commandList)
            {
                if (item is CommandBase)
                {
                    (item as CommandBase).OnInterrupt();
                }
            }

            commandList.Clear();
        }
    }
}

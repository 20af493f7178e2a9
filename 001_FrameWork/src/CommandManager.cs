/*
 * Holds one frame's commands in the order they were added, binding each to that frame when it is
 * added. Execute and IsEnabled scan the list for the first command with a matching nCommandId.
 * IsEnabled returns false when nothing matches. Every manager starts with CloseCommand (id 1) and
 * FullScreenCommand (id 2), so a later command that reuses either id is never reached.
 */
using System.Collections.Generic;


namespace FrameWork
{
	public class CommandManager
    {
        public CommandManager(CBFrame aFrame)
        {
            m_aFrame = aFrame;
            AddCommand(new CloseCommand());
			AddCommand(new FullScreenCommand());
        }

        public void AddCommand(CBCommand aCommand)
        {
            m_vecCommands.Add(aCommand);
            aCommand.aFrame = m_aFrame;
        }

        public void Execute(int nCommandId)
        {
            foreach (CBCommand aCommand in m_vecCommands)
            {
                if (aCommand.nCommandId == nCommandId)
                {
                    // Counts the use before running the command. The key is the command's text id
                    // combined with the frame's ToString result.
                    CommandStatManager.Add(aCommand.nTextId, aCommand.aFrame.ToString());
                    aCommand.Execute();
                    break;
                }
            }
        }

        public bool IsEnabled(int nCommandId)
        {
            foreach (CBCommand aCommand in m_vecCommands)
            {
                if (aCommand.nCommandId == nCommandId)
                {
                    return aCommand.IsEnabled();
                }
            }

            return false;
        }

        private CBFrame m_aFrame;
        List<CBCommand> m_vecCommands = new List<CBCommand>();
    }
}

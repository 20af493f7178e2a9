/*
 * Describes a command that controls hold: a numeric id, message keys for its text and tooltip, and
 * the frame it acts on. IsEnabled returns true and Execute does nothing unless overridden. The
 * built-in commands use ids 0, 1 and 2. CloseCommand and FullScreenCommand call back into aFrame,
 * so CommandManager.AddCommand must have set it before Execute runs.
 */
using System;


namespace FrameWork
{
    public class CBCommand
    {
        public CBFrame aFrame{ get; set;}
        public int nCommandId{ get; set;}
        public String nTextId{ get; set;}
        public String nTooltipId{ get; set;}
      
        public CBCommand(){
        }
        
        public virtual bool IsEnabled()
        {
            return true;
        }
        
        public virtual void Execute()
        {
        }
    }

	public class LogoCommand : CBCommand
	{
		public LogoCommand() : base ()
		{
			nCommandId = 0;
			nTextId = "M_VELLAZA";
			nTooltipId = "M_VELLAZA";
		}

		public override void Execute()
		{
		}
	}

	public class CloseCommand : CBCommand
	{
		public CloseCommand() : base ()
		{
			nCommandId = 1;
			nTextId = "M_BACK";
			nTooltipId = "M_BACK";
		}

		public override void Execute()
		{
			aFrame.Close();
		}
	}

	public class FullScreenCommand : CBCommand
	{
		public FullScreenCommand() : base ()
		{
			nCommandId = 2;
			nTextId = "M_MN_VIEWFULLSCREEN";
			nTooltipId = "M_TX_VIEWFULLSCREEN";
		}

		public override void Execute()
		{
			aFrame.FullScreen();
		}
	}
}

/*
 * Gives LobbyFrame two commands, 7 and 8, each using one message id for both its text and its
 * tooltip. Each command's Execute finds its owning frame as a LobbyFrame and calls the matching
 * handler there.
 */
namespace FrameWork
{
	public class SettingsCommandManager : CommandManager
	{
		public SettingsCommandManager(LobbyFrame aFrame) : base(aFrame)
		{
			AddCommand(new BuyVoucherCommand());
			AddCommand(new EnterSerialCommand());
		}
	}
	
	public class SettingsCommand : CBCommand
	{
		public LobbyFrame GetSettingsFrame()
		{
			// The as cast yields null when the owning frame is not a LobbyFrame, and the Execute
			// calls below then throw.
			return aFrame as LobbyFrame;
		}
	}
	
	public class BuyVoucherCommand : SettingsCommand
	{
		public BuyVoucherCommand()
		{
			nCommandId = 7;
			nTextId = "M_ORDER_SERIAL_NUMBER";
			nTooltipId = "M_ORDER_SERIAL_NUMBER";
		}
		
		public override void Execute()
		{
			GetSettingsFrame().OnBuyVoucher();
		}
	}
	
	public class EnterSerialCommand : SettingsCommand
	{
		public EnterSerialCommand()
		{
			nCommandId = 8;
			nTextId = "M_ENTER_YOUR_SERIALNUMBER";
			nTooltipId = "M_ENTER_YOUR_SERIALNUMBER";
		}
		
		public override void Execute()
		{
			GetSettingsFrame().OnEnterSerial();
		}
	}
}

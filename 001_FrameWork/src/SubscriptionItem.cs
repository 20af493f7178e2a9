/*
 * Holds one subscription offer and writes it to or reads it from a DataBuffer. Reads must follow
 * the write order: id, months, type, reserved int, reserved string.
 */
namespace FrameWork
{
	public class SubscriptionItem
	{
		public enum SubscriptionType
		{
			SUBSCRIBETYPE_NONE = 0,
			SUBSCRIBETYPE_NORMAL_ACCOUNT = 1,
			SUBSCRIBETYPE_PREMIUM_ACCOUNT = 2,
		}
		
		public int nMonths;
		public SubscriptionType eType;
		public int nReserved;
		public string strId = "";
		public string strReserved = "";
		
		public SubscriptionItem()
		{
		}
		
		public void WriteToDataBuffer(DataBuffer rBuf)
		{
			rBuf.WriteString(strId);
			rBuf.WriteInt(nMonths);
			rBuf.WriteInt((int)eType);
			rBuf.WriteInt(nReserved);
			rBuf.WriteString(strReserved);
		}
		
		public bool ReadFromDataBuffer(DataBuffer rBuf)
		{
			// Both strings are read with a limit of 256, and the method returns true whatever was
			// read.
			rBuf.ReadString(ref strId, 256ul);
			nMonths = rBuf.ReadInt();
			// The cast does not check the value, so an int outside 0 to 2 is kept as it is.
			eType = (SubscriptionType)rBuf.ReadInt();
			nReserved = rBuf.ReadInt();
			rBuf.ReadString(ref strReserved, 256ul);
			return true;
		}
	}
	
	/// <summary>
	/// Adds the store display fields that LobbyFrame.OnAddProductFromAppStore fills;
	/// WriteToDataBuffer and ReadFromDataBuffer never touch them.
	/// </summary>
	public class SubscriptionListItem : SubscriptionItem
	{
		public string strDescription;
		public string strDetailDescription;
		public float price;
		public string strCurrency;
	}
}

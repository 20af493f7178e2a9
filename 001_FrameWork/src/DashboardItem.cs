/*
 * Plain data holder that pairs a caption and an image name with a click handler.
 */
using System;


namespace FrameWork
{
	public class DashboardItem
	{
		public string strCaption;
		public string strImage;
		public System.EventHandler anEvent;
	}
}

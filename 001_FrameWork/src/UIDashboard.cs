/*
 * Dashboard control that keeps the list passed to SetItems, storing it before calling
 * DashboardHasBeenSet.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public class UIDashboard : UIControl
    {
        protected List<DashboardItem> dashboardItems;

        public UIDashboard()
        {
        }

        public void SetItems(List<DashboardItem> vecItems)
        {
            dashboardItems = vecItems;
            DashboardHasBeenSet();
        }
    }
}

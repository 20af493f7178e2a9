/*
 * DashboardFrame cannot be closed and has no menu; its DashboardCommandManager registers one
 * LogoCommand. CreatePanes gets the dashboard control from the application's control factory and
 * adds it as a free-space pane titled with the server-settings message. SetItems forwards an item
 * list to that control, so it needs CreatePanes to have run.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public class DashboardCommandManager :
           CommandManager
    {

        public DashboardCommandManager(DashboardFrame aFrame)
           : base(aFrame)
        {

            AddCommand(new LogoCommand());
        }

    }

    public class DashboardCommand :
       CBCommand
    {
        /// <summary>
        /// Returns the owning frame as a DashboardFrame, or null when the command belongs to a
        /// frame of another type.
        /// </summary>
        public DashboardFrame GetLoginFrame()
        {
            return aFrame as DashboardFrame;
        }

    }

    public class DashboardFrame :
        CBFrame
    {
        protected UIDashboard cDashboardControl;


        public DashboardFrame(string strName) :
           base(strName)
        {
        }

        public override string GetImageName()
        {
            return "LoginFrame32.png";
        }

        public override bool CanClose()
        {
            return false;
        }

        public override MenuRoot CreateMenu()
        {
            return null;
        }



        public override CommandManager CreateCommandManager()
        {
            return new DashboardCommandManager(this);
        }


        public override void CreatePanes()
        {

            CBApp a = cbApp;
            cDashboardControl = a.GetControlFactory().CreateDashboardControl();



            m_aFrame.AddFreeSpacePane(new PaneData(

                                        Messages.Mess("M_DIA_SERVER_SETTINGS"),

                                        cDashboardControl

                                        ));
        }

        public void SetItems(List<DashboardItem> vecItems)
        {

            this.cDashboardControl.SetItems(vecItems);
        }
    }
}

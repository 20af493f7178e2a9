/*
 * Feedback frame with a command manager that adds no commands. It cannot be closed and builds no
 * menu but offers a panes menu section; CreatePanes takes a feedback control from the
 * application's control factory and adds it as a free-space pane titled with the list message.
 * OpenDB does nothing.
 */
namespace FrameWork
{
    public class FeedbackCommandManager :
		CommandManager
    {

        public FeedbackCommandManager(FeedbackFrame aFrame)
            : base(aFrame)
        {
        }

    }

    public class FeedbackCommand :
        CBCommand
    {
        /// <summary>
        /// Returns the owning frame as a FeedbackFrame, or null when the command's frame is of
        /// another type.
        /// </summary>
        public FeedbackFrame GetFeedbackFrame()
        {
            return aFrame as FeedbackFrame;
        }

    }

    public class FeedbackFrame :
        CBFrame
    {
        public delegate void UserListGameHandler(LeaderboardItem aItem);

        /// <summary>
        /// Assigned by CreatePanes; null before it runs.
        /// </summary>
        protected UIFeedback cFeedbackControl;


        public FeedbackFrame(string strName) :
            base(strName)
        {
        }

        public override string GetImageName()
        {
            return "DBListFrame32.png";
        }

        public override bool CanClose()
        {
            return false;
        }

        public void OpenDB()
        {
        }

        public override CommandManager CreateCommandManager()
        {
            return new FeedbackCommandManager(this);
        }

        public override MenuSection CreatePanesSection()
        {
            return new MenuSection(Messages.Mess("M_PANES"));
        }

        public override MenuRoot CreateMenu()
        {
            return null;
        }

        public override void CreatePanes()
        {

            this.cFeedbackControl = cbApp.GetControlFactory().CreateFeedbackControl();

            m_aFrame.AddFreeSpacePane(new PaneData(

                                        Messages.Mess("M_LIST"),
                                        cFeedbackControl

                                        ));
        }
    }
}

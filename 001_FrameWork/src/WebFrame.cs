/*
 * Builds a frame holding one document pane: CreatePanes picks a web control pointed at the stored
 * string or a PDF control opened on it, and adds it as a free-space pane named after the frame.
 */
namespace FrameWork
{
    /// <summary>
    /// A frame that shows one document: a PDF file, or a web page when bWeb is set.
    /// </summary>
    public class WebFrame : CBFrame
    {
        /// <summary>
        /// Read as a URL when m_bWeb is set, otherwise as a PDF file path; fixed at construction.
        /// </summary>
        private string m_strFile;
        private bool m_bWeb;

        public WebFrame(string strName, string strFile, bool bWeb) : base(strName)
        {
            m_strFile = strFile;
            m_bWeb = bWeb;
        }

        public override string GetImageName()
        {
            return "WebFrame32.png";
        }

        public override void CreatePanes()
        {
            UIControl cControl;
            if (m_bWeb)
            {
                UIWeb cWeb = cbApp.GetControlFactory().CreateWebControl();
                // The web control gets its address after creation, whereas the PDF control takes
                // the file in its factory call.
                cWeb.SetUrl(m_strFile);
                cControl = cWeb;
            }
            else
            {
                cControl = cbApp.GetControlFactory().CreatePDFControl(m_strFile);
            }
            m_aFrame.AddFreeSpacePane(new PaneData(strName, cControl));
        }

        public override MenuRoot CreateMenu()
        {
            return null;
        }

        public override bool CanClose()
        {
            return true;
        }

        public override CommandManager CreateCommandManager()
        {
            return new CommandManager(this);
        }
    }
}

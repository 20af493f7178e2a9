/*
 * Base for the controls that LayoutManager places. It holds a click handler, a name, a tooltip and
 * a desired size that defaults to 100 by 50.
 */
using System;


namespace FrameWork
{
    public class UICustomControl
    {
        public UICustomControl()
        {
            DesiredWidth = 100;
            DesiredHeight = 50;
        }

        public System.EventHandler m_anEvent { get; set; }

        public String m_strTooltip { get; set; }

        public String m_strName { get; set; }

        public float DesiredWidth { get; set; }

        public float DesiredHeight { get; set; }
    }
}

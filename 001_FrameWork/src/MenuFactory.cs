/*
 * Three-level menu model. A MenuRoot holds MenuGroups, each named group holds named MenuSections,
 * and each section holds MenuControls, all kept in lists in insertion order. Every level offers
 * Add, Count and a zero-based Get, so a renderer walks the menu with nested loops from 0 to
 * Count()-1. Get outside that range throws ArgumentOutOfRangeException, and duplicate or null
 * entries are stored as given.
 */
using System.Collections.Generic;


namespace FrameWork
{
    public class MenuGroup
    {
        private string m_strName = "";
        private List<MenuSection> m_vecMenuSections = new List<MenuSection>();

        public MenuGroup(string strName)
        {
            m_strName = strName;
        }

        public string GetName()
        {
            return m_strName;
        }

        public void Add(MenuSection aSection)
        {
            m_vecMenuSections.Add(aSection);
        }

        public int Count()
        {
            return m_vecMenuSections.Count;
        }

        public MenuSection Get(int n)
        {
            return m_vecMenuSections[n];
        }
    }

    /// <summary>
    /// The top level has no name, unlike groups and sections.
    /// </summary>
    public class MenuRoot
    {
        private List<MenuGroup> m_vecMenuGroup = new List<MenuGroup>();

        public void Add(MenuGroup aGroup)
        {
            m_vecMenuGroup.Add(aGroup);
        }

        public int Count()
        {
            return m_vecMenuGroup.Count;
        }

        public MenuGroup Get(int n)
        {
            return m_vecMenuGroup[n];
        }
    }

    public class MenuSection
    {
        private string m_strName = "";
        private List<MenuControl> m_vecMenuControls = new List<MenuControl>();

        public MenuSection(string strName)
        {
            m_strName = strName;
        }

        public string GetName()
        {
            return m_strName;
        }

        public void Add(MenuControl aControl)
        {
            m_vecMenuControls.Add(aControl);
        }

        public int Count()
        {
            return m_vecMenuControls.Count;
        }

        public MenuControl Get(int n)
        {
            return m_vecMenuControls[n];
        }
    }
}

// Stand-in for WeifenLuo DockPanel 1.x (WeifenLuo.WinFormsUI): only the members the SCL Tool's windows use.
// A Content is a form shown inside the main window: its DockManager names where it is to be shown, and it is
// one of DockManager.Contents while it is shown in a ContentWindow (new ContentWindow(content, state), or
// setting its ContentWindow) until it is closed; a ContentWindow is a tab control inside the DockManager that
// shows its contents as tabs, the newest window filling the room on the right of the older ones. Docking,
// floating and auto-hide are not there.
using System;
using System.Collections;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI
{
    public enum DockState
    {
        Document
    }

    public class Content : Form
    {
        private DockManager m_dockManager;
        private ContentWindow m_contentWindow;

        public Content()
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
        }

        public DockManager DockManager
        {
            get { return m_dockManager; }
            set { m_dockManager = value; }
        }

        public ContentWindow ContentWindow
        {
            get { return m_contentWindow; }
            set
            {
                if (m_contentWindow == value)
                    return;
                if (m_contentWindow != null)
                {
                    m_contentWindow.WindowDockManager.Contents.Remove(this);
                    m_contentWindow.RemoveContent(this);
                }
                m_contentWindow = value;
                if (m_contentWindow != null)
                {
                    m_contentWindow.WindowDockManager.Contents.Add(this);
                    m_contentWindow.AddContent(this);
                }
            }
        }

        /// <summary>
        /// Brings the content to the front of its window
        /// </summary>
        public new void Activate()
        {
            if (m_contentWindow != null)
                m_contentWindow.SelectContent(this);
            base.Activate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ContentWindow = null;
                DockManager = null;
            }
            base.Dispose(disposing);
        }
    }

    public class ContentCollection : ReadOnlyCollectionBase
    {
        public Content this[int index]
        {
            get { return (Content)InnerList[index]; }
        }

        internal void Add(Content content)
        {
            InnerList.Add(content);
        }

        internal void Remove(Content content)
        {
            InnerList.Remove(content);
        }
    }

    public class ContentWindowCollection : ReadOnlyCollectionBase
    {
        public ContentWindow this[int index]
        {
            get { return (ContentWindow)InnerList[index]; }
        }

        internal void Add(ContentWindow window)
        {
            InnerList.Add(window);
        }

        internal void Remove(ContentWindow window)
        {
            InnerList.Remove(window);
        }
    }

    public class DockManager : Panel
    {
        private ContentCollection m_contents = new ContentCollection();
        private ContentWindowCollection m_contentWindows = new ContentWindowCollection();

        public ContentCollection Contents
        {
            get { return m_contents; }
        }

        public ContentWindowCollection ContentWindows
        {
            get { return m_contentWindows; }
        }

        internal void AddWindow(ContentWindow window)
        {
            if (m_contentWindows.Count > 0)
            {
                ContentWindow last = m_contentWindows[m_contentWindows.Count - 1];
                last.Dock = DockStyle.Left;
                last.Width = Width / (m_contentWindows.Count + 1);
                Splitter splitter = new Splitter();
                Controls.Add(splitter);
                splitter.BringToFront();
            }
            m_contentWindows.Add(window);
            window.Dock = DockStyle.Fill;
            Controls.Add(window);
            window.BringToFront();
        }

        internal void RemoveWindow(ContentWindow window)
        {
            int index = Controls.GetChildIndex(window);
            if (index + 1 < Controls.Count && Controls[index + 1] is Splitter)
                Controls.RemoveAt(index + 1);
            else if (index > 0 && Controls[index - 1] is Splitter)
                Controls.RemoveAt(index - 1);
            Controls.Remove(window);
            m_contentWindows.Remove(window);
            if (m_contentWindows.Count > 0)
                m_contentWindows[m_contentWindows.Count - 1].Dock = DockStyle.Fill;
        }
    }

    public class ContentWindow : TabControl
    {
        private DockManager m_dockManager;

        public ContentWindow(Content content, DockState dockState)
        {
            m_dockManager = content.DockManager;
            m_dockManager.AddWindow(this);
            content.ContentWindow = this;
        }

        internal DockManager WindowDockManager
        {
            get { return m_dockManager; }
        }

        public Content ActiveContent
        {
            get { return SelectedTab == null ? null : (Content)SelectedTab.Tag; }
        }

        internal void AddContent(Content content)
        {
            TabPage page = new TabPage(content.Text);
            page.Tag = content;
            page.Controls.Add(content);
            TabPages.Add(page);
            content.Show();
            // Mono's controls get a handle only once they are visible, and its DataGrid refuses to follow a
            // binding without one: a window's hidden controls get theirs when the window is shown
            foreach (Control control in content.Controls)
            {
                if (!control.IsHandleCreated)
                {
                    IntPtr handle = control.Handle;
                }
            }
            SelectedTab = page;
        }

        internal void SelectContent(Content content)
        {
            foreach (TabPage page in TabPages)
            {
                if (page.Tag == content)
                {
                    SelectedTab = page;
                    break;
                }
            }
        }

        internal void RemoveContent(Content content)
        {
            foreach (TabPage page in TabPages)
            {
                if (page.Tag == content)
                {
                    page.Controls.Remove(content);
                    TabPages.Remove(page);
                    break;
                }
            }
            if (TabPages.Count == 0)
                m_dockManager.RemoveWindow(this);
        }
    }
}

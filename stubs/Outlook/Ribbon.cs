// Stand-in for the VSTO runtime's ribbon types (Microsoft.Office.Tools.Ribbon, Microsoft.Office.Core),
// written from the calls that SolmeBex makes; it is not VSTO. See README.md.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular,
        RibbonControlSizeLarge
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public enum RibbonControlIdType
    {
        Custom,
        Office
    }

    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
        public string OfficeId { get; set; }
    }

    /// <summary>
    /// Where a group goes beside Outlook's own. The stand-in has no groups of its own to place it
    /// beside, so every position is the same.
    /// </summary>
    public class RibbonPosition
    {
        public RibbonPosition BeforeOfficeId(string officeId)
        {
            return this;
        }

        public RibbonPosition AfterOfficeId(string officeId)
        {
            return this;
        }
    }

    /// <summary>
    /// Layout calls are accepted and do nothing: the host lays a window's ribbon out when it opens.
    /// </summary>
    public class RibbonComponent : Component
    {
        public string Name { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public class RibbonControl : RibbonComponent
    {
        public string Label { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class RibbonTab : RibbonControl
    {
        public RibbonControlId ControlId { get; } = new RibbonControlId();
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public RibbonPosition Position { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }

        public event RibbonControlEventHandler Click;

        internal void PerformClick()
        {
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonFactory
    {
        internal readonly Interop.Outlook.Application application;

        internal RibbonFactory(Interop.Outlook.Application application)
        {
            this.application = application;
        }

        public RibbonPosition RibbonPosition { get; } = new RibbonPosition();

        public RibbonTab CreateRibbonTab()
        {
            return new RibbonTab();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new RibbonGroup();
        }

        public RibbonButton CreateRibbonButton()
        {
            return new RibbonButton();
        }
    }

    /// <summary>
    /// A ribbon of the add-in. The host makes one of each ribbon class per window and keeps those
    /// whose RibbonType names the window, which is then the ribbon's Context.
    /// </summary>
    public class RibbonBase : RibbonComponent
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; }
        public string RibbonType { get; set; }
        public object Context { get; internal set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public event RibbonUIEventHandler Load;

        internal void OnLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }
    }

    /// <summary>
    /// The ribbons of one window, or of the active window where none is given.
    /// </summary>
    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;
        private Interop.Outlook.OutlookWindow window;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return (window ?? factory.application.activeWindow).ribbons.OfType<T>().FirstOrDefault();
        }

        protected T GetRibbonContextCollection<T>(object window) where T : RibbonCollectionBase
        {
            var collection = (T)Activator.CreateInstance(typeof(T),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { factory }, null);
            collection.window = (Interop.Outlook.OutlookWindow)window;
            return collection;
        }
    }
}

// Stand-in for the VSTO runtime's Outlook types (Microsoft.Office.Tools.Outlook), written from the
// calls that SolmeBex makes; it is not VSTO. See README.md.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>
    /// What the host hands the add-in: the factories of ribbons and form region parts.
    /// </summary>
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory;

        internal Factory(Interop.Outlook.Application application)
        {
            ribbonFactory = new RibbonFactory(application);
        }

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }

        public FormRegionManifest CreateFormRegionManifest()
        {
            return new FormRegionManifest();
        }

        /// <summary>
        /// Only cancel is kept here: the item, mode and size arguments are dropped, whereas VSTO's
        /// FormRegionInitializingEventArgs exposes them as OutlookItem, FormRegionMode and
        /// FormRegionSize.
        /// </summary>
        public FormRegionInitializingEventArgs CreateFormRegionInitializingEventArgs(object outlookItem, Interop.Outlook.OlFormRegionMode formRegionMode, Interop.Outlook.OlFormRegionSize formRegionSize, bool cancel)
        {
            return new FormRegionInitializingEventArgs(cancel);
        }
    }

    /// <summary>
    /// The add-in's base class. The host creates the subclass with its Factory, then Begin runs the
    /// add-in's initialisation and Startup; End raises Shutdown.
    /// </summary>
    public abstract class OutlookAddInBase
    {
        private Interop.Outlook.Application host;
        internal List<IFormRegionFactory> formRegionFactories;

        protected OutlookAddInBase(Factory factory)
        {
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual void Initialize()
        {
        }

        protected T GetHostItem<T>(string name)
        {
            if (name != "Application")
                throw new ArgumentException("no host item " + name);
            return (T)(object)host;
        }

        /// <summary>
        /// The form regions open in all windows.
        /// </summary>
        public IList<IFormRegion> GetFormRegions()
        {
            return host.inspectors.SelectMany(inspector => inspector.regions).ToList<IFormRegion>();
        }

        /// <summary>
        /// The form regions open in one explorer or inspector, wrapped in collectionType.
        /// </summary>
        public FormRegionCollectionBase GetFormRegions(object window, Type collectionType)
        {
            IList<IFormRegion> list = ((Interop.Outlook.OutlookWindow)window).regions.ToList<IFormRegion>();
            return (FormRegionCollectionBase)Activator.CreateInstance(collectionType,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { list }, null);
        }

        internal IEnumerable<Type> AddInTypes<T>()
        {
            return GetType().Assembly.GetTypes().Where(type => typeof(T).IsAssignableFrom(type) && !type.IsAbstract);
        }

        internal void Begin(Interop.Outlook.Application application)
        {
            host = application;
            Initialize();
            formRegionFactories = AddInTypes<IFormRegionFactory>().Select(type => (IFormRegionFactory)Activator.CreateInstance(type)).ToList();
            Startup?.Invoke(this, EventArgs.Empty);
        }

        internal void End()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }
    }

    public interface IFormRegion
    {
    }

    public interface IFormRegionFactory
    {
        FormRegionManifest Manifest { get; }
        FormRegionKindConstants Kind { get; }
        IFormRegion CreateFormRegion(Interop.Outlook.FormRegion formRegion);
        byte[] GetFormRegionStorage(object outlookItem, Interop.Outlook.OlFormRegionMode formRegionMode, Interop.Outlook.OlFormRegionSize formRegionSize);
        bool IsDisplayedForItem(object outlookItem, Interop.Outlook.OlFormRegionMode formRegionMode, Interop.Outlook.OlFormRegionSize formRegionSize);
    }

    public enum FormRegionKindConstants
    {
        WindowsForms
    }

    public enum FormRegionType
    {
        Adjoining
    }

    public class FormRegionManifest
    {
        public string FormRegionName { get; set; }
        public FormRegionType FormRegionType { get; set; }
        public bool ShowReadingPane { get; set; }
    }

    public delegate void FormRegionInitializingEventHandler(object sender, FormRegionInitializingEventArgs e);

    public class FormRegionInitializingEventArgs : CancelEventArgs
    {
        internal FormRegionInitializingEventArgs(bool cancel) : base(cancel)
        {
        }
    }

    /// <summary>
    /// A Windows Forms form region; an inspector docks it at its bottom.
    /// </summary>
    public class FormRegionBase : UserControl, IFormRegion
    {
        /// <summary>
        /// Both arguments are dropped in this stub, so a form region here keeps no Outlook form
        /// region or item for itself, unlike VSTO's FormRegionBase, which exposes them through
        /// OutlookFormRegion and OutlookItem.
        /// </summary>
        public FormRegionBase(Factory factory, Interop.Outlook.FormRegion formRegion)
        {
        }

        public IFormRegionFactory Factory { get; set; }

        public event EventHandler FormRegionShowing;
        public event EventHandler FormRegionClosed;

        internal void OnShowing()
        {
            FormRegionShowing?.Invoke(this, EventArgs.Empty);
        }

        internal void OnClosed()
        {
            FormRegionClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list) : base(list)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FormRegionMessageClassAttribute : Attribute
    {
        public const string Appointment = "IPM.Appointment";

        public FormRegionMessageClassAttribute(string messageClass)
        {
            MessageClass = messageClass;
        }

        public string MessageClass { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FormRegionNameAttribute : Attribute
    {
        public FormRegionNameAttribute(string name)
        {
        }
    }
}

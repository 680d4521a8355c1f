/*
 * Gives typed access to the add-in's Outlook form regions. ThisFormRegionCollection wraps the
 * add-in's regions and, when indexed by an Explorer or Inspector window, asks Globals.ThisAddIn
 * for that window's regions as a WindowFormRegionCollection. WindowFormRegionCollection's
 * FRMeetingCfg property then scans those regions for the meeting-config region.
 */
using System.Collections.Generic;
using Microsoft.Office.Tools.Outlook;

namespace SolmeBex
{
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class WindowFormRegionCollection : FormRegionCollectionBase
    {
        public WindowFormRegionCollection(IList<IFormRegion> list)
            : base(list)
        {
        }

        internal FRMeetingCfg FRMeetingCfg
        {
            get
            {
                foreach (var item in this)
                {
                    // The type must match exactly, so an instance of a subclass of FRMeetingCfg is
                    // not found here.
                    if (item.GetType() == typeof(FRMeetingCfg))
                        return (FRMeetingCfg)item;
                }
                // The window holds no FRMeetingCfg region, so callers must handle null.
                return null;
            }
        }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class ThisFormRegionCollection : FormRegionCollectionBase
    {
        public ThisFormRegionCollection(IList<IFormRegion> list)
            : base(list)
        {
        }

        internal WindowFormRegionCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get
            {
                return (WindowFormRegionCollection)Globals.ThisAddIn.GetFormRegions(explorer, typeof(WindowFormRegionCollection));
            }
        }

        internal WindowFormRegionCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get
            {
                return (WindowFormRegionCollection)Globals.ThisAddIn.GetFormRegions(inspector, typeof(WindowFormRegionCollection));
            }
        }
    }
}

namespace SolmeBex.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("SolmeBex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap appoint_meeting
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("appoint_meeting", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap cancel_appoint_meeting
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("cancel_appoint_meeting", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap start_meeting
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("start_meeting", resourceCulture);
            }
        }

        internal static string Waiting
        {
            get
            {
                return ResourceManager.GetString("Waiting", resourceCulture);
            }
        }
    }
}

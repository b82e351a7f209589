namespace ImageViewer.Properties {
    
    
    /// <summary>
    /// The icons of the Layers window, read from Resources.resx.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ImageViewer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap Lock1 {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Lock1"); }
        }
        
        internal static global::System.Drawing.Bitmap Cancel1 {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Cancel1"); }
        }
        
        internal static global::System.Drawing.Bitmap Arrow2_Up {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow2_Up"); }
        }
        
        internal static global::System.Drawing.Bitmap Arrow2_Down {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow2_Down"); }
        }
        
        internal static global::System.Drawing.Bitmap Light1 {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Light1"); }
        }
    }
}

namespace Tardis.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Tardis.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap axe1 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("axe1")));
            }
        }
        
        internal static global::System.Drawing.Bitmap axe2 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("axe2")));
            }
        }
        
        internal static global::System.Drawing.Bitmap axe3 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("axe3")));
            }
        }
    }
}

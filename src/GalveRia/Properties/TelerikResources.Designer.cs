// App's start hands Telerik's LocalizationManager the strings of a TelerikResources resource
// file that didn't come with the program. TelerikResources.resx holds none, so Telerik's
// controls keep their own texts.
namespace GalveRia.Properties {
    using System.Resources;

    internal class TelerikResources {

        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("GalveRia.Properties.TelerikResources", typeof(TelerikResources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}

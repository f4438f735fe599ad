/*
 * Loads the snap-in's images from the Resources resource set embedded in this assembly, creating
 * the ResourceManager the first time it is needed.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The snap-in's images (Resources.resx)
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static Bitmap GradientFill
        {
            // The cast of GetObject's result yields null when the resources hold no GradientFill
            // entry.
            get { return (Bitmap)ResourceManager.GetObject("GradientFill"); }
        }
    }
}

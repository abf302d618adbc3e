namespace Torlalor.LorvoRix.Common.Licensing.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torlalor.LorvoRix.Common.Licensing.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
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



        /// <summary>
        ///   Looks up a localized string similar to &lt;Configuration&gt;
        ///  &lt;CdriveSerialnumber&gt;30042085&lt;/CdriveSerialnumber&gt;
        ///  &lt;PcidOptions&gt;CPU;CDRIVE&lt;/PcidOptions&gt;
        ///  &lt;PowerspecConnectionMethod&gt;PowerSpecDataServer&lt;/PowerspecConnectionMethod&gt;
        ///  &lt;IsOfflineMode&gt;false&lt;/IsOfflineMode&gt;
        ///&lt;/Configuration&gt;.
        /// </summary>
        public static string DataPointConfiguration
        {
            get
            {
                return ResourceManager.GetString("DataPointConfiguration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;Configuration&gt;
        ///  &lt;CdriveSerialnumber&gt;30042085&lt;/CdriveSerialnumber&gt;
        ///  &lt;PcidOptions&gt;CPU;CDRIVE&lt;/PcidOptions&gt;
        ///  &lt;PowerspecConnectionMethod&gt;PowerSpecDataServer&lt;/PowerspecConnectionMethod&gt;
        ///  &lt;IsOfflineMode&gt;false&lt;/IsOfflineMode&gt;
        ///&lt;/Configuration&gt;.
        /// </summary>
        public static string DataPointConfigurationDev
        {
            get
            {
                return ResourceManager.GetString("DataPointConfigurationDev", resourceCulture);
            }
        }
    }
}

/*
 * Helpers for the road relay spec manager: splitting the power-up banner string, scaling the fuel
 * adjustment factor, and producing localized labels for the two driver ID behaviour settings. The
 * array overloads build the combo box entries as "index/text". The int overloads return only the
 * text, looked up through RoadRelaySpecManager's resource manager.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class RoadRelayUtility
    {
        #region Resource Manager

        private static ResourceManager m_ResourceManager;
        /// <summary>
        /// Lazily created and cached the same way as RoadRelaySpecManager.ResourceManager, reading
        /// the same SpecResources base name.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources", Assembly.GetExecutingAssembly());
                }
                return m_ResourceManager;
            }
        }
        #endregion
        /// <summary>
        /// Powerup Banner = BuildName | ServiceName | DriverPassword
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string[] SplitPowerUpBannerString(string data)
        {
            // Returns every piece, including empty ones, so "X|A||C" gives four entries with an
            // empty third. A null argument throws.
            return data.Split('|');
        }

        /// <summary>
        /// Divides inputs of 80 or more by 100 and rounds to two decimals, so 95 gives 0.95 and 100
        /// gives 1. Smaller inputs are returned unchanged, so a second call on a scaled value
        /// leaves it as it is.
        /// </summary>
        public double FuelAdjustmentRange(double d)
        {
            double rev = d;
            if (rev >= 80.0)
            {
                rev = rev / 100;
                rev = Math.Round(rev, 2);
            }
            return rev;
        }
        /// <summary>
        /// used to convert int to resource string
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        public string[] GetDriverDisplayValue(string[] arr)
        {
            arr[0] = "0/" + Common.ResourceFileManager.GetString(ResourceManager, "NEVER");
            arr[1] = "1/" + Common.ResourceFileManager.GetString(ResourceManager, "ALWAYS");
            arr[2] = "2/" + Common.ResourceFileManager.GetString(ResourceManager, "HIDE_ONDISPLAY");
            return arr;
        }
        /// <summary>
        /// used to convert int to resource string
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        public string[] GetDriverResetValue(string[] arr)
        {
            arr[0] = "0/" + Common.ResourceFileManager.GetString(ResourceManager, "ALWAYS");
            arr[1] = "1/" + Common.ResourceFileManager.GetString(ResourceManager, "ALL_NOTCURRENT");
            arr[2] = "2/" + Common.ResourceFileManager.GetString(ResourceManager, "NEVER");
            return arr;
        }

        /// <summary>
        /// Retrieve driver reset info from an int value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetDriverResetValue(int value)
        {
            if (value == 0)
            {
                return RoadRelaySpecManager.ResourceManager.GetString("ALWAYS");
            }
            else if (value == 1)
            {
                return RoadRelaySpecManager.ResourceManager.GetString("ALL_NOTCURRENT");
            }
            else
            {
                return RoadRelaySpecManager.ResourceManager.GetString("NEVER");
            }

        }
        /// <summary>
        /// Retrieve driver display info from an int value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetDriverDisplayValue(int value)
        {
            if (value == 0)
            {
                return RoadRelaySpecManager.ResourceManager.GetString("NEVER");
            }
            else if (value == 1)
            {
                return RoadRelaySpecManager.ResourceManager.GetString("HIDE_ONDISPLAY");
            }
            else
            {
                return RoadRelaySpecManager.ResourceManager.GetString("ALWAYS");
            }
        }
    }
}

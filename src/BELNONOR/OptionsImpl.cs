/*
 * Answers IVBBOptions queries by reading other sources on every call: translation and Java
 * location come from the BELNONOROptions form, title bar colors are built from skin ARGB values
 * through the platform graphics toolkit, the Fritzing path goes through per-user VB program
 * settings, and the components folder is derived from the user profile.
 */
namespace BELNONOR
{
    using System;
    using Microsoft.VisualBasic.CompilerServices;
    using static BELNONOR.BELNONORCore;

    using com.solvaria.interfaces;

    public class OptionsImpl : IVBBOptions
    {

        public OptionsImpl()
        {
        }

        public string Translate(string translateMe)
        {
            return BELNONOROptions.Translate(translateMe);
        }


        public string JavaLocation
        {
            get
            {
                return BELNONOR.My.MyProject.Forms.BELNONOROptions.JavaLocation;
            }
        }

        public string LornedexSDK
        {
            get
            {
                // The Lornedex folder is appended to AppData with no trailing separator, unlike
                // UserComponentsDirectory.
                return BELNONORCore.AppData + @"\Lornedex";

            }
        }

        public IColor TitleBarSelectedColor
        {
            get
            {
                return BELNONORApp.PlatformToolkit.GetGraphics().FromArgb(BELNONORApp.skin.TitleBarSelectedArgb);
            }
        }

        public IColor TitleBarUnSelectedColor
        {
            get
            {
                return BELNONORApp.PlatformToolkit.GetGraphics().FromArgb(BELNONORApp.skin.TitleBarUnSelectedArgb);
            }
        }

        public string FritzingLocation
        {
            get
            {
                // An unset key returns the empty default, which Conversions.ToString passes
                // through as an empty string.
                return Conversions.ToString(this.GetBELNONORSetting("FRITZING", "Location", ""));
            }
            set
            {
                this.SaveBELNONORSetting("FRITZING", "Location", value);
            }
        }

        private object GetBELNONORSetting(string section, string settingName, string defaultValue)
        {
            // Interaction.GetSetting stores values in the registry under the current user's VB and
            // VBA Program Settings key, app name "BELNONOR.NET"; a missing key yields defaultValue.
            return Microsoft.VisualBasic.Interaction.GetSetting("BELNONOR.NET", section, settingName, defaultValue);
        }
        /// <summary>
        /// Uses the same app name, section and key that GetBELNONORSetting reads, so a value set
        /// here is returned by the FritzingLocation getter.
        /// </summary>
        private void SaveBELNONORSetting(string section, string settingName, string settingValue)
        {
            Microsoft.VisualBasic.Interaction.SaveSetting("BELNONOR.NET", section, settingName, settingValue);
        }


        public string UserComponentsDirectory
        {
            get
            {

                // The path ends in a separator, so callers can append a file name directly.
                string userdir = System.Environment.GetEnvironmentVariable("USERPROFILE") + @"\My BELNONOR Components\";

                // Every read creates the folder if it is absent, so even a getter call can write
                // to disk.
                if (! System.IO.Directory.Exists(userdir))
                {
                    System.IO.Directory.CreateDirectory(userdir);
                }

                return userdir;
            }
            // Assigned values are discarded, and the getter keeps deriving the path from
            // USERPROFILE.
            set
            {
            }
        }

    }

}

/*
 * Tracks which numbered features are licensed, and by which provider, from a comma-separated reply
 * to an activation request. A current provider is picked from the named list or falls back to the
 * default, and its name is persisted through the platform toolkit. ActivateLicenses sends that
 * provider's license list and token, and the reply fills a per-feature expiry array. Most
 * Is...Licensed properties read that array, where DateTime.MinValue means unlicensed, so they
 * report false until an activation stores dates. The administrator license is kept in a
 * machine-wide registry value, separate from the providers.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using Microsoft.Win32;

namespace BELNONOR.Core
{
    public class LicenseManagerBELNONOR
    {
        private const string PROPERTY_CURRENTPROVIDER = "CurrentLicenseProvider";

        /// <summary>
        /// Indexed by feature id; a default DateTime.MinValue entry means not licensed. Each
        /// activation that has licenses to send replaces this array entirely.
        /// </summary>
        DateTime[] _licensedFeatures = new DateTime[FEATURE_COUNT];
        /// <summary>
        /// Records which provider licensed each feature. Activation writes entries here but never
        /// clears them, so entries from an earlier activation survive a later one.
        /// </summary>
        ILicenseProvider[] _featureProvider = new ILicenseProvider[FEATURE_COUNT];

        /// <summary>
        /// Feature ids are indexes into both arrays and must stay below FEATURE_COUNT (32). The
        /// numbers are not contiguous, so several indexes have no constant.
        /// </summary>
        public const int FEATURE_ARDUINO_TOOLKIT  =  1;
        public const int FEATURE_COMMUNICATIONS   =  2;
        public const int FEATURE_FIRMATA          =  6;
        public const int FEATURE_PIC12            =  8;
        public const int FEATURE_PIC16            =  9;
        public const int FEATURE_PIC18            = 10;
        public const int FEATURE_VBEE             =  5;
        public const int FEATURE_FRAPPUCCINO      =  3;
        public const int FEATURE_ICESHIELD        =  4;
        public const int FEATURE_JARVIS           = 15;
        public const int FEATURE_PIPING_LICENSE   = 14;
        public const int FEATURE_CDK_LICENSE      = 20;
        public const int FEATURE_ATMEL_LICENSE    = 21;
        public const int FEATURE_FRITZING_LICENSE = 22;
        public const int FEATURE_ARDUINO_DEVELOPER_BUNDLE = 23;
        public const int FEATURE_BOOGIE_BETA_BUNDLE = 24;
        public const int FEATURE_LITTLEBITS = 25;
        public const int FEATURE_BELNONOR4ARDUINO_EMU = 26;
        public const int FEATURE_BELNONOR4ARDUINO_SIM = 27;
        public const int FEATURE_DROIDINO = 28;
        public const int FEATURE_POWERUP = 29;
        public const int FEATURE_LORA = 30;
        public const int FEATURE_VBBIO = 31;
        public const int FEATURE_COUNT = 32;

        private ILicenseProvider _currentProvider;
        private ILicenseProvider _defaultProvider;
        public List<ILicenseProvider> _namedProviders;

        string CurrentlyNamedProvider;
        IPlatformToolkit _platformToolkit;

        bool _activatedOK;

        /// <summary>
        /// Providers are registered afterwards through RegisterDefaultProvider and
        /// RegisterProviders. The toolkit reads and writes the persisted name of the current
        /// provider.
        /// </summary>
        public LicenseManagerBELNONOR(IPlatformToolkit platform)
        {
            _platformToolkit = platform;
        }

        public ILicenseProvider DefaultProvider
        {
            get
            {
                return _defaultProvider;
            }
        }

        public void RegisterDefaultProvider(ILicenseProvider provider)
        {
            _defaultProvider = provider;
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list are seen by enumeration
        /// and selection.
        /// </summary>
        public void RegisterProviders( List<ILicenseProvider> namedProviders)
        {
            _namedProviders = namedProviders;
        }

        /// <summary>
        /// Returns an empty string when the key is missing or any error occurs. Returns null if the
        /// key exists without the value.
        /// </summary>
        public static string AdministratorLicense
        {
            get
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SolvaRia\BELNONOR4Arduino");
                    if (key == null)
                        return "";
                    string value = (string)key.GetValue("Site");
                    key.Close();
                    return value;
                }
                catch (Exception e)
                {
                    return "";
                }
            }
            // Opens the key writable and creates it if absent. Unlike the getter, registry errors
            // such as lacking write access to the local machine hive reach the caller.
            set
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SolvaRia\BELNONOR4Arduino", true);
                if (key == null)
                    key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\SolvaRia\BELNONOR4Arduino");
                key.SetValue("Site", value);
                key.Close();
            }
        }


        /// <summary>
        /// Only some ids have names; others, including 3, 4, 5 and 14, return null. Both
        /// BELNONOR4ARDUINO ids map to the same name.
        /// </summary>
        public string FeatureName(int featureId)
        {
            switch (featureId)
            {
                case 1:  return "ARDUINO TOOLKIT";
                case 2:  return "COMMS";
                case 6:  return "FIRMATA";
                case 8:  return "PIC12";
                case 9:  return "PIC16";
                case 10: return "PIC18";
                case FEATURE_CDK_LICENSE: return "CDK";
                case FEATURE_ATMEL_LICENSE: return "AVR";
                case FEATURE_FRITZING_LICENSE: return "FRITZING";
                case FEATURE_VBBIO: return "VBBIO";
                case FEATURE_POWERUP: return "POWERUP";
                case FEATURE_BELNONOR4ARDUINO_EMU: return "BELNONOR4ARDUINO";
                case FEATURE_BELNONOR4ARDUINO_SIM: return "BELNONOR4ARDUINO";
            }
            return null;
        }



        /// <summary>
        /// Maps an empty reply to "EMPTY,", which callers then treat as data. GetLicenseNames
        /// yields the single name "EMPTY", and activation fails when parsing it as a feature
        /// number.
        /// </summary>
        static string DownloadString(string url)
        {
            string temp = new AppEngine.BELNONORWebClient().DownloadStringWithRetry(url);
            if (temp == "")
                return "EMPTY,";
            return temp;
        }

        /// <summary>
        /// A null current provider makes ActivateWithGoogle throw when it reads LicensesCSV.
        /// </summary>
        public void ActivateLicenses()
        {
            _activatedOK = ActivateWithGoogle(CurrentLicenseProvider);
        }

        /// <summary>
        /// The id must lie within 0..FEATURE_COUNT-1 or the array access throws. Returns null for a
        /// feature no activation has assigned.
        /// </summary>
        public ILicenseProvider GetLicenceProvider(int featureId)
        {
            if (_featureProvider != null)
                return _featureProvider[featureId];
            return null;
        }

        /// <summary>
        /// An empty input returns an empty list without a request. Otherwise the reply is split on
        /// commas and one trailing empty item is dropped, so "A,B," becomes [A, B].
        /// </summary>
        public static List<string> GetLicenseNames(string licenses)
        {
            if (licenses == "")
            {
                return new List<string>();
            }

            string downloaded = DownloadString(AppEngine.ServiceHost.Url("http://licensing.example/BELNONORActivate?product=enum&license=" + licenses));

            List<string> l = new List<string>();
            l.AddRange(downloaded.Split(','));

            if (l.Count > 0 && l[l.Count - 1] == "")
                l.RemoveAt(l.Count - 1);
            return l;
        }

        /// <summary>
        /// Lists the default provider first, then the named providers in registration order; either
        /// may be absent.
        /// </summary>
        public List<ILicenseProvider> EnumerateLicenseProviders()
        {
            List<ILicenseProvider> result = new List<ILicenseProvider>();

            if (_defaultProvider != null)
                result.Add(_defaultProvider);

            if (_namedProviders != null)
                result.AddRange(_namedProviders);

            return result;
        }

        /// <summary>
        /// Resolved lazily from the persisted name on first read. If nothing matches and no default
        /// is registered, it stays null and every read repeats the lookup.
        /// </summary>
        public ILicenseProvider CurrentLicenseProvider
        {
            get
            {
                if (_currentProvider == null)
                {
                    SetCurrentLicenseProvider(_platformToolkit.ReadProperty(PROPERTY_CURRENTPROVIDER));                    
                }
                return _currentProvider;
            }
        }

        /// <summary>
        /// A matching named provider wins and its name is persisted. Otherwise the default is used
        /// and its name persisted instead, so an unknown or empty name falls back without notice.
        /// </summary>
        public void SetCurrentLicenseProvider(string name)
        {
            if (_namedProviders != null)
                foreach (ILicenseProvider provider in _namedProviders)
                    if (provider.Name == name)
                    {
                        _currentProvider = provider;
                        _platformToolkit.WriteProperty(PROPERTY_CURRENTPROVIDER, name);
                        return;
                    }

            _currentProvider = _defaultProvider;
            if (_currentProvider != null)
            {
                _platformToolkit.WriteProperty(PROPERTY_CURRENTPROVIDER, _currentProvider.Name);
            }
        }

        /// <summary>
        /// Empty licenses return true without touching the arrays, so earlier results stay in
        /// place. Otherwise the expiry array is replaced before the request, and a failed or
        /// partial parse leaves only the entries written before the error.
        /// </summary>
        public bool ActivateWithGoogle(ILicenseProvider provider)
        {
            string licenses = provider.LicensesCSV;

            if (licenses == "")
                return true;

            string token = provider.Token;

            this._licensedFeatures = new DateTime[FEATURE_COUNT];

            string url = AppEngine.ServiceHost.Url("http://licensing.example/BELNONORActivate?license=" + licenses
                + "&token=" + token);

            try
            {
                string downloaded = DownloadString(url);



                // A reply starting with INVALID is still reported as success, just with no
                // features stored.
                if (downloaded.Length > 0 && !downloaded.StartsWith("INVALID"))
                {
                    lock (_licensedFeatures)
                    {
                        // The reply alternates a feature number and an expiry, so
                        // "8,M/D/Y,9,M/D/Y" licenses features 8 and 9. Empty numbers are skipped,
                        // and ids outside 0..31 are ignored along with their date.
                        string[] elements = downloaded.Split(',');
                        for (int i = 0; i < elements.Length; i += 2)
                        {
                            string number = elements[i];

                            if (number.Length > 0)
                            {
                                int feature = int.Parse(number);
                                if (feature >= 0 && feature < FEATURE_COUNT)
                                {
                                    string[] parts = elements[i + 1].Split('/');
                                    // Parts are read as month, day and year, and the stored year
                                    // is the given year plus one: a year field of 30 stores year
                                    // 31. Any malformed part throws and is caught below, which
                                    // returns false.
                                    DateTime expires = new DateTime(1 + int.Parse(parts[2]), int.Parse(parts[0]), int.Parse(parts[1]));
                                    _licensedFeatures[feature] = expires;
                                    _featureProvider[feature] = provider;
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Checks only whether a date was stored; the expiry is not compared with the current time.
        /// Out-of-range ids return false.
        /// </summary>
        public bool IsFeatureLicensed(int id)
        {            
            if (id >= 0 && id < _licensedFeatures.Length)
                return _licensedFeatures[id] != DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// True if any of the three PIC families is licensed.
        /// </summary>
        public bool IsPICMicroLicensed
        {
            get
            {
                return IsPIC12Licensed || IsPIC16Licensed || IsPIC18Licensed;
            }
        }

        public bool IsPIC12Licensed
        {
            get
            {
                return _licensedFeatures[8] != DateTime.MinValue;
            }
        }

        public bool IsPIC16Licensed
        {
            get
            {
                return _licensedFeatures[9] != DateTime.MinValue;
            }
        }

        public bool IsPIC18Licensed
        {
            get
            {
                return _licensedFeatures[FEATURE_PIC18] != DateTime.MinValue;
            }
        }


        public bool IsBELNONOR4ArduinoLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_BELNONOR4ARDUINO_EMU] != DateTime.MinValue;
            }
        }

        public bool IsPowerUpLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_POWERUP] != DateTime.MinValue;
            }
        }

        public bool IsAVRLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_ATMEL_LICENSE] != DateTime.MinValue;
            }

        }

        public bool IsArduinoLicensed
        {
            get
            {
                return _licensedFeatures[1] != DateTime.MinValue;
            }
        }

        /// <summary>
        /// Reports licensed regardless of activation.
        /// </summary>
        public bool IsCommunicationsLicensed
        {
            get
            {
                return true;
            }
        }

        public bool IsBelnonorIOLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_VBBIO] != DateTime.MinValue;
            }
        }

        public bool IsFirmataLicensed
        {
            get
            {
                return _licensedFeatures[6] != DateTime.MinValue;
            }
        }

        public bool IsDroidinoLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_DROIDINO] != DateTime.MinValue;
            }
        }

        /// <summary>
        /// Android (DROID) sheets come with the Droidino feature.
        /// </summary>
        public bool IsANDROIDLicensed
        {
            // Reads the Droidino slot, so it always agrees with IsDroidinoLicensed.
            get
            {
                return _licensedFeatures[FEATURE_DROIDINO] != DateTime.MinValue;
            }
        }

        public bool IsVBEELicensed
        {
            get
            {
                return _licensedFeatures[5] != DateTime.MinValue;
            }
        }

        public bool IsICEShieldLicensed
        {
            get
            {
                return _licensedFeatures[4] != DateTime.MinValue;
            }
        }

        public bool IsPipingLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_PIPING_LICENSE] != DateTime.MinValue;
            }
        }


        public bool IsJarvisLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_JARVIS] != DateTime.MinValue;
            }
        }

        public bool IsLoraLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_LORA] != DateTime.MinValue;
            }
        }

        public bool IsFritzingLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_FRITZING_LICENSE] != DateTime.MinValue;
            }
        }



        /// <summary>
        /// Fixed at false; AdministratorLicense is not consulted.
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                return false;
            }
        }

        public bool IsCDKLicensed
        {
            get
            {
                return _licensedFeatures[FEATURE_CDK_LICENSE] != DateTime.MinValue;
            }
        }


        /// <summary>
        /// Returns an empty string in every case.
        /// </summary>
        public static string NamedLicenses()
        {
            return "";
        }
    }
}

/*
 * Holds metadata for one component as deserialized from JSON, plus static state for the components
 * a user owns. RegisterWebComponents must run first: it replaces the list and the lookup keyed by
 * QualifiedName, and sets Updated. Until then WebComponents returns null and IsComponentOwned
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;



namespace BELNONOR.CLOUD.Azure
{
    public class BelnonorComponentInfoApi
    {
        private string _partName;
        public string PartName
        {
            get { return _partName; }
            set { _partName = value; }
        }
        public string Description { get; set; }
        public string PartNo { get; set; }
        public string Group { get; set; }
        public string Icon { get; set; }

        private static List<BelnonorComponentInfoApi> _components;
        private static Dictionary<string, BelnonorComponentInfoApi> _lookup;
        private static DateTime _lastRefresh;

        public override string ToString()
        {
            return PartName;
        }

        #region Tag Settings

        public object TagGroup
        {
            get;
            set;
        }


        public object TagButton
        {
            get;
            set;
        }

        #endregion
        public static void RegisterWebComponents(string accessToken)
        {
            string json = AzureAPI.InvokeGET("UsersBelnonorComponents?accessToken=" + accessToken);

            // A null reply leaves the previously registered list and lookup in place.
            if (json != null)
            {
                List<BelnonorComponentInfoApi> parts = JsonConvert.DeserializeObject<List<BelnonorComponentInfoApi>>(json);

                _lookup = new Dictionary<string, BelnonorComponentInfoApi>();
                foreach (BelnonorComponentInfoApi p in parts)
                {
                    // Add throws on a duplicate QualifiedName, leaving the new lookup partly
                    // filled while the old list stays.
                    _lookup.Add(p.QualifiedName, p);
                }
                _components = parts;
                Updated = true;
            }
        }

        /// <summary>
        /// Set to true only by RegisterWebComponents in this class.
        /// </summary>
        public static bool Updated { get; set; }

        /// <summary>
        /// The access token is not used; this returns whatever the last registration stored.
        /// </summary>
        public static List<BelnonorComponentInfoApi> WebComponents(string accessToken)
        {
            return _components;
        }

        private string _qualifiedName;
        public string QualifiedName
        {
            get
            {
                // Without an explicit value the name is derived: e.g. Group "Basic" and PartNo "1"
                // give "Belnonor:Basic:1.BELNONORComponent", the form that
                // BelnonorComponentData.ComponentData parses.
                if (_qualifiedName == null)
                    return "Belnonor:" + Group + ":" + PartNo + ".BELNONORComponent";
                return _qualifiedName;
            }
            set { _qualifiedName = value; }
        }

        public static bool IsComponentOwned(string componentName)
        {
            if (_lookup == null)
                return false;
            return _lookup.ContainsKey(componentName);
        }

        // PartName,Descripiton
        public string SearchTag
        {
            get { return PartName + "," + Description; }
        }
    }

}

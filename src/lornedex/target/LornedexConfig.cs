/*
 * Keeps named configuration values in a string-keyed dictionary. SetConfig replaces any earlier
 * value for a key, and GetConfig returns null for unknown keys, just as it does for a stored null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace lornedex.target
{
    [ComVisible(true)]
    public class LornedexConfig
    {
        private Dictionary<String, Object> _config = new Dictionary<string, object>();

        public Object GetConfig(String key)
        {
            if (_config.ContainsKey(key))
            {
                return _config[key];
            }
            else
            {
                return null;
            }
        }

        public void SetConfig(String key, Object config)
        {
            _config[key] = config;
        }
    }
}

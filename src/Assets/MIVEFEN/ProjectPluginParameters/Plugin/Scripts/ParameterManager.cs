/*
 * Provides one lazily created, process-wide set of plugin parameters. On first use it reads a
 * Resources text asset naming the current platform, appends that name to a config asset prefix,
 * and parses the matching JSON asset into a ParameterConfig. String, boolean, integer and filtered
 * lookups then read that one config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

namespace MIVEFEN.ProjectPluginParameters
{
    public class ParameterManager
    {
        public const string ResourceConfigPath = "project-plugin-params-config-";
        public const string ResourceCurrentPlatformPath = "project-plugin-params-current";


        /// <summary>
        /// Stays null when LoadConfig finds no config asset; the getters use it without checking.
        /// </summary>
        public ParameterConfig currentConfig;

        private static ParameterManager instance;

        public ParameterManager()
        {
            currentConfig = LoadConfig();
        }

        public static ParameterManager Instance
        {
            get
            {
                EnsureInstance();
                return instance;
            }
        }

        /// <summary>
        /// Creates the instance, and so loads the config, on the first call only; later calls reuse
        /// it.
        /// </summary>
        public static void EnsureInstance()
        {
            if (instance == null)
            {
                instance = new ParameterManager();
            }
        }

        public string Get(string key)
        {
            return currentConfig.Get(key);
        }

        public bool Has(string key)
        {
            return currentConfig.Has(key);
        }

        /// <summary>
        /// Only the exact strings "YES" and "true" count as true; "yes", "True" or "1" give false.
        /// A missing key throws, as ParameterConfig.Get does.
        /// </summary>
        public bool GetBool(string key)
        {
            var value = Get(key);
            return value == "YES" || value == "true";
        }

        /// <summary>
        /// int.TryParse leaves result at 0 on failure, so "12" gives 12 while "abc" or "" gives 0.
        /// </summary>
        public int GetInt(string key)
        {
            var value = Get(key);
            int result = 0;
            if (!int.TryParse(value, out result))
            {
            }

            return result;
        }

        public Dictionary<string, string> GetAll(Predicate<string> predicate)
        {
            return currentConfig.GetAll(predicate);
        }

        /// <summary>
        /// The asset's whole text becomes the platform id without trimming. If the asset is
        /// missing, the id is the empty string.
        /// </summary>
        static string GetCurrentPlatformString()
        {
            var currPlatformAsset = Resources.Load<TextAsset>(ResourceCurrentPlatformPath);
            string platformId = string.Empty;
            if (!currPlatformAsset)
            {
            }
            else
            {
                platformId = currPlatformAsset.text;
                // The text has already been copied into platformId, so the asset can be released.
                Resources.UnloadAsset(currPlatformAsset);
            }

            return platformId;
        }

        /// <summary>
        /// If the platform text is "android", this loads "project-plugin-params-config-android". An
        /// empty platform id loads the bare prefix name. Returns null if no asset is found.
        /// </summary>
        public static ParameterConfig LoadConfig()
        {
            var platformId = GetCurrentPlatformString();
            var assetPath = ResourceConfigPath + platformId;
            var configAsset = Resources.Load<TextAsset>(assetPath);
            if (!configAsset)
            {
                return null;
            }

            var config = ParameterConfig.FromJson(configAsset.text);
            Resources.UnloadAsset(configAsset);
            return config;
        }
    }
}

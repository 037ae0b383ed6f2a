/*
 * Keeps named SpringConfig entries in a dictionary, so a configuration can be registered once and
 * looked up by name. The shared Instance starts with SpringConfig.DEFAULT under
 * DEFAULT_SPRING_CONFIG. The add and remove methods report failure through their return value
 * instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpringConfigRegistry
{
    /// <summary>
    /// DefaultSpringConfig holds a SpringConfig with the commonly
    /// used values for spring physics simulations.
    /// </summary>
    public const string DEFAULT_SPRING_CONFIG = "default spring config";

    private Dictionary<string, SpringConfig> springConfigDict;

    public SpringConfigRegistry(bool includeDefaultEntry)
    {
        springConfigDict = new Dictionary<string, SpringConfig>();
        if (includeDefaultEntry)
        {
            // The entry holds the shared DEFAULT object itself, so a change to its fields is seen
            // through every lookup of this entry.
            springConfigDict.Add(DEFAULT_SPRING_CONFIG, SpringConfig.DEFAULT);
        }
    }

    public static readonly SpringConfigRegistry Instance = new SpringConfigRegistry(true);

    /// <summary>
    /// Adds the spring config.
    /// </summary>
    /// <returns>添加成功与否</returns>
    /// <param name="configName">配置名</param>
    /// <param name="springConfig">配置ringConfig</param>
    public bool AddSpringConfig(string configName, SpringConfig springConfig)
    {
        // A null name, a null config or a name already present returns false and leaves any
        // existing entry in place. Replacing a config takes a remove and then an add.
        if (configName == null || springConfig == null || springConfigDict.ContainsKey(configName))
        {
            return false;
        }

        springConfigDict.Add(configName, springConfig);
        return true;
    }

    /// <summary>
    /// Removes the spring config.
    /// </summary>
    /// <returns>删除成功与否</returns>
    /// <param name="configName">配置名</param>
    public bool RemoveSpringConfig(string configName)
    {
        if (configName == null || !springConfigDict.ContainsKey(configName))
        {
            return false;
        }

        springConfigDict.Remove(configName);
        return true;
    }

    /// <summary>
    /// Removes all spring configs, it will also remove the default spring config
    /// unless you explicity re-add it.清空配置
    /// </summary>
    public void RemoveAllSpringConfigs()
    {
        // After this even the default entry is gone, and GetSpringConfig for its name throws until
        // the entry is added again.
        springConfigDict.Clear();
    }

    public bool Contains(string configName)
    {
        return springConfigDict.ContainsKey(configName);
    }

    /// <summary>
    /// Gets the spring config.获取配置
    /// </summary>
    /// <returns>The spring config.</returns>
    /// <param name="configName">Config name.</param>
    public SpringConfig GetSpringConfig(string configName)
    {
        if (configName == null)
        {
            return null;
        }

        // An unknown name makes the dictionary indexer throw KeyNotFoundException; calling
        // Contains first avoids it.
        return springConfigDict[configName];
    }
}

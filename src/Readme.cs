using System;
using UnityEngine;

/// <summary>
/// Readme Class
/// </summary>
public class Readme : ScriptableObject
{
    /// <summary>
    /// Section Data
    /// </summary>
    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }

    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;
}

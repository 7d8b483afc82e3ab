// Stand-in for the BepInEx loader's surface: the base class and attribute a plug-in is made of.
using System;
using UnityEngine;

namespace BepInEx
{
    /// <summary>
    /// The loader adds the plug-in to a GameObject, which awakes it.
    /// </summary>
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }
}

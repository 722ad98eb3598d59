using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using System;

#if !NETFX_CORE
#endif

using Action = System.Action;

// ReSharper disable once CheckNamespace
namespace MaterialUI
{
    public static class Utils
    {
        #region Public Methods

        // Change false values to true if other value is true (this way we can do a = a || other) //
        public static void SetBoolValueIfTrue(ref bool boolean, bool otherBool)
        {
            if (otherBool)
            {
                boolean = true;
            }
        }

        // Calculate screen diagonal size in inches //
        public static float GetScreenDiagonal()
        {
            return GetScreenDiagonal(new Vector2(Screen.width, Screen.height), Screen.dpi);
        }

        // Calculate screen diagonal with custom resolution and dpi //
        public static float GetScreenDiagonal(Vector2 screenResolution, float screenDpi)
        {
            return Mathf.Sqrt(screenResolution.x * screenResolution.x + screenResolution.y * screenResolution.y) / screenDpi;
        }

        #endregion
    }
}

// ReSharper disable once CheckNamespace
namespace MaterialUI
{
    public class ObserveAttribute : PropertyAttribute
    {
        public string[] callbackNames;

        public ObserveAttribute(params string[] callbackNames)
        {
            this.callbackNames = callbackNames;
        }
    }
}

// ReSharper disable once CheckNamespace
namespace MaterialUI
{
    public class PopupAttribute : PropertyAttribute
    {
        public object[] list;

        public PopupAttribute(params object[] list)
        {
            this.list = list;
        }
    }
}

// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject): a device whose package
// manager knows the packages that PLAYER_INSTALLED_PACKAGES lists (comma-separated).
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        /// <summary>
        /// Only getPackageManager and getLaunchIntentForPackage get an answer here, whereas Unity's
        /// AndroidJavaObject passes any method name on to Java.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getPackageManager":
                    return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "getLaunchIntentForPackage":
                    var installed = (Environment.GetEnvironmentVariable("PLAYER_INSTALLED_PACKAGES") ?? "")
                        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    return installed.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default;
                default:
                    throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
            }
        }

        public T GetStatic<T>(string fieldName) =>
            fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject("android.app.Activity")
                : throw new InvalidOperationException("java.lang.NoSuchFieldError: " + fieldName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

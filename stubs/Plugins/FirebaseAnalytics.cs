// Stand-in for the Firebase Analytics plug-in (Firebase.Analytics): nothing is sent; every call is written to the log.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;

        public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, long parameterValue) { text = parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture); }

        public override string ToString()
        {
            return text;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[Firebase] SetUserProperty " + name + "=" + property);
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Debug.Log("[Firebase] SetCurrentScreen " + screenName + " " + screenClass);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log(string.Join(" ", new object[] { "[Firebase] LogEvent", name }.Concat(parameters)));
        }
    }
}

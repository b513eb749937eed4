// Stand-in for the Firebase Analytics plug-in (Firebase.Analytics): nothing is sent; every call is written to the log.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }

        public override string ToString()
        {
            return Name + "=" + System.Convert.ToString(Value, CultureInfo.InvariantCulture);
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

        public static void LogEvent(string name)
        {
            Debug.Log("[Firebase] LogEvent " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[Firebase] LogEvent " + name + " " + string.Join(" ", parameters.Select(p => p.ToString())));
        }
    }
}

// Stand-in for Firebase's Firebase.Analytics (outside code, not available here): events are recorded as debug log lines.
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly string Value;

        /// <summary>
        /// Only string values are taken here; Firebase's Parameter also has long and double
        /// constructors.
        /// </summary>
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StringBuilder text = new StringBuilder("{");
            if (parameters != null)
            {
                foreach (Parameter parameter in parameters)
                {
                    if (text.Length > 1)
                    {
                        text.Append(", ");
                    }
                    text.Append(parameter.Name).Append('=').Append(parameter.Value);
                }
            }
            text.Append('}');
            Debug.Log("Analytics " + name + " " + text + " (Firebase)");
        }
    }
}

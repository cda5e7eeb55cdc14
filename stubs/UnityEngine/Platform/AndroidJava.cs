// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass (engine code, not available here): the device's stand-in.
// Every call is recorded in StandInPlatform.DeviceCalls (and Debug.Log) and answers the default value; an object answer is a
// new AndroidJavaObject named after the call, so chained calls keep working.
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Record("new " + className + "(" + FormatArgs(args) + ")");
        }

        // A handle to a class or to an object the device answered with; nothing is recorded.
        internal AndroidJavaObject(string className, bool quiet)
        {
            m_ClassName = className;
        }

        internal string ClassName
        {
            get { return m_ClassName; }
        }

        public void Call(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName + "(" + FormatArgs(args) + ")");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Answer<ReturnType>(m_ClassName + "." + methodName + "()");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName + "(" + FormatArgs(args) + ")");
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return Answer<ReturnType>(m_ClassName + "." + methodName + "()");
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            Record(m_ClassName + "." + fieldName);
            return Answer<FieldType>(m_ClassName + "." + fieldName);
        }

        public void Set<FieldType>(string fieldName, FieldType val)
        {
            Record(m_ClassName + "." + fieldName + " = " + FormatArg(val));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Record(m_ClassName + "." + fieldName);
            return Answer<FieldType>(m_ClassName + "." + fieldName);
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
            Record(m_ClassName + "." + fieldName + " = " + FormatArg(val));
        }

        /// <summary>
        /// The body is empty here, while Unity's Dispose releases the Java reference the object
        /// holds.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            return m_ClassName;
        }

        private static T Answer<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(name, true);
            }
            if (typeof(T) == typeof(AndroidJavaClass))
            {
                return (T)(object)new AndroidJavaClass(name);
            }
            // Any other type, strings and numbers included, answers its default (null, 0 or false)
            // and nothing is thrown, where Unity returns the value the Java side gave and throws
            // when the method or field does not exist.
            return default(T);
        }

        private static void Record(string call)
        {
            StandInPlatform.RecordDeviceCall("AndroidJava " + call);
        }

        private static string FormatArgs(object[] args)
        {
            if (args == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < args.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(FormatArg(args[i]));
            }
            return sb.ToString();
        }

        private static string FormatArg(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is string)
            {
                return "\"" + arg + "\"";
            }
            if (arg is bool)
            {
                return (bool)arg ? "true" : "false";
            }
            if (arg is IFormattable)
            {
                return ((IFormattable)arg).ToString(null, CultureInfo.InvariantCulture);
            }
            return arg.ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}

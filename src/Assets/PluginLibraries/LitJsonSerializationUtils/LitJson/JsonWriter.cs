using System.Globalization;
using System.IO;
using System.Text;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Writes JSON text into a <see cref="StringBuilder"/>.
    /// The text itself is written by Newtonsoft.Json's JsonTextWriter.
    /// </summary>
    public class JsonWriter
    {
        private readonly Newtonsoft.Json.JsonTextWriter writer;

        public JsonWriter(StringBuilder sb)
        {
            writer = new Newtonsoft.Json.JsonTextWriter(new StringWriter(sb, CultureInfo.InvariantCulture));
            writer.Indentation = 4;
        }

        /// <summary>
        /// Indent the output (4 spaces a level), as LitJson does.
        /// </summary>
        public bool PrettyPrint
        {
            get { return writer.Formatting == Newtonsoft.Json.Formatting.Indented; }
            set { writer.Formatting = value ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None; }
        }

        /// <summary>
        /// The writer that <see cref="JsonMapper"/> serializes into.
        /// </summary>
        internal Newtonsoft.Json.JsonWriter TextWriter
        {
            get { return writer; }
        }

        public void WritePropertyName(string name)
        {
            writer.WritePropertyName(name);
            writer.Flush();
        }

        public void Write(long number)
        {
            writer.WriteValue(number);
            writer.Flush();
        }

        public void Write(string str)
        {
            writer.WriteValue(str);
            writer.Flush();
        }

        public void Write(bool boolean)
        {
            writer.WriteValue(boolean);
            writer.Flush();
        }

        public void Write(double number)
        {
            writer.WriteValue(number);
            writer.Flush();
        }
    }
}

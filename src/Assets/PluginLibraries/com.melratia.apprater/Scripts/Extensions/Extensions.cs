/*
 * Extension helpers that write a JSON property name and its value in one call, with overloads for
 * long, string, bool and double values.
 */
namespace MIVEFEN.LitJson.Extensions
{
  public static class Extensions
  {
    public static void WriteProperty(this JsonWriter w, string name, long value)
     {
       // The name goes first so the writer pairs the value with it.
       w.WritePropertyName(name);
       w.Write(value);
     }

    public static void WriteProperty(this JsonWriter w, string name, string value)
     {
       w.WritePropertyName(name);
       w.Write(value);
     }

    public static void WriteProperty(this JsonWriter w, string name, bool value)
     {
       w.WritePropertyName(name);
       w.Write(value);
     }

    public static void WriteProperty(this JsonWriter w, string name, double value)
     {
       w.WritePropertyName(name);
       w.Write(value);
     }
  }
}

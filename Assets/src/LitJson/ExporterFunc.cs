#region Header
/**
 * ExporterFunc.cs
 *   Delegate type for user-defined exporters.
 **/
#endregion


using System;


namespace LitJson
{
    /// <summary>
    /// Internal and untyped, so code outside the library uses the generic form below.
    /// </summary>
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}

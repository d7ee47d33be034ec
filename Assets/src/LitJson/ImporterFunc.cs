#region Header
/**
 * ImporterFunc.cs
 *   Delegate type for user-defined importers.
 **/
#endregion


using System;


namespace LitJson
{
    /// <summary>
    /// Internal and untyped, while the public generic form below fixes both input and result types.
    /// </summary>
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
}

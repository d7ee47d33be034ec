#region Header
/**
 * PropertyMetadata.cs
 *   Stores information about JSON object properties.
 **/
#endregion


using System;
using System.Reflection;


namespace LitJson
{
 internal struct PropertyMetadata
 {
  public MemberInfo Info;
  /// <summary>
  /// Info is a MemberInfo, which covers both fields and properties. IsField records which of the
  /// two it is, and Type holds the member's type.
  /// </summary>
  public bool       IsField;
  public Type       Type;
 }
}

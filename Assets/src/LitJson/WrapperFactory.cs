#region Header
/**
 * WrapperFactory.cs
 *   Delegate type for wrapper factories.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Takes no input and returns an IJsonWrapper, so the supplier decides which wrapper type is
    /// built.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory ();
}

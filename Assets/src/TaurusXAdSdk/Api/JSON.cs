/*
 * Static entry point that parses a JSON string by handing it to JSONNode.Parse.
 */
namespace TaurusXAdSdk.Api
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }

    }
}

/*
 * Parses tab-separated key/value lines into a dictionary. Splitting on both newline and carriage
 * return leaves empty pieces for CRLF line endings, which are skipped, as are lines with fewer
 * than two fields; fields after the second are ignored.
 */
using System.Collections.Generic;

public static class ConfigRead2DictHelper
{
    public static Dictionary<string, string> Read(string text)
    {
        var ret = new Dictionary<string, string>();
        var lines = text.Split(new char[] { '\n', '\r' });

        foreach (var oneLineText in lines)
        {
            if (oneLineText == "")
            {
                continue;
            }

            var infos = oneLineText.Split(new char[] { '\t' });
            if (infos.Length < 2)
            {
                continue;
            }

            // A repeated key throws from Dictionary.Add.
            ret.Add(infos[0], infos[1]);
        }

        return ret;
    }
}

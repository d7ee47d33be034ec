/*
 * Turns raw image bytes into a Unity texture. A null array gives null, and bytes that cannot be
 * decoded throw an exception rather than returning a blank texture.
 */
using System;
using UnityEngine;

namespace TaurusXAdSdk.Common
{
    public static class Utils
    {
        public static Texture2D GetTexture2DFromByteArray(byte[] img)
        {
            if (img == null)
            {
                return null;
            }

            // The 1x1 size is only a placeholder, because LoadImage resizes the texture to the
            // decoded image's own dimensions.
            var tex = new Texture2D(1, 1);

            var loadImageSucceeded = tex.LoadImage(img);
            if (!loadImageSucceeded)
            {
                throw new InvalidOperationException(@"Could not load custom native template
                        image asset as texture");
            }
            
            return tex;
        }
    }
}

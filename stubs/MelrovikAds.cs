// Stand-in for the cross-promotion SDK (PelderixAdSdk): the list of promoted GIF urls, which the
// host fills, and the product name that a url stands for.
using System.Collections.Generic;
using System.IO;

namespace PelderixAdSdk
{
    public static class MelrovikAds
    {
        public static List<string> arlistgif = new List<string>();

        public static string GetProductName(string url)
        {
            return Path.GetFileNameWithoutExtension(url);
        }
    }
}

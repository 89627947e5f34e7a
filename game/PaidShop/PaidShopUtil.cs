/*
 * Helpers of the paid shop: the language code its web resources are named with, and the cache of
 * its downloaded images (PNG files under the persistent data folder).
 */
using System.IO;
using UnityEngine;

namespace PaidShop
{
    public static class PaidShopUtil
    {
        public static string imageCacheRootPath
        {
            get { return Application.persistentDataPath + "/PaidShopImage/"; }
        }

        /// <summary>Language part of the web resources' names (e.g. "ja").</summary>
        public static string LanguageEndCode
        {
            get { return CommonUtilBase.GetLocaleCode(CommonUtilBase.GetTerminalLocale()); }
        }

        /// <summary>The cached image at path, or null when it is not cached.</summary>
        public static Texture2D LoadImage(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            return texture;
        }

        public static void SaveImage(Texture2D texture, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }

        public static void DeleteCache()
        {
            if (Directory.Exists(imageCacheRootPath))
            {
                Directory.Delete(imageCacheRootPath, true);
            }
        }
    }
}

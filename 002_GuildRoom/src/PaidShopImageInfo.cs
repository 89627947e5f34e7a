using System;
using System.Collections.Generic;
using System.Linq;

public class PaidShopImageInfo
{
    public int onLoadFinish;
    public string path;
    public int refCount;
    public UnityEngine.Object texture;
    public PaidShopImageInfo.ImageType type;
    public enum ImageType
    {
        Banner,
        Category,
        Icon
    }
}

/*
 * One paid shop image: its path, texture, kind and reference count, with an event that hands over
 * a Texture2D when loading finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PaidShopImageInfo
{
    public UnityEngine.Events.UnityEvent<Texture2D> onLoadFinish = new UnityEngine.Events.UnityEvent<Texture2D>();
    public string path;
    public int refCount;
    public Texture2D texture;
    public PaidShopImageInfo.ImageType type;
    public enum ImageType
    {
        Banner,
        Category,
        Icon
    }
}

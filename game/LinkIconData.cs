/*
 * Plain data for a link icon: image name, image width and link URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LinkIconData
{
    public string LinkImg;
    public int LinkImgWidth;
    public string LinkUrl;
}

/*
 * Holds two static suffix strings for low-quality effects and images, null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CommonConstants
{
    public static string LowQualityEffectSuffix;
    public static string LowQualityImageSuffix;
}

/*
 * Declares a DatTable of EmotionEffectElement rows with no members of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EmotionEffectData : DatTable<EmotionEffectElement>
{

}

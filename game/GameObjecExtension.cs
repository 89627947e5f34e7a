/*
 * Assigns one layer to a GameObject and to all its descendants; the true argument also includes
 * inactive children.
 */
using UnityEngine;

public static class GameObjecExtension {
  public static void SetLayerIncludeChild( this GameObject gameObject, int layerNo )
  {
    if (gameObject == null) return;

    Transform[] _trails = gameObject.GetComponentsInChildren<Transform>(true);
    if (_trails == null || _trails.Length <= 0) return;

    foreach (var _trl in _trails)
    {
      _trl.gameObject.layer = layerNo;
    }
  }
}

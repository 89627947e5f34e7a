/*
 * Starts the preview of a model in a ModelViewer: loads it and hands it to dst.
 */
using System;
using UnityEngine;

public interface IPreviewStarter
{
    void PreviewStart(Action<GameObject> dst, ModelViewer viewer);
}

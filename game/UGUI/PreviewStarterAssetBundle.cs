/*
 * IPreviewStarter starts a preview for a FurnitureViewer and takes an Action<GameObject> callback;
 * the builder sets up a PreviewStarterAssetBundle one setting at a time.
 */
using UnityEngine;
using System;

namespace UGUI
{
    public interface IPreviewStarter
    {
        void PreviewStart(Action<GameObject> dst, FurnitureViewer viewer);
    }
    public interface IPreviewStarterAssetBundleBuilder
    {
        void CreatePreviewStarter();
        void SetResourcePath();
        void SetStartAngle();
        void SetPerspectiveFlag();
        void SetViewSize();
        void SetCameraPosition();
        void SetCameraRotation();
        void SetPreviewShaderFlag();
        /// <summary>
        /// Returns the concrete PreviewStarterAssetBundle type, not IPreviewStarter.
        /// </summary>
        PreviewStarterAssetBundle GetPreviewStarter();
    }
}

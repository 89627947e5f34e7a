/*
 * Keeps one persistent UI root, created on first access of instance from a prefab and kept across
 * scene loads, and builds layer root objects on demand under one of its three canvases. Panels
 * registered to a layer are parented to its root and listed in the order they were added, while
 * layers stay sorted by enum value so later layers draw above earlier ones on the same canvas.
 * Each LateUpdate offers a released Escape key to active panels from the highest layer and newest
 * panel downward, stopping at the first that takes it, then moves the cursor to the event system's
 * selection. Unloading a build scene destroys every layer not listed as static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UGUI
{
    public class CanvasManager : MonoBehaviour
    {
        /// <summary>
        /// UIの描画順
        /// </summary>
        [Flags]
        public enum Layer
        {
            /// <summary>
            /// Each value is a single bit, so several layers can be OR-ed for SetLayerVisible; the
            /// integer value is also the sort key, so Dialog (32) sits below Notify (128), for
            /// example.
            /// </summary>
            TouchPanel = 1 << 0, // 1
            LifeBar = 1 << 1, // 2
            PreMainUI = 1 << 2, // 4
            MainUI = 1 << 3, // 8
            SceneUI = 1 << 4, // 16
            Dialog = 1 << 5, // 32
            TutorialFinger = 1 << 6, // 64
            Notify = 1 << 7, // 128

            ConnectDialog = 1 << 8, // 256
            Fade = 1 << 9, // 512
            Alert = 1 << 10, // 1024
            WebView = 1 << 11,
            UI_EFFECT = 1 << 12,
            System = 1 << 13,
            LEVEL_WINDOW = 1 << 14,
            CAMERA_TOP = 1 << 15,
            Window = 1 << 16,
            UI_CANVAS_4_WAIT_WINDOW = 1 << 17,
            SystemMenu = 1 << 18,
            SHOP_LINEUP = 1 << 19,
            Resource = 1 << 20,
            OVERHEAD = 1 << 21,
            Movie = 1 << 22,
            MODAL_WINDOW_3 = 1 << 23,
            MODAL = 1 << 24,
            High = 1 << 25,
            DIALOG_FAR = 1 << 26,
            CUTIN = 1 << 27,
            PLATE = 1 << 28,
            TapEffect = 1 << 29, // 536870912
            Debug = 1 << 30,
        }

        /// <summary>
        /// Per-layer record: the enum value, the root object created for it, and the panels
        /// registered there in the order they were added.
        /// </summary>
        private class LayerInfo
        {
            public LayerInfo(Layer layer, GameObject root)
            {
                this.layer = layer;
                this.root = root;
                this.panelList = new List<UIPanel>();
            }

            public Layer layer { get; private set; }
            public GameObject root { get; private set; }
            public List<UIPanel> panelList { get; private set; }
        }

        private static CanvasManager _instance;

        [SerializeField] private Canvas _preNGUICanvas;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Canvas _overlayCanvas;
        [SerializeField] private Camera _uiCamera;
        [SerializeField] private UnityEngine.EventSystems.EventSystem _eventSystem;


        private SelectCursor _cursor;

        /// <summary>
        /// Layers that Reset keeps when a scene unloads; any other layer root is destroyed together
        /// with its child panels.
        /// </summary>
        private readonly Layer[] staticLayers = new Layer[]
        {
            Layer.TouchPanel,
            Layer.PreMainUI, Layer.LifeBar, Layer.MainUI,
            Layer.Notify,
            Layer.Fade, Layer.Alert, Layer.TapEffect, Layer.Debug
        };

        /// <summary>
        /// CreateLayer checks cameraLayers first, so ConnectDialog, listed in both arrays, goes to
        /// _canvas, and only Fade, Alert, TapEffect and Debug end up on the overlay canvas.
        /// </summary>
        private readonly Layer[] overlayLayers = new Layer[]
        {
            Layer.ConnectDialog,
            Layer.Fade, Layer.Alert, Layer.TapEffect, Layer.Debug
        };

        /// <summary>
        /// Layers parented to _canvas; a layer in neither this array nor overlayLayers goes to
        /// preNGUICanvas.
        /// </summary>
        private readonly Layer[] cameraLayers = new Layer[]
        {
            Layer.SceneUI,
            Layer.ConnectDialog,
            Layer.Dialog,Layer.Notify,Layer.TutorialFinger,
            Layer.MainUI, Layer.PreMainUI,
        };

        private List<LayerInfo> _layerList = new List<LayerInfo>();

        private bool IsStaticLayer(Layer targetLayer)
        {
            // Compares for equality, not by bit, so a combined value is never treated as static.
            return Array.Exists(this.staticLayers, layer => layer == targetLayer);
        }

        public static CanvasManager instance
        {
            // The first read instantiates the prefab; later reads return the stored component.
            get { return _instance ?? (_instance = Create()); }
        }

        private static CanvasManager Create()
        {
            GameObject prefab = Resources.Load<GameObject>("UGUI/UGUI");
            GameObject go = GameObject.Instantiate(prefab);
            // Because the object survives scene loads, per-scene layers have to be cleared in
            // Reset.
            GameObject.DontDestroyOnLoad(go);

            CanvasManager manager = go.GetComponent<CanvasManager>();
            return manager;
        }

        private Canvas preNGUICanvas { get { return this._preNGUICanvas; } }
        public Canvas canvas { get { return this._canvas; } }
        private Canvas overlayCanvas { get { return this._overlayCanvas; } }
        public Camera uiCamera { get { return this._uiCamera; } }
        public UnityEngine.EventSystems.EventSystem eventSystem { get { return _eventSystem; } }

        /// <summary>
        /// Created on first use, which is the first LateUpdate through UpdateFocus.
        /// </summary>
        private SelectCursor cursor { get { return this._cursor ?? (_cursor = SelectCursor.Create()); } }

        //画面のサイズ(キャンバスの大きさ)
        public Vector2 canvasSize
        {
            get { return this.canvas.RectTransform().sizeDelta; }
        }

        //キャンバスの大きさから画面の解像度へのスケーリング
        public float canvasToScreenScale
        {
            // Example: Screen.width 1920 and a canvas width of 1280 give 1.5, and
            // screenToCanvasScale gives the reciprocal, about 0.667; only widths are used, so the
            // vertical scale is taken to be the same.
            get { return (float)Screen.width / this.canvasSize.x; }
        }

        //画面の解像度からキャンバスの大きさへのスケーリング
        public float screenToCanvasScale
        {
            get { return this.canvasSize.x / (float)Screen.width; }
        }

        //キャンバスの大きさから画面の解像度へのスケーリング
        public float canvasToDeviceScreenScale
        {
            // Same as canvasToScreenScale but measured against ScreenResolution.DeviceScreenWidth
            // instead of Screen.width.
            get { return (float)ScreenResolution.DeviceScreenWidth / this.canvasSize.x; }
        }

        //画面の解像度からキャンバスの大きさへのスケーリング
        public float deviceScreenToCanvasScale
        {
            get { return this.canvasSize.x / (float)ScreenResolution.DeviceScreenWidth; }
        }

        /// <summary>
        /// Walks layers from the highest enum value down and each layer's panels from newest to
        /// oldest, returning the first one that still exists and is active in the hierarchy, or
        /// null when none is.
        /// </summary>
        public UIPanel priolityUIPanel
        {
            get
            {
                for(int layerIndex = this.layerList.Count - 1; layerIndex >= 0; layerIndex--)
                {
                    for (int panelIndex = this.layerList[layerIndex].panelList.Count - 1; panelIndex >= 0; panelIndex--)
                    {
                        UIPanel panel = this.layerList[layerIndex].panelList[panelIndex];

                        // The implicit bool check skips panels that were destroyed but are still
                        // listed, since destroying a panel does not remove it from panelList.
                        if (panel && panel.gameObject.activeInHierarchy)
                        {
                            return panel;
                        }
                    }
                }

                return null;
            }
        }

        private List<LayerInfo> layerList { get { return this._layerList; } }

        private void Awake()
        {
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += this.OnSceneUnloaded;
        }

        private void LateUpdate()
        {
            // The back key is handled before the focus update in the same frame.
            this.UpdateBackKey();
            this.UpdateFocus();
        }

        public Transform GetLayer(Layer layer)
        {
            // Creates the layer root if it does not exist yet, so calling this has a side effect.
            return this.GetLayerInternal(layer).root.transform;
        }

        private LayerInfo GetLayerInternal(Layer layer)
        {
            // Matches the exact value, so a combined flag value would get its own root rather than
            // reuse existing ones.
            LayerInfo layerInfo = this.layerList.Find(layerInfo_ => layerInfo_.layer == layer);

            if (layerInfo == null)
            {
                layerInfo = CreateLayer(layer);
                this.layerList.Add(layerInfo);
                // Re-sorting after every insert keeps sibling order equal to enum order.
                this.SortLayer();
            }

            return layerInfo;
        }

        private LayerInfo CreateLayer(Layer layer)
        {
            Canvas canvas = Array.FindIndex(this.cameraLayers, camlayer => camlayer == layer) >= 0 ?
                this.canvas :
                Array.FindIndex(this.overlayLayers, overlay => overlay == layer) >= 0 ?
                    this.overlayCanvas :
                    this.preNGUICanvas;

            GameObject root = new GameObject(layer.ToString(), typeof(RectTransform));
            // Copies the canvas object's Unity layer so cameras that filter by layer treat the
            // root like its canvas.
            root.layer = canvas.gameObject.layer;
            RectTransform rectTransform = root.GetComponent<RectTransform>();
            rectTransform.SetParent(canvas.transform, false);
            // Zero-to-one anchors with a zero sizeDelta stretch the root to fill the canvas
            // exactly.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.sizeDelta = Vector2.zero;
            return new LayerInfo(layer, root);
        }

        private void SortLayer()
        {
            // The subtraction cannot overflow because every value lies between 1 and 1 << 30.
            this.layerList.Sort((layerA, layerB) => (int)layerA.layer - (int)layerB.layer);

            for (int i = 0; i < this.layerList.Count; i++)
            {
                // The index comes from the whole list, which spans all canvases; within one canvas
                // the indices still increase, so the roots keep enum order there.
                this.layerList[i].root.transform.SetSiblingIndex(i);
            }
        }

        public void DestroyLayer(Layer layer)
        {
            // Destroying the root also destroys its child panels; a later GetLayer or RegistUI
            // recreates an empty root.
            this.layerList.RemoveAll(info =>
            {
                if (info.layer == layer)
                {
                    Destroy(info.root);
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }

        public void SetLayerVisible(Layer layer, bool visible)
        {
            for (int i = 0; i < this.layerList.Count; i++)
            {
                // Tested by bit, so one call can hide several layers; layers not yet created are
                // skipped rather than built.
                if ((this.layerList[i].layer & layer) != 0)
                {
                    // Only alpha changes here, so hidden layers are not otherwise switched off.
                    this.layerList[i].root.CanvasGroup().alpha = visible ? 1.0f : 0.0f;
                }
            }
        }

        public void RegistUI(Layer layer, UIPanel panel)
        {
            LayerInfo layerInfo = this.GetLayerInternal(layer);
            // worldPositionStays false keeps the panel's local layout values relative to the new
            // root.
            panel.transform.SetParent(layerInfo.root.transform, false);

            // Destroyed entries are pruned first; the panel is appended without a duplicate check,
            // so registering it twice lists it twice, and UnregistUI then removes only one entry.
            layerInfo.panelList.RemoveAll(window => !window);
            layerInfo.panelList.Add(panel);
        }

        public void UnregistUI(Layer layer, UIPanel panel)
        {
            LayerInfo layerInfo = this.GetLayerInternal(layer);
            // Goes through GetLayerInternal, so unregistering from a missing layer creates that
            // layer; the panel itself is neither reparented nor destroyed.
            layerInfo.panelList.RemoveAll(window => !window);
            layerInfo.panelList.Remove(panel);
        }

        public void UpdateCanvasSize()
        {
            // Recomputes the scaler of _canvas and the overlay canvas, then every SafeRect beneath
            // them, including inactive ones; preNGUICanvas is not touched.
            this.canvas.GetComponent<SafeRectCanvas>().Set();
            this.overlayCanvas.GetComponent<SafeRectCanvas>().Set();
            Array.ForEach(this.canvas.GetComponentsInChildren<SafeRect>(true), delegate(SafeRect com) {
                com.Set();
                return;
            });
            Array.ForEach(this.overlayCanvas.GetComponentsInChildren<SafeRect>(true), delegate(SafeRect com) {
                com.Set();
                return;
            });
        }

        private void OnSceneUnloaded(Scene loadedScene)
        {
            // Unity gives buildIndex -1 to scenes that are not in the build settings, and
            // unloading those leaves the layers in place.
            if (loadedScene.buildIndex >= 0)
            {
                this.Reset();
            }
        }

        public void Reset()
        {
            // Static layers keep both their roots and their panel lists.
            this.layerList.RemoveAll(info =>
            {
                if (!this.IsStaticLayer(info.layer))
                {
                    Destroy(info.root);
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }

        private void UpdateBackKey()
        {
            // Skipped while ConnectingDialogBase.Inst is set.
            if (Input.GetKeyUp(KeyCode.Escape) && !ConnectingDialogBase.Inst)
            {
                for (int layerIndex = 0; layerIndex < this.layerList.Count; layerIndex++)
                {
                    // Prunes destroyed panels from every layer before dispatch.
                    this.layerList[layerIndex].panelList.RemoveAll(panel => !panel);
                }

                this.NotifyBackKeyEvent();
            }
        }

        private void NotifyBackKeyEvent()
        {
            // Same top-down order as priolityUIPanel; a panel returning false passes the key to
            // the next one below.
            for (int layerIndex = this.layerList.Count - 1; layerIndex >= 0; layerIndex--)
            {
                for (int panelIndex = this.layerList[layerIndex].panelList.Count - 1; panelIndex >= 0; panelIndex--)
                {
                    UIPanel panel = this.layerList[layerIndex].panelList[panelIndex];

                    if (panel && panel.gameObject.activeInHierarchy && panel.OnBackKey())
                    {
                        return; // 'BackKey'を拾ったので終了
                    }
                }
            }
        }

        private void UpdateFocus()
        {
            // SetTarget is called only when the selection changes, including changes to or from
            // null.
            if (cursor.selectObject != eventSystem.currentSelectedGameObject)
            {
                cursor.SetTarget(eventSystem.currentSelectedGameObject);
            }
        }
    }
}

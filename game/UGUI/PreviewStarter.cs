/*
 * Loads a model prefab from an asset bundle into a FurnitureViewer and configures the viewer's
 * camera for it, using a coroutine that runs on the viewer. A static table keyed by viewer holds
 * each running load, so a new request for the same viewer stops the earlier one and only the
 * latest request delivers a model. The director fills a starter by calling a builder's steps in a
 * fixed order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UGUI
{
	public class PreviewStarterAssetBundle : IPreviewStarter
	{
		public string resource_path	{ set { this.m_resource_path = value; } }
		public float start_angle	{ set { this.m_start_angle = value; } }
		public bool is_orthographic	{ set { this.m_is_orthographic = value; } }
		public float field_of_view	{ set { this.m_field_of_view = value; } }
		public float full_size		{ set { this.m_full_size = value; } }
		public Vector3 camera_position	{ set { this.m_camera_position = value; } }
		public Vector3 camera_rotation	{ set { this.m_camera_rotation = value; } }
		public float DollyInLimit	{ set { this.dollyInLimit = value; } }
		public float DollyOutLimit	{ set { this.dollyOutLimit = value; } }
		public bool change_preview_shader	{ set { this.m_change_preview_shader = value; } }

		private string m_resource_path;
		private float m_start_angle = 200.0f;
		private bool m_is_orthographic = false;
		private float m_field_of_view = 60.0f;
		private float m_full_size = 1.0f;
		private Vector3 m_camera_position = Vector3.zero;
		private Vector3 m_camera_rotation = Vector3.zero;
		private bool m_change_preview_shader = true;
		private float dollyInLimit;
		private float dollyOutLimit;
		// ビューアごとの実行中のプレビュータスク
		private static readonly Dictionary<FurnitureViewer, Coroutine> s_tasks = new Dictionary<FurnitureViewer, Coroutine>();

		public void PreviewStart(System.Action<GameObject> dst, FurnitureViewer viewer)
		{
			Coroutine task;
			if (s_tasks.TryGetValue(viewer, out task) && task != null)
			{
				viewer.StopCoroutine(task);
			}
			// The entry is removed before the path check, so a request with an empty path still
			// leaves no stale task for the viewer.
			s_tasks.Remove(viewer);
			if (string.IsNullOrEmpty(this.m_resource_path))
			{
				return;
			}
			s_tasks[viewer] = viewer.StartCoroutine(this.PreviewStartTask(dst, viewer));
		}

		private IEnumerator PreviewStartTask(System.Action<GameObject> dst, FurnitureViewer viewer)
		{
			// モデル作成開始
			UnityEngine.Object prefab = null;
			yield return AssetBundleManager.LoadResourceStart(
				(err, asset) =>
				{
					// If the viewer was destroyed during loading, the asset is dropped and nothing
					// is instantiated.
					prefab = asset;
					if(!viewer)
					{
						prefab	=	null;
					}
				},
				this.m_resource_path,
				AssetBundleManager.UnloadTiming.SceneLoad,
				AssetBundleManager.LOAD_PRIORITY.NORMAL
			);
			if (prefab && viewer)
			{
				GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
				go.transform.parent = viewer.transform;
				go.transform.localPosition = Vector3.zero;
				// The start angle is applied as a world Y rotation, and billboards inside the
				// model are then pointed at the preview camera.
				go.transform.eulerAngles = new Vector3(0.0f, this.m_start_angle, 0.0f);
				go.transform.localScale = Vector3.one;

				var b_list	=	go.GetComponentsInChildren<BillBoardObject>();
				if( b_list != null)
				{
					for( int i = 0 ; i < b_list.Length ; ++i )
					{
						b_list[i].TargetCamera	=	viewer.PreviewCamera;
					}
				}

				CommonApiBase.SetLayer(go.transform, AvabelLayerMask.inst.PREVIEW);
				if (this.m_change_preview_shader)
				{
					CommonApi.ChangePreviewShader(go);
				}

				// カメラの情報を設定
				viewer.ViewportSize								= this.m_full_size;
				// Camera settings are applied before dst runs, so the viewer's camera snapshot is
				// taken before its model snapshot.
				viewer.SetPreviewCameraInfo(
					this.m_camera_position, this.m_camera_rotation,
					this.m_is_orthographic, this.m_field_of_view,
					this.dollyInLimit, this.dollyOutLimit);

				dst(go);
			}
			// Runs whether or not the load succeeded, which frees the viewer's slot in the table.
			s_tasks.Remove(viewer);

			yield break;
		}
	}


	public class PreviewStarterAssetBundleDirector
	{
		public PreviewStarterAssetBundle Create(IPreviewStarterAssetBundleBuilder builder)
		{
			// Creates the starter first; each later step fills it before GetPreviewStarter returns
			// it.
			builder.CreatePreviewStarter();
			builder.SetResourcePath();
			builder.SetStartAngle();
			builder.SetPerspectiveFlag();
			builder.SetViewSize();
			builder.SetCameraPosition();
			builder.SetCameraRotation();
			builder.SetPreviewShaderFlag();
			return builder.GetPreviewStarter();
		}
	}
}

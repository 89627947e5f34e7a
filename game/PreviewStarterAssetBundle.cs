/*
 * Loads a model prefab by resource path through AssetBundleManager, in a coroutine run on the
 * ModelViewer. When the load finishes it places the model under the viewer, sets up the preview
 * camera from its own settings, and passes the model to the viewer's callback. The setters are
 * filled in before PreviewStart, and every value is read only once loading completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PreviewStarterAssetBundle : IPreviewStarter
{
	// リソースのパス
	private string m_resource_path = null;
	public string resource_path
	{
		set { m_resource_path = value; }
	}

	// プレビューのスタート角度
	private float m_start_angle = 200f;
	public float start_angle
	{
		set { m_start_angle = value; }
	}

	// 正射影フラグ
	private bool m_is_orthographic = false;
	public bool is_orthographic
	{
		set { m_is_orthographic = value; }
	}

	// 視野
	private float m_field_of_view = 60f;
	public float field_of_view
	{
		set { m_field_of_view = value; }
	}

	// フルサイズ値
	private float m_full_size = 1f;
	public float full_size
	{
		set { m_full_size = value; }
	}

	// カメラポジション値
	private Vector3 m_camera_position = Vector3.zero;
	public Vector3 camera_position
	{
		set { m_camera_position = value; }
	}

	// カメラ角度値
	private Vector3 m_camera_rotation = Vector3.zero;
	public Vector3 camera_rotation
	{
		set { m_camera_rotation = value; }
	}

	// ドリーの最大値（奥・手前）
	private float dollyInLimit;
	public float DollyInLimit
	{
		set { dollyInLimit = value; }
	}
	private float dollyOutLimit;
	public float DollyOutLimit
	{
		set { dollyOutLimit = value; }
	}

	// プレビューシェーダー変更フラグ
	private bool m_change_preview_shader = true;
	public bool change_preview_shader
	{
		set { m_change_preview_shader = value; }
	}

	// ビューアごとの実行中のプレビュータスク
	private static readonly Dictionary<ModelViewer, Coroutine> s_tasks = new Dictionary<ModelViewer, Coroutine>();

	/// <summary>
	/// プレビューのスタート
	/// </summary>
	/// <param name="dst">アセットのロード完了後に呼ばれるコールバック</param>
	/// <param name="viewer">呼び出し元のプレビュー用クラス</param>
	public void PreviewStart(System.Action<GameObject> dst, ModelViewer viewer)
	{
		Coroutine task;
		if(s_tasks.TryGetValue(viewer, out task) && task != null)
		{
			viewer.StopCoroutine(task);
		}
		s_tasks.Remove(viewer);
		// A null or empty path ends here, so no model is loaded and the viewer keeps whatever it
		// already shows.
		if(string.IsNullOrEmpty(m_resource_path))
		{
			return;
		}
		// Running the coroutine on the viewer ties its lifetime to the viewer's GameObject.
		s_tasks[viewer] = viewer.StartCoroutine(PreviewStartTask(dst, viewer));
	}

	/// <summary>
	/// プレビュータスク
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="viewer"></param>
	/// <returns></returns>
	private IEnumerator PreviewStartTask(System.Action<GameObject> dst, ModelViewer viewer)
	{
		// アセットロード完了までタスク停止
		Object prefab = null;
		yield return AssetBundleManager.LoadResourceStart(
			(string error, Object loaded) =>
			{
				//　アセット変数へのセット
				prefab = loaded;

				//　ViewerPrefabが存在しない場合は、処理をしない
				if(viewer == null)
				{
					// If the viewer was destroyed during the load, the prefab is dropped so
					// nothing is instantiated.
					prefab = null;
				}
			},
			m_resource_path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);

		// モデル生成
		if(prefab)
		{
			if(viewer != null)
			{
				var preview_object = Object.Instantiate(prefab) as GameObject;
				// The model sits at the viewer's origin with unit scale and the start yaw, and
				// ModelViewer records this as its baseline.
				preview_object.transform.parent = viewer.transform;
				preview_object.transform.localPosition = Vector3.zero;
				preview_object.transform.eulerAngles = new Vector3 (0, m_start_angle, 0);
				preview_object.transform.localScale = Vector3.one;

				BillBoardObject[] billboards = preview_object.GetComponentsInChildren<BillBoardObject>();
				if(billboards != null)
				{
					for(int j=0; j<billboards.Length; ++j)
					{
						// Billboards inside the model are set to face the preview camera.
						billboards[j].TargetCamera = viewer.preview_camera;
					}
				}

				CommonApiBase.SetLayer(preview_object.transform, AvabelLayerMask.inst.PREVIEW);
				if(m_change_preview_shader)
				{
					CommonApi.ChangePreviewShader(preview_object);
				}
				viewer.viewport.fullSize = m_full_size;
				// The camera is configured before dst runs, so the camera baseline already exists
				// when the model's baseline is recorded.
				viewer.SetPreviewCameraInfo(m_camera_position, m_camera_rotation, m_is_orthographic, m_field_of_view,
				                            dollyInLimit, dollyOutLimit);
				dst(preview_object);
			}
		}
		s_tasks.Remove(viewer);
	}
}

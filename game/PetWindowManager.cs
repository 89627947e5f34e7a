//=============================================================================
// PetWindowManager
//=============================================================================

using UnityEngine;
using System.Collections;

public class PetWindowManager : MonoBehaviour
{
	/// <summary>
    /// 生成
    /// </summary>
	public static PetWindowManager Create()
	{
		// Creates a bare GameObject carrying this component. Unity then runs Start as a coroutine,
		// and that coroutine drives the whole window sequence.
		PetWindowManager window =  (new GameObject("PetWindowManager")).AddComponent<PetWindowManager>();

		return window;
	}

	private IEnumerator Start()
	{
		// Fallback achievement number, replaced below when constant data has an entry for
		// PET_FIRST_GAIN_ACHIEVE_NO.
		int ACHIEVE_NO = 1012; //　初めて召喚した時に達成される実績
		bool isGained	= false;

		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PET_FIRST_GAIN_ACHIEVE_NO);
		if(element != null)
		{
			// Only the first value is used, and int.Parse throws if it is not an integer.
			ACHIEVE_NO = int.Parse(element.value[0]);
		}

		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AchieveGetClearListStart((int[] values) => 
		{
			foreach(int no in values)
			{
				if(no == ACHIEVE_NO)		// 実績済み
				{
					isGained = true;
					break;
				}
			}
		});
		CommonUtilBase.DeleteConnectDialog();

		//　実績が未達成の場合、下記の会話を表示する
		if(isGained == false)	//　未達成
		{
			OkWindowExec window_exec = OkWindowExec.Create((bool res) => {}, 
												StringTable.GetStringTable(StringTable.TableData.PET_WINDOW_INTRO_1),
		 										StringTable.GetStringTable(StringTable.TableData.PET_WINDOW_INTRO_2));


			// A destroyed Unity object compares as false, so this loop polls once per frame until
			// the intro dialog is gone.
			while(window_exec)				// window 消滅を待つ
			{
				yield return null;
			}
		
			
			// An OK result destroys this object, which also stops this coroutine. The management
			// window below therefore opens only after a non-OK close, or when the achievement was
			// already gained.
			PetGiftWindow window = PetGiftWindow.Create((GameConstants.WindowResult res) => { 
				if(res == GameConstants.WindowResult.OK) {
					Destroy(gameObject); // 自身のwindow消滅
				}
			}, this);

			while(window)										// ギフト window 消滅を待つ
			{
				yield return null;
			}
		}

		PetManageWindow manage = PetManageWindow.Create((GameConstants.WindowResult res) => { 
				Destroy(gameObject); // 自身のwindow消滅
		});

	}
}

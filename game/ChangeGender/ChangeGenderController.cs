/*
 * Runs a gender change with a chosen item as a self-contained flow on its own GameObject. Start
 * asks for confirmation: a refusal reports false, and an acceptance sends the change request with
 * the item's unique number. On success a notice is shown, then the returned gender, hair and face
 * are applied to the player's avatar and true is reported. A failure or a missing response shows a
 * failure notice and reports false, and every finished request ends in Close, which destroys the
 * GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ChangeGender
{
	public class ChangeGenderController : MonoBehaviour
	{
		private long selectItemUID;

		private ItemElement selectItemElement;

		/// <summary>
		/// Starts as an empty handler; Create replaces it with the caller's callback.
		/// </summary>
		public event Action<bool> OnClose = delegate
		{
		};

		public static ChangeGenderController Create(Action<bool> onClose, ItemElement itemEle, long itemUID)
		{
			ChangeGenderController changeGenderController = new GameObject().AddComponent<ChangeGenderController>();
			changeGenderController.OnClose = onClose;
			changeGenderController.selectItemUID = itemUID;
			changeGenderController.selectItemElement = itemEle;
			return changeGenderController;
		}

		private IEnumerator Start()
		{
			bool doChange = false;
			YesNoWindow yesNo = YesNoWindow.Create(delegate(bool result)
			{
				doChange = result;
			});
			yesNo.SetText(StringTable.GetStringTable(StringTable.TableData.ClassGender0014), string.Format(StringTable.GetStringTable(StringTable.TableData.ClassGender0015), selectItemElement.jpName));
			yesNo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.Common0010), StringTable.GetStringTable(StringTable.TableData.Common0002));
			// Waits until the yes/no window deactivates itself; doChange then holds the button the
			// player chose.
			yield return new WaitWhile(() => yesNo.gameObject.activeSelf);
			UnityEngine.Object.Destroy(yesNo);
			if (!doChange)
			{
				Close(doneChange: false);
			}
			else
			{
				yield return StartChangeGender();
			}
		}

		private IEnumerator StartChangeGender()
		{
			CommonUtilBase.CreateConnectDialog();
			ChrGenderChangeResponse resultPacket = null;
			yield return NetManager.inst.ExchangePacket(delegate(ChrGenderChangeResponse dst)
			{
				resultPacket = dst;
			}, new ChrGenderChangeRequestPacket(selectItemUID));
			CommonUtilBase.DeleteConnectDialog();
			// A null packet counts as a failure.
			if (resultPacket != null && resultPacket.result == ServerApiResult.Success)
			{
				yield return ChangeSuccess(resultPacket);
			}
			else
			{
				yield return ChangeFailed(resultPacket);
			}
		}

		private IEnumerator ChangeSuccess(ChrGenderChangeResponse response)
		{
			OkWindowExec okw = OkWindowExec.Create(delegate(bool result)
			{
			}, StringTable.GetStringTable(StringTable.TableData.ClassGender0016), StringTable.GetStringTable(StringTable.TableData.ClassGender0017));
			// The avatar is changed only after the notice has been dismissed.
			yield return new WaitWhile(() => okw != null);
			AvatarDisplay getAvatar = PlayerController.inst.GetAvatar;
			getAvatar.sex_no = response.gender;
			getAvatar.hair_id_org = response.hair_type;
			getAvatar.face_id_org = response.face_type;
			// SetFromIds comes last, so it sees the new gender, hair and face ids.
			getAvatar.SetFromIds();
			Close(doneChange: true);
		}

		private IEnumerator ChangeFailed(ChrGenderChangeResponse response)
		{
			OkWindowExec okw = OkWindowExec.Create(delegate(bool result)
			{
			}, StringTable.GetStringTable(StringTable.TableData.ClassGender0018), string.Format(StringTable.GetStringTable(StringTable.TableData.ClassGender0019), selectItemElement.jpName));
			yield return new WaitWhile(() => okw != null);
			Close(doneChange: false);
		}

		private void Close(bool doneChange)
		{
			OnClose(doneChange);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}

/*
 * Shows the outcome of a gacha draw for a single item in a modal panel: a detail area with the
 * item bar and description, plus an optional furniture, pet or avatar preview. Create loads the
 * panel and a separate button canvas, wires the close handlers and resets everything through
 * Clean. A caller stores the item with SetItemInfo, which picks the preview type and raises
 * isInfoUpdate; OpenTask then either rebuilds both screens through UpdateScreens or simply
 * reactivates the button canvas and the current viewer. CloseTask stops the viewers, puts the
 * panel to sleep and then runs the callback given to Create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Globalization;
using PaidShop;
using UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GachaResult
{
	public class GachaResultWindow : UGUI.UIPanel
	{
		public enum PREVIEW_TYPE
		{
			NO_PREVIEW = 0,
			FURNITURE = 1,
			PET = 2,
			AVATAR = 3
		}

		[SerializeField]
		private GameObject uiBaseObj;

		[SerializeField]
		private Button closingBackGround;

		[SerializeField]
		private GachaDetailMode detail;

		[SerializeField]
		private GachaPreviewMode preview;

		/// <summary>
		/// Chosen by GetPreviewType in SetItemInfo, reset by Clean, and read by
		/// JointObjActivateTask and UpdateScreens to decide which viewer to boot.
		/// </summary>
		private PREVIEW_TYPE previewType;

		/// <summary>
		/// Set from the argument of Create and invoked once CloseTask has finished putting the
		/// panel to sleep.
		/// </summary>
		private Action callBack;

		/// <summary>
		/// Created as a separate UI object by Create, so OnDestroy has to destroy it explicitly;
		/// ChangeWindowStyle dereferences it.
		/// </summary>
		private GachaResultButtonCanvas buttonCanvas;

		/// <summary>
		/// Created on the first OpenTask and placed as the panel's first child so it draws behind
		/// everything; later opens only call Capture.
		/// </summary>
		private BlurView blur;

		private AvatarPreviewPack avatarPreviewPack;

		private ItemElement selectItemElement;

		private PetsElement selectPetElement;

		/// <summary>
		/// Random extra status lines appended to the description by UpdateDetailScreen, used only
		/// when isReceivedAddStatus is true.
		/// </summary>
		private InventoryListResponsePacket.AdditionalStatus_New[] additionalStatus;

		private bool isReceivedAddStatus;

		/// <summary>
		/// Read from the first value of the const data entry and passed to the furniture preview
		/// info.
		/// </summary>
		private int myRoomSize;

		/// <summary>
		/// Raised by SetItemInfo and cleared by OpenTask, which uses it to choose between
		/// rebuilding the screens and just reactivating them.
		/// </summary>
		private bool isInfoUpdate;

		private static readonly string RESOURCES_PATH = "UGUI/GachaResultWindow/GachaResultWindow";

		private static readonly string BUTTON_CANVAS_PATH = "UGUI/GachaResultWindow/GachaResultButtonCanvas";

		private static readonly string CONST_MYROOMSIZE = "ACShopPreviewMyRoomSize";

		/// <summary>
		/// In no-preview mode both the panel base and the button canvas are inset by 320 units on
		/// the left and on the right, narrowing their width by 640 in total.
		/// </summary>
		private static readonly Vector2 UI_NO_PREVIEW_OFFSET_MIN = new Vector2(320f, 0f);

		private static readonly Vector2 UI_NO_PREVIEW_OFFSET_MAX = new Vector2(-320f, 0f);

		public static GachaResultWindow Create(Action res)
		{
			CanvasManager instance = CanvasManager.instance;
			GachaResultWindow gachaResultWindow = UIUtil.CreatePanelUI<GachaResultWindow>(RESOURCES_PATH, CanvasManager.Layer.MODAL);
			if ((bool)gachaResultWindow)
			{
				gachaResultWindow.callBack = res;
				// The panel starts fully transparent; UIUtil.Wakeup in OpenTask is what brings it
				// in.
				gachaResultWindow.CanvasGroup().alpha = 0f;
				GachaResultButtonCanvas gachaResultButtonCanvas = UIUtil.CreateUI(BUTTON_CANVAS_PATH).GetComponent<GachaResultButtonCanvas>();
				// GeneratedProcess runs only when the button canvas component exists, because
				// Clean calls ChangeWindowStyle, which writes to the button canvas.
				if ((bool)gachaResultButtonCanvas)
				{
					gachaResultWindow.buttonCanvas = gachaResultButtonCanvas;
					gachaResultWindow.GeneratedProcess();
				}
			}
			return gachaResultWindow;
		}

		private void GeneratedProcess()
		{
			// The close button on the button canvas and a click on the background both lead to
			// CloseTask.
			buttonCanvas.CloseButtonFunc = OnCloseButton;
			closingBackGround.onClick.AddListener(OnCloseButton);
			PreviewModeInitialSetting();
			Clean();
		}

		private void PreviewModeInitialSetting()
		{
			// Each of the three viewers is set up here once, before Clean stops them all.
			preview.AvatarViewer.Independent();
			preview.PetViewer.Independent();
			preview.FurnitureViewer.Independent();
			ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(CONST_MYROOMSIZE);
			if (constElement != null)
			{
				int result = 2;
				// Only the first value of the const entry is parsed.
				int.TryParse(constElement.value[0], out result);
				myRoomSize = result;
			}
		}

		private void CreateDefaultAvatar(int sex_no)
		{
			preview.AvatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(sex_no);
		}

		public void Clean()
		{
			// Puts the window back to its empty state: no preview, narrow layout, an empty item
			// bar and description, and every viewer stopped.
			previewType = PREVIEW_TYPE.NO_PREVIEW;
			ChangeWindowStyle(false);
			detail.DispItemBarBase.ItemNone();
			detail.ItemDescPanel.DescText = string.Empty;
			preview.StopAllViewer();
		}

		public IEnumerator OpenTask()
		{
			if ((bool)buttonCanvas)
			{
				// The button canvas stays hidden while the blur is prepared; UpdateScreens or
				// JointObjActivateTask shows it again.
				buttonCanvas.gameObject.SetActive(false);
			}
			if (!blur)
			{
				blur = BlurView.Create(base.transform);
				blur.transform.SetSiblingIndex(0);
			}
			else
			{
				blur.Capture();
			}
			// Waits one frame after creating or capturing the blur before the panel is woken.
			yield return null;
			CommonUtilBase.StartCoroutine(UIUtil.Wakeup(base.gameObject));
			// New item info triggers a full rebuild; if the stored item is null the window is
			// cleared instead. Without new info, the previous preview type is simply booted again.
			if (isInfoUpdate)
			{
				if (selectItemElement != null)
				{
					UpdateScreens();
				}
				else
				{
					Clean();
				}
				isInfoUpdate = false;
			}
			else
			{
				yield return JointObjActivateTask(true);
			}
		}

		public IEnumerator CloseTask()
		{
			// The sleep runs alongside the viewer shutdown; the flag set by its completion
			// delegate is what the WaitUntil below waits on, so the callback fires only after both
			// have finished.
			bool isSleep = false;
			CommonUtilBase.DeleteConnectDialog();
			StartCoroutine(UIUtil.Sleep(delegate
			{
				isSleep = true;
			}, base.gameObject));
			yield return JointObjActivateTask(false);
			yield return new WaitUntil(() => isSleep);
			callBack();
		}

		public void UpdateScreens()
		{
			if ((bool)buttonCanvas)
			{
				buttonCanvas.gameObject.SetActive(true);
				StartCoroutine(UIUtil.Wakeup(buttonCanvas.UIBaseObj.gameObject));
			}
			// The wide layout is used only when a preview is shown, and the avatar base is set
			// before the preview coroutines start.
			ChangeWindowStyle(previewType != PREVIEW_TYPE.NO_PREVIEW);
			AvatarPreviewSetting();
			// The detail text and the preview are started as independent coroutines, so either one
			// can finish first.
			StartCoroutine(UpdateDetailScreen(selectItemElement, selectPetElement, additionalStatus, isReceivedAddStatus));
			UpdatePreviewScreen(previewType, selectItemElement, selectPetElement);
		}

		private void AvatarPreviewSetting()
		{
			// When logged in, the viewer's base avatar is left as it is; otherwise the preview
			// pack supplies one, either the player entry at playerIndex or a default avatar for
			// sexNo.
			if (!NetManager.inst.isLogin)
			{
				if (avatarPreviewPack.playerInfo != null)
				{
					preview.AvatarViewer.BaseAvatar = new AvatarDisplay(avatarPreviewPack.playerInfo[avatarPreviewPack.playerIndex]);
				}
				else
				{
					preview.AvatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(avatarPreviewPack.sexNo);
				}
			}
		}

		private IEnumerator JointObjActivateTask(bool active)
		{
			if (active)
			{
				if ((bool)buttonCanvas)
				{
					buttonCanvas.gameObject.SetActive(true);
					yield return UIUtil.Wakeup(buttonCanvas.UIBaseObj);
				}
				// NO_PREVIEW matches no case, so no viewer is booted for it.
				switch (previewType)
				{
				case PREVIEW_TYPE.FURNITURE:
					preview.BootFurnitureViewer();
					break;
				case PREVIEW_TYPE.PET:
					preview.BootPetViewer();
					break;
				case PREVIEW_TYPE.AVATAR:
					preview.BootAvatarViewer();
					break;
				}
				yield break;
			}
			// The shutdown path stops the viewers first, then sleeps the button canvas and
			// deactivates it in the completion delegate, checking it again because it may have
			// been destroyed in the meantime.
			preview.StopAllViewer();
			if (!buttonCanvas)
			{
				yield break;
			}
			yield return UIUtil.Sleep(delegate
			{
				if ((bool)buttonCanvas)
				{
					buttonCanvas.gameObject.SetActive(false);
				}
			}, buttonCanvas.UIBaseObj);
		}

		private void OnDestroy()
		{
			if ((bool)buttonCanvas)
			{
				global::UnityEngine.Object.Destroy(buttonCanvas.gameObject);
			}
			preview.DestoryAllViewer();
		}

		public override bool OnBackKey()
		{
			// Starts the same close sequence as the close button and returns true.
			CommonUtilBase.StartCoroutine(CloseTask());
			return true;
		}

		public void OnCloseButton()
		{
			CommonUtilBase.StartCoroutine(CloseTask());
		}

		private void ChangeWindowStyle(bool isPreview)
		{
			RectTransform uiBaseRect = uiBaseObj.transform as RectTransform;
			if (!isPreview)
			{
				uiBaseRect.offsetMin = UI_NO_PREVIEW_OFFSET_MIN;
				uiBaseRect.offsetMax = UI_NO_PREVIEW_OFFSET_MAX;
				buttonCanvas.UIBaseObjTrans.offsetMin = UI_NO_PREVIEW_OFFSET_MIN;
				buttonCanvas.UIBaseObjTrans.offsetMax = UI_NO_PREVIEW_OFFSET_MAX;
				// The reset button only shows in preview mode, where it is bound to the active
				// viewer through ViewerCommonSetting.
				buttonCanvas.resetButtonActive = false;
			}
			else
			{
				uiBaseRect.offsetMin = new Vector2(0f, 0f);
				uiBaseRect.offsetMax = new Vector2(0f, 0f);
				buttonCanvas.UIBaseObjTrans.offsetMin = new Vector2(0f, 0f);
				buttonCanvas.UIBaseObjTrans.offsetMax = new Vector2(0f, 0f);
				buttonCanvas.resetButtonActive = true;
			}
		}

		public bool SetItemInfo(ItemElement element, AvatarPreviewPack previewPack)
		{
			// A null element leaves all stored state unchanged and returns false.
			if (element == null)
			{
				return false;
			}
			isInfoUpdate = true;
			selectItemElement = element;
			// For pet items the pets table is searched by generalValue1; the element stays null
			// when nothing is found.
			selectPetElement = (selectItemElement.isPet ? GlobalResources.GLOBAL_RESOURCES.petsData.find(selectItemElement.generalValue1) : null);
			avatarPreviewPack = previewPack;
			previewType = GetPreviewType(selectItemElement, selectPetElement);
			return true;
		}

		private PREVIEW_TYPE GetPreviewType(ItemElement itemElement, PetsElement petElement)
		{
			// The order of the checks matters: every no-preview case is caught first, furniture
			// wins over pet, and whatever remains is shown on the avatar. For example, an item of
			// kind 1 that is an emotion passes this test and, if it is neither furniture nor a
			// pet, ends up as AVATAR.
			if ((petElement == null && itemElement.itemKind == 1 && !itemElement.isEmotion) || (itemElement.itemKind == 4 && !itemElement.isFurniture) || itemElement.itemKind == 5 || itemElement.itemKind == 0 || (itemElement.itemKind == (int)CommonItemKind.CLOTH && (itemElement.itemsubKind == (int)ItemElement.ClothingSubKind.ACCESSORY || itemElement.itemsubKind == 42)))
			{
				return PREVIEW_TYPE.NO_PREVIEW;
			}
			if (itemElement.isFurniture)
			{
				return PREVIEW_TYPE.FURNITURE;
			}
			if (itemElement.isPet)
			{
				return PREVIEW_TYPE.PET;
			}
			return PREVIEW_TYPE.AVATAR;
		}

		private IEnumerator UpdateDetailScreen(ItemElement _itemElement, PetsElement _petElement, InventoryListResponsePacket.AdditionalStatus_New[] _addStatus, bool _isReceivedAddStatus)
		{
			string descText = string.Empty;
			detail.DispItemBarBase.SetItemInfo(selectItemElement);
			detail.DispItemBarBase.ElementIconPath = _itemElement.GetFixElementIconPath();
			// Pets take their icon from the pet entry and wait for their status text; other items
			// build their text straight away.
			if (_itemElement.isPet)
			{
				if (_petElement != null)
				{
					AtlasResources.inst.SetItemSpriteAtlas(detail.DispItemBarBase.IconSprite, _petElement.icon_path);
					detail.DispItemBarBase.IconWaku.atlas = detail.DispItemBarBase.IconSprite.atlas;
				}
				yield return GetPetAddStatusText(delegate(string res)
				{
					descText = res;
				}, _itemElement);
			}
			else
			{
				// Voice, emotion and furniture items show their stored description unchanged; all
				// other items get a generated one.
				if (_itemElement.isVoice || _itemElement.isEmotion || _itemElement.isFurniture)
				{
					descText = _itemElement.jpDescription;
				}
				else
				{
					descText = ItemDescription.CreateDescription(_itemElement);
				}
				// Random-status items get either the received extra status lines or, before any
				// status has arrived, a prompt message, unless the platform setting turns this
				// off.
				if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreGachaAddStatus && _itemElement.isRandomStatusItem)
				{
					if (_isReceivedAddStatus)
					{
						if (_addStatus != null && _addStatus.Length != 0)
						{
							descText += ItemDescription.SetRandomStatusDesc(_addStatus);
						}
					}
					else
					{
						descText += StringTable.GetStringTable(StringTable.TableData.gacha_status_btn_msg);
					}
				}
			}
			// The description panel is written only once, after the whole text has been built.
			detail.ItemDescPanel.DescText = UIUtil.GetModifiedMessage(descText);
		}

		private IEnumerator GetPetAddStatusText(Action<string> result, ItemElement itemElement)
		{
			string resText = string.Empty;
			// When logged in, the text comes from PetStatusWindow for a pet at status level 1;
			// otherwise it is built locally from the pets table, and stays empty if the pet is
			// missing.
			if (NetManager.inst.isLogin)
			{
				PetData data = default(PetData);
				data.pet_no = itemElement.generalValue1;
				data.st_lv = 1;
				yield return PetStatusWindow.GetStatusText(delegate(string text)
				{
					resText = text;
				}, data);
			}
			else
			{
				string petStatusEffect = GetPetStatusEffect(GlobalResources.GLOBAL_RESOURCES.petsData.find(itemElement.generalValue1));
				if (!string.IsNullOrEmpty(petStatusEffect))
				{
					resText = petStatusEffect;
				}
			}
			result(resText);
		}

		private void UpdatePreviewScreen(PREVIEW_TYPE _previewType, ItemElement itemElement, PetsElement petElement)
		{
			switch (_previewType)
			{
			case PREVIEW_TYPE.FURNITURE:
				StartCoroutine(FurniturePreviewStart(itemElement));
				break;
			case PREVIEW_TYPE.PET:
				StartCoroutine(PetPreviewStart(petElement));
				break;
			case PREVIEW_TYPE.AVATAR:
				StartCoroutine(AvatarPreviewStart(itemElement));
				break;
			// NO_PREVIEW stops every viewer rather than booting one.
			default:
				preview.StopAllViewer();
				break;
			}
		}

		private IEnumerator FurniturePreviewStart(ItemElement element)
		{
			CommonUtilBase.CreateConnectDialog();
			// The furniture preview starts synchronously, so the connect dialog is created and
			// removed within the same frame.
			UGUI.MyRoomFurnitureStatusPreveiwInfo myRoomFurnitureStatusPreveiwInfo = new UGUI.MyRoomFurnitureStatusPreveiwInfo(element.itemNo, myRoomSize);
			preview.FurnitureViewer.PreviewStart(myRoomFurnitureStatusPreveiwInfo.preview_starter);
			CommonUtilBase.DeleteConnectDialog();
			ViewerCommonSetting(preview.FurnitureViewer);
			preview.BootFurnitureViewer();
			yield break;
		}

		private IEnumerator PetPreviewStart(PetsElement element)
		{
			CommonUtilBase.CreateConnectDialog();
			yield return preview.PetViewer.PreviewStartTask(element);
			CommonUtilBase.DeleteConnectDialog();
			ViewerCommonSetting(preview.PetViewer);
			preview.BootPetViewer();
		}

		private IEnumerator AvatarPreviewStart(ItemElement element)
		{
			if (element.isEmotion)
			{
				EmotionElement emotionElement = GlobalResources.GLOBAL_RESOURCES.emotionData.findItem(element.itemNo);
				int emotionNo = 0;
				if (emotionElement != null)
				{
					emotionNo = emotionElement.emotion_no;
				}
				if (emotionNo != 0)
				{
					preview.AvatarViewer.PreviewStart();
					preview.AvatarViewer.StartEmotion(emotionNo);
				}
			}
			else
			{
				preview.AvatarViewer.PreviewStart(element);
			}
			CommonUtilBase.CreateConnectDialog();
			// Emotion and item previews both wait until the avatar model reports that it has
			// finished loading before the viewer is bound and booted.
			yield return new WaitUntil(() => preview.AvatarViewer.ModelLoadEnd);
			CommonUtilBase.DeleteConnectDialog();
			ViewerCommonSetting(preview.AvatarViewer);
			preview.BootAvatarViewer();
		}

		/// <summary>
		/// Sends drag input from the render area and presses of the reset button to the viewer that
		/// has just started.
		/// </summary>
		private void ViewerCommonSetting(BaseViewer viewer)
		{
			preview.RenderBase.DragFunc = viewer.DragFunc;
			buttonCanvas.ResetButtonFunc = viewer.ResetButtonFunc;
		}

		public static string GetPetStatusEffect(PetsElement ele)
		{
			if (ele == null)
			{
				return string.Empty;
			}
			string text = string.Empty;
			PetGetStatusEffectResponse.Info info = new PetGetStatusEffectResponse.Info();
			// The pet script is a ';'-separated list of "key value" effects. For example, "upStr
			// 5;upHp ST_PET_RANK*10" with rank 3 adds 5 to str, and "3*10" gives 30 for hp.
			string[] effects = ele.script.Split(';');
			text += string.Format(" Lv {0} {1}%\n", 1, 0);
			text += "\n";
			if (effects.Length == 0)
			{
				text += ele.pet_desc;
				return text;
			}
			foreach (string effect in effects)
			{
				string[] effectParts = effect.Split(' ');
				// Effects without a value part are skipped, and values that neither contain a
				// placeholder nor parse as integers are dropped. Keys not listed in the switch are
				// ignored.
				if (effectParts.Length <= 1)
				{
					continue;
				}
				int result = 0;
				if (effectParts[1].Contains("ST_PET_LV"))
				{
					effectParts[1] = effectParts[1].Replace("ST_PET_LV", 1.ToString());
					result = GetCalcString(effectParts[1]);
				}
				else if (effectParts[1].Contains("ST_PET_RANK"))
				{
					effectParts[1] = effectParts[1].Replace("ST_PET_RANK", ele.rank.ToString());
					result = GetCalcString(effectParts[1]);
				}
				else if (!int.TryParse(effectParts[1], out result))
				{
					continue;
				}
				switch (effectParts[0])
				{
				case "upHp":
					info.add_hp += result;
					break;
				case "upSp":
					info.add_sp += result;
					break;
				case "upStr":
					info.add_str += result;
					break;
				case "upVit":
					info.add_vit += result;
					break;
				case "upInt":
					info.add_int += result;
					break;
				case "upMen":
					info.add_men += result;
					break;
				case "upDex":
					info.add_dex += result;
					break;
				}
			}
			// Only stats with a nonzero total are printed, in the order hp, sp, str, vit, int,
			// men, dex, each as a localized label followed by ":value". The pet description comes
			// last.
			if (info.add_hp != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.pet_status_list_detail_005) + ":{0}\n", info.add_hp);
			}
			if (info.add_sp != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.pet_status_list_detail_006) + ":{0}\n", info.add_sp);
			}
			if (info.add_str != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.pet_status_list_detail_001) + ":{0}\n", info.add_str);
			}
			if (info.add_vit != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.pet_status_list_detail_003) + ":{0}\n", info.add_vit);
			}
			if (info.add_int != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.pet_status_list_detail_002) + ":{0}\n", info.add_int);
			}
			if (info.add_men != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.pet_status_list_detail_004) + ":{0}\n", info.add_men);
			}
			if (info.add_dex != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.pet_status_list_detail_007) + ":{0}\n", info.add_dex);
			}
			text += "\n";
			return text + ele.pet_desc;
		}

		private static int GetCalcString(string text)
		{
			// Null or empty input returns 0, and a plain integer such as "-5" is returned directly
			// before any operator is looked at.
			if (text == null || text == string.Empty)
			{
				return 0;
			}
			int result = 0;
			if (int.TryParse(text, out result))
			{
				return result;
			}
			try
			{
				// Only one operator is handled, checked in the order +, -, *, /, and only the
				// first two operands are used; the result is floored. For example, "1+2" gives 3,
				// "10/4" gives 2, and "a+3" gives 3 because an operand that cannot be parsed stays
				// 0.
				if (text.Contains("+"))
				{
					string[] operands = text.Split('+');
					float left = 0f;
					float right = 0f;
					if (operands.Length != 0 && float.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out left))
					{
					}
					if (operands.Length > 1 && float.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out right))
					{
					}
					return Mathf.FloorToInt(left + right);
				}
				if (text.Contains("-"))
				{
					string[] operands = text.Split('-');
					float left = 0f;
					float right = 0f;
					if (operands.Length != 0 && float.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out left))
					{
					}
					if (operands.Length > 1 && float.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out right))
					{
					}
					return Mathf.FloorToInt(left - right);
				}
				if (text.Contains("*"))
				{
					string[] operands = text.Split('*');
					float left = 0f;
					float right = 0f;
					if (operands.Length != 0 && float.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out left))
					{
					}
					if (operands.Length > 1 && float.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out right))
					{
					}
					return Mathf.FloorToInt(left * right);
				}
				if (text.Contains("/"))
				{
					string[] operands = text.Split('/');
					float left = 0f;
					float right = 0f;
					if (operands.Length != 0 && float.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out left))
					{
					}
					if (operands.Length > 1 && float.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out right))
					{
					}
					return Mathf.FloorToInt(left / right);
				}
			}
			catch
			{
			}
			// Reached when no operator is found or an exception is swallowed; result then still
			// holds the 0 left by the failed int.TryParse.
			return result;
		}
	}
}

/*
 * Shows a gacha's prize lineup as a scrollable list of item bars, with a right-hand pane that
 * gives either a text description or a 3D preview (avatar, pet, furniture or emotion) of the
 * selected prize. Create builds the window and a separate canvas and wires the canvas buttons and
 * resizing bar to this window. SetGachaInfo stores the data, and the next OpenTask rebuilds the
 * list, selects the first visible bar and refreshes the pane. Selecting a bar fills the
 * description, picks a display mode, and DispUpdate starts or stops the viewers. The
 * isModelChange, isRightPane and isCloseTask flags make preview coroutines wait for, or skip,
 * enabling a viewer.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace ShopLineup {

	public class ShopLineupWindow : UGUI.UIPanel {

		private readonly static string WINDOW_PATH = "UGUI/ShopLineupWindow/ShopLineupWindow";
		private readonly static string CANVAS_PATH = "UGUI/ShopLineupWindow/ShopLineupCanvas";

        private readonly static string CONST_EMO_START_TIME = "EmotionStartTime";
        private readonly static string CONST_MYROOM_SIZE = "ACShopPreviewMyRoomSize";

        /// <summary>
        /// Insets applied to both sides of the base panels when the right pane is collapsed;
        /// expanding tweens both offsets back to zero.
        /// </summary>
        private readonly static Vector2 NO_R_PANE_OFFSET_MIN = new Vector2(380, 0);
		private readonly static Vector2 NO_R_PANE_OFFSET_MAX = new Vector2(-380, 0);

		public enum DISP_MODE {
			DETAIL,
			PREVIEW,
			SOUND
		}

		/// <summary>
		/// One product in a box gacha: cnt is how many raw prize entries shared the product_id, and
		/// prize is the first such entry, with the stacks of all of them added into it.
		/// </summary>
		private struct BoxGachaChunk {
			public int cnt;
			public PaidShop.GachaPrize prize;
		}

		[SerializeField] private GameObject uiBaseObj;

		[SerializeField] private Button closingBackGround;

		[SerializeField] private Text titleText;

		[SerializeField] private Scrollbar itemScrollBar;

		[SerializeField] private GameObject itemBarParent;

		[SerializeField] private ShopLineupItemBar protoItemBar;

		[SerializeField] private RectTransform rightPaneMaskTrans;

		[SerializeField] private GachaDetailMode detail;

		[SerializeField] private GachaPreviewMode preview;

		private DISP_MODE dispMode;

		private ShopLineupCanvas	privateCanvas;
		private RectTransform		uiBaseObjTrans;

		private PaidShop.GachaDetailInfo gachaDetailInfo;
		private PaidShop.GachaPrize[] gachaPrizeArray;
        /// <summary>
        /// Built by BoxGachaInfoUpdate, keyed by product_id, and read by SetItemBarContents to show
        /// "stack/count" on box gacha bars.
        /// </summary>
        private Dictionary<int, BoxGachaChunk> boxGachaCntDic;

        /// <summary>
        /// Pool of instantiated bars, reused across gachas; bars beyond the current prize count are
        /// deactivated, not destroyed.
        /// </summary>
        private List<ShopLineupItemBar> itemBarList;
		private ShopLineupItemBar selectBar;
		private PaidShop.GachaPrize selectGachaPrize;

        // アバタープレビュー用
        private PaidShop.AvatarPreviewPack avatarPreviewPack;

        private int prevVoiceNo;

		/// <summary>
		/// Holds a BGM volume to restore on close; CloseTask writes it back only when it has a
		/// value.
		/// </summary>
		private float? bgmVolume;
		private AudioSource latestAudioSource;

        /// <summary>
        /// Default used when the constant table has no entry; passed to StartEmotion as the
        /// emotion's start time.
        /// </summary>
        private float emotionStartTime = 2f;

        /// <summary>
        /// Default used when the constant table has no entry; passed to the furniture preview info.
        /// </summary>
        private int myRoomSize = 2;

        // アクティブフラグ
        private bool isIconVisible;

		// 状態フラグ
		private bool isRightPane;

		// 更新リクエストフラグ
		private bool isUpdate;

		// モデルのロード中フラグ
		private bool isModelChange;

		// クローズタスク状態フラグ
		private bool isCloseTask;

		private System.Action callBack;

		/// <summary>
		/// Loads the window prefab on the SHOP_LINEUP layer and a separate canvas prefab, then
		/// wires them together; GeneratedProcess runs only if the canvas component was found. The
		/// callback is invoked at the end of CloseTask. With isShopPreview the avatar viewer is
		/// shifted to local x -3500.
		/// </summary>
		public static ShopLineupWindow Create(Action res, bool isShopPreview = false) {

			var instance = CanvasManager.instance;

			var window = UIUtil.CreatePanelUI<ShopLineupWindow>(WINDOW_PATH, CanvasManager.Layer.SHOP_LINEUP);

			if (window) {

				window.callBack = res;

				var canvas	= UIUtil.CreateUI(CANVAS_PATH).GetComponent<ShopLineupCanvas>();

				if (canvas) {
					window.privateCanvas = canvas;
                    window.GeneratedProcess();
				}

                if (isShopPreview) {
                    window.preview.AvatarViewer.transform.SetLocalPosX(-3500);
                }
			}

			return window;
		}

		/// <summary>
		/// Must run once before any other method because it caches uiBaseObjTrans and installs all
		/// canvas callbacks.
		/// </summary>
		private void GeneratedProcess() {

			uiBaseObjTrans = uiBaseObj.RectTransform();
			titleText.text = StringTable.GetStringTable((StringTable.TableData) 2735);

            preview.AvatarViewer.Independent();
            preview.PetViewer.Independent();
            preview.FurnitureViewer.Independent();

            preview.AvatarViewer.LightsActive = true;

            // If an entry exists but its first value fails to parse, TryParse leaves 0 in the
            // field instead of the default; this holds for both constants.
            ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(CONST_EMO_START_TIME);
            if (constElement != null) {
                float.TryParse(constElement.value[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out emotionStartTime);
            }
            constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(CONST_MYROOM_SIZE);
            if (constElement != null) {
                int.TryParse(constElement.value[0], out myRoomSize);
            }

            itemBarList	= new List<ShopLineupItemBar>();
			// The prototype stays inactive and is only cloned by CreateItemBar.
			protoItemBar.gameObject.SetActive(false);

			closingBackGround.onClick.AddListener(OnCloseButton);

			privateCanvas.CloseButtonFunc = OnCloseButton;
			privateCanvas.IconButtonFunc = OnIconButton;
			privateCanvas.ResizingBar.DragFunc = OnResizingBarDrag;
			privateCanvas.ResizingBar.PointerUpFunc = OnResizingBarPointerUp;
			privateCanvas.ResizingBar.TapFunc = OnResizingBarTap;

            privateCanvas.IconButtonObj.SetActive(isIconVisible);
		}

        //アバタープレビューパック
        public void SetAvatarPreviewPack(PaidShop.AvatarPreviewPack pack)
        {
            avatarPreviewPack = pack;
        }

        /// <summary>
        /// Only stores the info and raises isUpdate; the list is rebuilt on the next OpenTask, so
        /// calling this while the window is open has no visible effect until it is reopened.
        /// </summary>
        public void SetGachaInfo(PaidShop.GachaDetailInfo info) {

			isUpdate = true;
			this.gachaDetailInfo = info;
		}

		/// <summary>
		/// Full rebuild path: activates the canvas, clears the selection, forces DETAIL mode and
		/// snaps the right pane open (quick resize), then fills the list from gachaDetailInfo.
		/// </summary>
		private void UpdateTask() {

			if (privateCanvas) {
				privateCanvas.gameObject.SetActive(true);
				StartCoroutine(privateCanvas.UIBaseObj.Wakeup());
			}

			selectBar = null;
			dispMode = DISP_MODE.DETAIL;
			isRightPane = true;
			WindowResizing(isRightPane, true);

			GachaInitTask(gachaDetailInfo);
		}

		/// <summary>
		/// Order matters: the box gacha array has to be collapsed before the bars are created, and
		/// PreviewInit sets the base avatar before DispUpdate can start a viewer.
		/// </summary>
		private void GachaInitTask(PaidShop.GachaDetailInfo info) {

            selectGachaPrize = null;
			var tt	= info.name + StringTable.GetStringTable((StringTable.TableData) 2735);
			titleText.text = tt.Replace("\n", " ");
			detail.DispItemBarBase.SetItemIconEnable(false);

            if (info.box_flg) {
                BoxGachaInfoUpdate();
            }

            UpdateGachaElements(info);

			PreviewInit();
			DispUpdate();
		}

        /// <summary>
        /// Replaces the raw gacha_prize array with one entry per product_id. Example: three entries
        /// for product 7 with stack 1 each become one entry with stack 3 and cnt 3. Running it
        /// again on the collapsed array gives every product a cnt of 1.
        /// </summary>
        public void BoxGachaInfoUpdate() {
            boxGachaCntDic = GenerateBoxGachaCountDictionary(this.gachaDetailInfo);
            List<PaidShop.GachaPrize> prizeList = GenerateBoxGachaPrizeList(boxGachaCntDic);
            this.gachaDetailInfo.gacha_prize = prizeList.ToArray();
            this.gachaDetailInfo.gacha_prize_count = prizeList.Count;
        }

        /// <summary>
        /// A null prize array is treated as empty. The scrollbar is reset to 1 (the top for a
        /// vertical bar), and the first bar is auto-selected only if SetItemBarContents left it
        /// active.
        /// </summary>
        private void UpdateGachaElements(PaidShop.GachaDetailInfo info) {
			
			this.gachaPrizeArray = info.gacha_prize;
            if (this.gachaPrizeArray == null) {
                gachaPrizeArray = new PaidShop.GachaPrize[0];
            }
            itemScrollBar.value = 1.0f;
			this.CreateItemBar(gachaPrizeArray);

			if (itemBarList.Count > 0) {
				if (itemBarList[0].gameObject.activeSelf) {
					OnItemBar(itemBarList[0]);
				}
			}
		}

		/// <summary>
		/// Grows the pool to match the prize count, or hides the surplus. Example: with 5 pooled
		/// bars and 3 prizes, bars 3 and 4 are deactivated and bars 0 to 2 are reactivated and
		/// refilled.
		/// </summary>
		private void CreateItemBar(PaidShop.GachaPrize[] prizes) {

			int barCount	= itemBarList.Count;
			int elementCount = prizes.Length;
			if (barCount < elementCount) {
				for (int index = 0; index < elementCount - barCount; index ++) {
					var itemBar	= Instantiate(protoItemBar);
					itemBar.transform.SetParent(itemBarParent.transform, false);
					itemBarList.Add(itemBar);
				}
			}
			else if (barCount > elementCount) {
				// The coroutine has no yield before its loop, so Unity runs the deactivation at
				// once within this call.
				StartCoroutine(SleepItemBar(elementCount));
			}

			for (int number = 0; number < prizes.Length; number ++) {
				itemBarList[number].gameObject.SetActive(true);
				SetItemBarContents(itemBarList[number], prizes[number]);
			}
		}

		/// <summary>
		/// Walks from the end of the pool down to generateCnt and deactivates those bars.
		/// </summary>
		private IEnumerator SleepItemBar(int generateCnt) {

			for (var index = itemBarList.Count - 1; index >= generateCnt; index--) {
				itemBarList[index].gameObject.SetActive(false);
			}

			yield break;
		}

		/// <summary>
		/// Fills a bar from one prize. It returns before touching the bar when game_id is not in
		/// the item table. For box gachas, a product missing from boxGachaCntDic hides the bar.
		/// </summary>
		private void SetItemBarContents(ShopLineupItemBar bar, PaidShop.GachaPrize prize) {

			var element = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);
			if (element == null) {
				return;
			}
			bar.ItemElement = element;

            //プロダクトIDをセット
            bar.ProductID = prize.product_id;
			bar.PrizeData = prize;
            bar.ProductType = ShopLineupItemBar.PRODUCT_TYPE.GACHA;

            if (this.gachaDetailInfo.box_flg) {
                bar.NumberText.gameObject.SetActive(true);
                if (this.boxGachaCntDic != null && this.boxGachaCntDic.ContainsKey(prize.product_id)) {
                    // Shows the accumulated stack over the entry count, e.g. "3/3" for three
                    // merged entries of stack 1.
                    bar.NumberText.text = string.Format("{0}/{1}", prize.stack, this.boxGachaCntDic[prize.product_id].cnt);
                }
                else {
                    bar.gameObject.SetActive(false);
                    return;
                }
            }
            else {
                bar.NumberText.gameObject.SetActive(false);
                bar.NumberText.text = string.Empty;
            }

			bar.ItemNameText.text = prize.product_name;
            bar.TapFunc = OnItemBar;

            // Purchased prizes get the closed look; others get their normal colour back, since
            // pooled bars may carry the look of an earlier prize.
            if (prize.is_purchased) {
                bar.SetCloseItem();
            } else {
                bar.ResetSelectColor();
            }
        }

		/// <summary>
		/// Tapping the bar that is already selected (same ProductID) does nothing. Otherwise the
		/// old bar goes back to its closed or unselected look, and the new bar is highlighted
		/// before its info loads.
		/// </summary>
		private void OnItemBar(ShopLineupItemBar bar) {

			if (!bar) {
				return;
			}

            if (selectBar) {

                if (selectBar.ProductID == bar.ProductID) {
                    return;
                }

                if (selectBar.PrizeData != null && selectBar.PrizeData.is_purchased) {
                    selectBar.SetCloseItem();
                } else {
                    selectBar.ChangeColor(false);
                }
				
			}
			
			selectBar = bar;
			selectBar.ChangeColor(true);

            StartCoroutine(GachaSetInfo(selectBar));
        }

		/// <summary>
		/// Builds the description for the selected bar and decides the display mode. When the item
		/// element is known, the prize is treated as a pack only if product_type is exactly "pack"
		/// and explain1 is set. Packs use the prize's own name and explain1 plus notes chosen by
		/// the element's trade and fixed-equip flags. Other items use the element's description.
		/// </summary>
		private IEnumerator GachaSetInfo(ShopLineupItemBar bar) {

			var descText = string.Empty;

			if (bar.ItemElement == null) {

				selectGachaPrize				= bar.PrizeData;
            detail.DispItemBarBase.NameText.text = selectGachaPrize.product_name;
				detail.DispItemBarBase.SetItemIconEnable(false);

				descText = selectGachaPrize.explain1;
                
                if (bar.ItemElement != null && bar.ItemElement.isVoice) {
                    dispMode = DISP_MODE.SOUND;
                    isIconVisible = true;
                } else {
                    dispMode = DISP_MODE.DETAIL;
                    isIconVisible = false;
                }
            }
            else {
				var element 					= bar.ItemElement;
				selectGachaPrize				= bar.PrizeData;

				detail.DispItemBarBase.SetItemIconEnable(true);

				if (selectGachaPrize == null || selectGachaPrize.explain1 == null || selectGachaPrize.product_type == null || selectGachaPrize.product_type != "pack") {

					detail.DispItemBarBase.SetItemInfo(element, null, true);

					// Voice, emotion and furniture items use their stored description text; all
					// other items get a generated description and an element icon.
					if (element.isVoice || element.isEmotion || element.isFurniture) {
						descText = element.jpDescription;
					} else {
						descText = ItemDescription.CreateDescription(element);
						detail.DispItemBarBase.ElementIconPath = element.GetFixElementIconPath();
                	}

                	if (element.isPet) {
                		var petData = GlobalResources.GLOBAL_RESOURCES.petsData.find(element.generalValue1);
                    	if (petData != null) {
                        	AtlasResources.inst.SetItemSpriteAtlas(detail.DispItemBarBase.IconSprite, petData.icon_path);
                        	detail.DispItemBarBase.IconWaku.atlas = detail.DispItemBarBase.IconSprite.atlas;
                    	}
                    	// For pets the coroutine waits for the status text; if none comes back,
                    	// descText keeps the description set above.
                    	yield return GetPetAddStatusText(element, (string res) => {
                        	descText = res.GetModifiedMessage();
                    	});
                	}
				}
				else {
					detail.DispItemBarBase.SetItemInfo(element, null, false);

					detail.DispItemBarBase.NameText.text = selectGachaPrize.product_name;
					descText = selectGachaPrize.explain1;
					if (!element.isTradeMaster) {
						descText = descText + "\n\n" + "<color=#FFFF00>" + StringTable.GetStringTable((StringTable.TableData) 272) + "</color>\n\n";
					}
					else if (element.isTradeMaster && element.isTrade == 1) {
						descText = descText + "\n\n" + "<color=#FFFF00>" + StringTable.GetStringTable((StringTable.TableData) 274) + "</color>\n\n";
					}
					if (element.IsElementFixEquip()) {
						descText = descText + "<color=#FFFF00>" + StringTable.GetStringTable((StringTable.TableData) 287) + "</color>\n\n";
					}
				}

				detail.ItemDescPanel.DescText = descText.GetModifiedMessage();

				// For previewable kinds, PREVIEW and DETAIL are kept as they were, so a user
				// already in preview stays in preview when switching bars; only SOUND is reset.
				// Voice items switch to SOUND, and everything else falls back to DETAIL with the
				// icon button hidden.
				if (element.isPrev || element.isPet || element.isFurniture || element.isEmotion) {
					if (dispMode == DISP_MODE.SOUND) {
						dispMode = DISP_MODE.DETAIL;
					}
					isIconVisible = true;
				}
				else if (element.isVoice) {
					dispMode = DISP_MODE.SOUND;
					isIconVisible = true;
				}
                else {
                    dispMode = DISP_MODE.DETAIL;
                    isIconVisible = false;
                }
            }

            DispUpdate();
		}
			
		/// <summary>
		/// Clears the model-load lock. When not logged in, builds the preview base avatar from
		/// avatarPreviewPack, so SetAvatarPreviewPack should be called before opening in that
		/// state. An empty playerInfo gives a default avatar for sexNo.
		/// </summary>
		private void PreviewInit() {

			isModelChange = false;

            if (!NetManager.inst.isLogin) {
                if (this.avatarPreviewPack.playerInfo == null || this.avatarPreviewPack.playerInfo.Length <= 0) {
                    preview.AvatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(this.avatarPreviewPack.sexNo);
                }
                else {
                    preview.AvatarViewer.BaseAvatar = new AvatarDisplay(this.avatarPreviewPack.playerInfo[this.avatarPreviewPack.playerIndex]);
                }
            }
		}

		/// <summary>
		/// The icon button is passed the look of the mode it will switch to: DETAIL shows the
		/// PREVIEW look and the reverse. Leaving PREVIEW stops every viewer and drops the render
		/// drag callback.
		/// </summary>
		private void DispUpdate() {

			privateCanvas.IconButtonObj.SetActive(isRightPane && isIconVisible);
			privateCanvas.ResetButtonObj.SetActive(isRightPane && dispMode == DISP_MODE.PREVIEW);

			switch (dispMode) {
				case DISP_MODE.DETAIL:
					privateCanvas.ChangeIconLook(DISP_MODE.PREVIEW);
					
					detail.gameObject.SetActive(true);

					preview.StopAllViewer();
					preview.RenderBase.RemoveCallBack();

					break;
				case DISP_MODE.PREVIEW:
					privateCanvas.ChangeIconLook(DISP_MODE.DETAIL);

					detail.gameObject.SetActive(false);

					StartCoroutine(PreviewStartTask(selectBar));

					break;
				case DISP_MODE.SOUND:
					privateCanvas.ChangeIconLook(DISP_MODE.SOUND);

					detail.gameObject.SetActive(true);

					preview.StopAllViewer();
					preview.RenderBase.RemoveCallBack();

					break;
			}
		}

		/// <summary>
		/// Waits each frame until no other model is loading and the right pane is open, and gives
		/// up if the selection moves to another product. isModelChange then acts as a lock until
		/// the chosen preview finishes.
		/// </summary>
		private IEnumerator PreviewStartTask(ShopLineupItemBar bar) {

			while (true) {

                if (selectBar.ProductID != bar.ProductID) {
                    yield break;
                }

                if (!isModelChange && isRightPane) {
                    break;
                }

                yield return null;
			}

			isModelChange = true;

			if (bar.ItemElement.isPet) {
				yield return PetPreviewStart(bar);
			}
			else if (bar.ItemElement.isFurniture) {
				FurniturePreviewStart(bar);
			}
            else if (bar.ItemElement.isEmotion) {
                yield return EmotionPreviewStart(bar);
            }
            else {
				yield return AvatarPreviewStart(bar);
			}

			isModelChange = false;
		}

        /// <summary>
        /// Previews an emotion on the avatar viewer. It does nothing when the item has no emotion
        /// entry or its emotion_no is 0. It waits for the model load, then enables the viewer only
        /// if IsPermitEnabledPreview still holds.
        /// </summary>
        private IEnumerator EmotionPreviewStart(ShopLineupItemBar bar) {

            var emotionElement  = GlobalResources.GLOBAL_RESOURCES.emotionData.findItem(bar.ItemElement.itemNo);
            var emotionNo       = 0;

            if (emotionElement != null) {
                emotionNo = emotionElement.emotion_no;
            }

            if (emotionNo != 0) {

                CommonUtilBase.CreateConnectDialog();

                preview.StopAllViewer();

                ViewerCommonSetting(preview.AvatarViewer);
                preview.AvatarViewer.PreviewStart();
                preview.AvatarViewer.StartEmotion(emotionNo, emotionStartTime);

                yield return new WaitUntil(() => preview.AvatarViewer.ModelLoadEnd);

                if (IsPermitEnabledPreview(bar)) {
                    CommonUtilBase.DeleteConnectDialog();
                    preview.AvatarViewerEnabled = true;
                }
            }
        }

        /// <summary>
        /// Unlike the other previews, this one removes the connect dialog whether or not the viewer
        /// gets enabled.
        /// </summary>
        private IEnumerator AvatarPreviewStart(ShopLineupItemBar bar) {

            CommonUtilBase.CreateConnectDialog();

            preview.StopAllViewer();

            ViewerCommonSetting(preview.AvatarViewer);
            preview.AvatarViewer.PreviewStart(bar.ItemElement);

            yield return new WaitUntil(() => preview.AvatarViewer.ModelLoadEnd);

            if (IsPermitEnabledPreview(bar)) {
                preview.AvatarViewerEnabled = true;
            }

            CommonUtilBase.DeleteConnectDialog();
        }

		/// <summary>
		/// Returns at once when the pet table has no entry for generalValue1, so no dialog is
		/// shown.
		/// </summary>
		private IEnumerator PetPreviewStart(ShopLineupItemBar bar) {

            var ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(bar.ItemElement.generalValue1);
            if (ele == null) {
                yield break;
            }

			CommonUtilBase.CreateConnectDialog();

			preview.StopAllViewer();

			ViewerCommonSetting(preview.PetViewer);
			yield return preview.PetViewer.PreviewStartTask(ele);

            if (IsPermitEnabledPreview(bar)) {
                CommonUtilBase.DeleteConnectDialog();
                preview.PetViewerEnabled = true;
            }
        }

		/// <summary>
		/// Runs without waiting for a model load, so the permission check follows the start call
		/// directly.
		/// </summary>
		private void FurniturePreviewStart(ShopLineupItemBar bar) {
			
			CommonUtilBase.CreateConnectDialog();

			preview.StopAllViewer();

			ViewerCommonSetting(preview.FurnitureViewer);
            preview.FurnitureViewer.PreviewStart(new UGUI.MyRoomFurnitureStatusPreveiwInfo(bar.ItemElement.itemNo, myRoomSize).preview_starter);

			if (IsPermitEnabledPreview(bar)) {
                CommonUtilBase.DeleteConnectDialog();
		        preview.FurnitureViewer.IsEnabledPreview = true;
            }
        }

        /// <summary>
        /// Decides whether a finished load may still turn its viewer on. It returns false if the
        /// pane was collapsed, the window is closing, the mode left PREVIEW, or a different product
        /// is now selected. A null selectBar passes the last check.
        /// </summary>
        private bool IsPermitEnabledPreview(ShopLineupItemBar bar) {
            if (
                !isRightPane ||
                isCloseTask ||
                dispMode != DISP_MODE.PREVIEW ||
                selectBar && selectBar.ProductID != bar.ProductID
            ) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Routes render-area drags and the reset button to whichever viewer is about to run.
        /// </summary>
        private void ViewerCommonSetting(BaseViewer viewer) {

            preview.RenderBase.DragFunc = viewer.DragFunc;
            privateCanvas.ResetButtonFunc = viewer.ResetButtonFunc;
        }

		/// <summary>
		/// The first open after SetGachaInfo does the full rebuild. Later opens only reactivate the
		/// canvas and reboot the viewer for the current selection.
		/// </summary>
		public IEnumerator OpenTask() {

			CommonUtilBase.StartCoroutine(gameObject.Wakeup());

			if (isUpdate) {
				UpdateTask();
				isUpdate = false;
			}
			else {
				yield return JointObjActivateTask(true);
			}
		}

		/// <summary>
		/// Re-entry is ignored while a close is running. The window sleep and the canvas sleep run
		/// at the same time, and the callback fires only after both have finished.
		/// </summary>
		public IEnumerator CloseTask() {

			if (isCloseTask) {
                yield break;
			}
			isCloseTask = true;

			CommonUtilBase.DeleteConnectDialog();

			if (bgmVolume != null) {
				if (latestAudioSource) {
					latestAudioSource.Stop();
				}
				GameSystem.inst.soundConfig.bgmVolume = (float) bgmVolume;
			}

			bool isSleep = false;
			StartCoroutine(UIUtil.Sleep(()=> isSleep = true, gameObject));
			yield return JointObjActivateTask(false);

			yield return new WaitUntil(()=> isSleep);

			callBack.Invoke();
			isCloseTask = false;
		}

		/// <summary>
		/// Activating shows the canvas, waits for its wake-up, and reboots the viewer matching the
		/// selection when a preview is allowed. Deactivating stops all viewers and hides the canvas
		/// once its sleep finishes.
		/// </summary>
		private IEnumerator JointObjActivateTask(bool active) {
			if (active) {
				if (privateCanvas) {
					privateCanvas.gameObject.SetActive(true);
					yield return privateCanvas.UIBaseObj.Wakeup();
				}

				if (IsPermitEnabledPreview(selectBar)) {
					if (selectBar.ItemElement.isPet) {
						preview.BootPetViewer();
					}
                    else if (selectBar.ItemElement.isFurniture) {
                        preview.BootFurnitureViewer();
                    }
					else {
						preview.BootAvatarViewer();
					}
				}
			}
			else {
				preview.StopAllViewer();

				if (privateCanvas) {
					yield return privateCanvas.UIBaseObj.Sleep(()=> {

                        if (privateCanvas) {
							privateCanvas.gameObject.SetActive(false);
						}
					});
				}
			}
		}

		/// <summary>
		/// The canvas is a separate root object from Create, so it has to be destroyed here along
		/// with the viewers.
		/// </summary>
		private void OnDestroy() {
            if (privateCanvas) {
                Destroy(privateCanvas.gameObject);
            }
			preview.DestoryAllViewer();
		}

		// リサイジングのドラッグ
		private void OnResizingBarDrag(Vector2 dir) {

			var tt	= 0f;

			if (isRightPane) {

				tt = Vector2.zero.x + dir.x;

				if (tt <= -300f) {
					isRightPane = false;
					privateCanvas.ResizingBar.ForcedPointerUp();
					return;
				}
			}
			else {

				tt = NO_R_PANE_OFFSET_MAX.x + dir.x;

				if (tt >= NO_R_PANE_OFFSET_MAX.x + 300) {
					isRightPane = true;
					privateCanvas.ResizingBar.ForcedPointerUp();
					return;
				}
			}

			tt = Mathf.Clamp(tt, NO_R_PANE_OFFSET_MAX.x, 0);

			uiBaseObjTrans.offsetMax = new Vector2(tt, uiBaseObjTrans.offsetMax.y);
			privateCanvas.UIBaseObjTrans.offsetMax = new Vector2(tt,  privateCanvas.UIBaseObjTrans.offsetMax.y);
		}

		/// <summary>
		/// On release, snaps to whichever state the drag left in isRightPane.
		/// </summary>
		private void OnResizingBarPointerUp() {
			WindowResizing(isRightPane);
		}

		private void OnResizingBarTap() {
			isRightPane = ! isRightPane;
			WindowResizing(isRightPane);
		}

		// リサイジング
		private void WindowResizing(bool rightPane, bool quick = false) {

			// This is the amount added to the tween ratio each frame: 0.3 reaches the target in
			// four frames (0.3, 0.6, 0.9, then 1.2 clamped to 1), and quick's 1.0 jumps there on
			// the first frame.
			var time	= 0.3f;

			if (quick) {
				time = 1.0f;
			}

			if (rightPane) {

				StartCoroutine(TweenOffsetSize((res)=> uiBaseObjTrans.offsetMin = res, uiBaseObjTrans.offsetMin, Vector2.zero, time));
				StartCoroutine(TweenOffsetSize((res)=> uiBaseObjTrans.offsetMax = res, uiBaseObjTrans.offsetMax, Vector2.zero, time));
				StartCoroutine(TweenOffsetSize((res)=> privateCanvas.UIBaseObjTrans.offsetMin = res, privateCanvas.UIBaseObjTrans.offsetMin, Vector2.zero, time));
				StartCoroutine(TweenOffsetSize((res)=> privateCanvas.UIBaseObjTrans.offsetMax = res, privateCanvas.UIBaseObjTrans.offsetMax, Vector2.zero, time));

                privateCanvas.IconButtonObj.SetActive(isIconVisible);
                privateCanvas.ResetButtonObj.SetActive(dispMode == DISP_MODE.PREVIEW);

                if (dispMode == DISP_MODE.PREVIEW && !isModelChange) {
					if (selectBar.ItemElement.isPet) {
						preview.BootPetViewer();
					}
                    else if (selectBar.ItemElement.isFurniture) {
                        preview.BootFurnitureViewer();
                    }
					else {
						preview.BootAvatarViewer();
					}
				}
			}
			else {
				StartCoroutine(TweenOffsetSize((res)=> uiBaseObjTrans.offsetMin = res, uiBaseObjTrans.offsetMin, NO_R_PANE_OFFSET_MIN, time));
				StartCoroutine(TweenOffsetSize((res)=> uiBaseObjTrans.offsetMax = res, uiBaseObjTrans.offsetMax, NO_R_PANE_OFFSET_MAX, time));
				StartCoroutine(TweenOffsetSize((res)=> privateCanvas.UIBaseObjTrans.offsetMin = res, privateCanvas.UIBaseObjTrans.offsetMin, NO_R_PANE_OFFSET_MIN, time));
				StartCoroutine(TweenOffsetSize((res)=> privateCanvas.UIBaseObjTrans.offsetMax = res, privateCanvas.UIBaseObjTrans.offsetMax, NO_R_PANE_OFFSET_MAX, time));

                privateCanvas.IconButtonObj.SetActive(false);
                privateCanvas.ResetButtonObj.SetActive(false);

                preview.StopAllViewer();
			}
		}

		// サイズトゥイーン
		private IEnumerator TweenOffsetSize(Action<Vector2> reSize, Vector2 from, Vector2 to, float duration) {

			var ratio	= 0f;
			var size	= from;

			while (true) {
				ratio += duration;
				size = Vector2.Lerp(from, to, ratio);

				reSize(size);
				if (size == to) {
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// DETAIL and PREVIEW toggle into each other; in SOUND mode the button plays instead of
		/// switching.
		/// </summary>
		private void OnIconButton() {

			switch (dispMode) {
				case DISP_MODE.DETAIL:
					dispMode = DISP_MODE.PREVIEW;
					DispUpdate();
					break;
				
				case DISP_MODE.PREVIEW:
					dispMode = DISP_MODE.DETAIL;
					DispUpdate();
					break;
				
				case DISP_MODE.SOUND:
					SoundPlayTask();
					break;
			}
		}

		/// <summary>
		/// Does nothing for login-ticket gachas or when no gacha info is set. A bar without an item
		/// element leads to the confirmation dialogs instead of playback.
		/// </summary>
		public void SoundPlayTask() {

            if (gachaDetailInfo != null && gachaDetailInfo.category_id != GachaCategoryType.LOGIN_TICKET) {
                if (selectBar.ItemElement != null) {

                    // itemテーブルにあるItemElementの場合
                    PlayVoice(selectBar.ItemElement);
				}
                else {
                    // 見つからない場合
                    StartCoroutine(ResetConfirmation());
				}
			}
		}

		public override bool OnBackKey() {

			CommonUtilBase.StartCoroutine(CloseTask());
			return true;
		}

		public void OnCloseButton() {
			CommonUtilBase.StartCoroutine(CloseTask());
		}

        private IEnumerator DownloadVoiceResource(int itemNumber) {
            yield break;
        }

        // その他ボイスガチャの再生
        private void PlayVoice(ItemElement element) {
            StartCoroutine(PlayVoiceTask(element));
        }

        private IEnumerator PlayVoiceTask(ItemElement element) {
            yield break;
        }

        /// <summary>
        /// Steps the BGM volume by scale each frame until it passes end, then sets it to end
        /// exactly. It stops early, without setting end, once latestAudioSource is playing.
        /// </summary>
        private IEnumerator FadeBGMTask(bool fadeIn, float end, float scale) {

			while (true) {

				if (latestAudioSource) {
					if (latestAudioSource.isPlaying) {
						yield break;
					}
				}

				if (fadeIn) {
					GameSystem.inst.soundConfig.bgmVolume += scale;
					if (GameSystem.inst.soundConfig.bgmVolume >= end) {
						break;
					}
				}
				else {
					GameSystem.inst.soundConfig.bgmVolume -= scale;
					if (GameSystem.inst.soundConfig.bgmVolume <= end) {
						break;
					}
				}
				yield return null;
			}

			GameSystem.inst.soundConfig.bgmVolume = end;
		}

		// 音声再生中に戻る初回確認
		private IEnumerator ResetConfirmation() {

			var sync        = true;
			var onePhase    = false;

			var oneExec     = YesNoExec.Create((result) => {
                                        sync        = false;
                                        onePhase    = result;
                                    }, StringTable.GetStringTable((StringTable.TableData) 2705), StringTable.GetStringTable((StringTable.TableData) 2706));

			oneExec.SetButtonText(StringTable.GetStringTable((StringTable.TableData) 2707), StringTable.GetStringTable((StringTable.TableData) 2));
			
			while (sync) {
				yield return null;
			}

			// 確認をクリック
			if (onePhase) {

				sync = true;

				var twoExec     = YesNoExec.Create((result) => {
                                        sync = false;
                                    }, StringTable.GetStringTable((StringTable.TableData) 2708), StringTable.GetStringTable((StringTable.TableData) 2709));

			    twoExec.SetButtonText(StringTable.GetStringTable((StringTable.TableData) 2707), StringTable.GetStringTable((StringTable.TableData) 2));
				
				while (sync) {
					yield return null;
				}
			}
		}

        // ペットステータス効果説明取得
        private IEnumerator GetPetAddStatusText(ItemElement ele, Action<string> callBack) {

            if (NetManager.inst.isLogin) {

                var data = new PetData();
                data.pet_no = ele.generalValue1;
                data.st_lv = 1;

                yield return PetStatusWindow.GetStatusText((string text) => callBack.Invoke(text), data);
            }
            else {

                var text = GetPetStatusEffect(GlobalResources.GLOBAL_RESOURCES.petsData.find(ele.generalValue1));
                if (text != null && text != string.Empty) {
                    callBack.Invoke(text);
                }
            }
        }

        /// <summary>
        /// Builds a pet's level-1 status text: a fixed "Lv 1 0%" header, one line for each non-zero
        /// stat bonus, then the pet description. The script is a ';'-separated list of "stat value"
        /// pairs; only the first two tokens are read, and unknown stat names are ignored. Example:
        /// "upStr 5;upHp ST_PET_LV*10" gives str 5 and hp 10.
        /// </summary>
        public static string GetPetStatusEffect(PetsElement ele) {

            if (ele == null) {
                return string.Empty;
            }

            var text = string.Empty;
            var pp = new PetGetStatusEffectResponse.Info();

            var str_param = ele.script.Split(';');

            text += " " + string.Format("Lv {0}", 1) + " " + 0 + "%\n";

            text += "\n";

            if (str_param.Length <= 0) {
                text += ele.pet_desc;
                return text;
            }

            foreach (string val in str_param) {

                // Entries without a value token are skipped, as are plain values that fail to
                // parse as int.
                var str_val = val.Split(' ');
                if (str_val == null || str_val.Length <= 1) {
                    continue;
                }

                var value = 0;
                if (str_val[1].Contains("ST_PET_LV")) {
                    str_val[1] = str_val[1].Replace("ST_PET_LV", 1.ToString());
                    value = GetCalcString(str_val[1]);
                }
                else if (str_val[1].Contains("ST_PET_RANK")) {
                    // The rank is put in before evaluating, e.g. rank 3 turns "ST_PET_RANK*2" into
                    // "3*2", which gives 6.
                    str_val[1] = str_val[1].Replace("ST_PET_RANK", ele.rank.ToString());
                    value = GetCalcString(str_val[1]);
                }
                else if (!int.TryParse(str_val[1], out value)) {
                    continue;
                }

                switch (str_val[0]) {
                    case "upHp":
                        pp.add_hp += value;
                        break;
                    case "upSp":
                        pp.add_sp += value;
                        break;
                    case "upStr":
                        pp.add_str += value;
                        break;
                    case "upVit":
                        pp.add_vit += value;
                        break;
                    case "upInt":
                        pp.add_int += value;
                        break;
                    case "upMen":
                        pp.add_men += value;
                        break;
                    case "upDex":
                        pp.add_dex += value;
                        break;
                }
            }

            // ペットステータス効果取得
            if (pp.add_hp != 0) {
                text += string.Format(StringTable.GetStringTable((StringTable.TableData)1300) + ":{0}\n", pp.add_hp);
            }

            if (pp.add_sp != 0) {
                text += string.Format(StringTable.GetStringTable((StringTable.TableData)1301) + ":{0}\n", pp.add_sp);
            }

            if (pp.add_str != 0) {
                text += string.Format(StringTable.GetStringTable((StringTable.TableData)1275) + ":{0}\n", pp.add_str);
            }

            if (pp.add_vit != 0) {
                text += string.Format(StringTable.GetStringTable((StringTable.TableData)1277) + ":{0}\n", pp.add_vit);
            }

            if (pp.add_int != 0) {
                text += string.Format(StringTable.GetStringTable((StringTable.TableData)1276) + ":{0}\n", pp.add_int);
            }

            if (pp.add_men != 0) {
                text += string.Format(StringTable.GetStringTable((StringTable.TableData)1278) + ":{0}\n", pp.add_men);
            }

            if (pp.add_dex != 0) {
                text += string.Format(StringTable.GetStringTable((StringTable.TableData)1279) + ":{0}\n", pp.add_dex);
            }

            text += "\n";
            text += ele.pet_desc;

            return text;
        }

        /// <summary>
        /// Evaluates a plain integer, or one binary expression using the first operator found in
        /// the order +, -, *, /. An operand that fails to parse counts as 0, and the result is
        /// floored. Examples: "7/2" gives 3, "1.5+1" gives 2. Text with no operator, or an
        /// exception, gives 0.
        /// </summary>
        private static int GetCalcString(string text) {

            if (text == null || text == string.Empty) {
                return 0;
            }

            var result = 0;
            if (Int32.TryParse(text, out result)) {
                return result;
            }

            try {
                // 足し算
                if (text.Contains("+")) {

                    var operands    = text.Split('+');
                    float x         = 0;
                    float y         = 0;

                    if (operands.Length > 0 && Single.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x)) {

                    }
                    if (operands.Length > 1 && Single.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y)) {

                    }
                    return Mathf.FloorToInt(x + y);
                }
                // 引き算
                else if (text.Contains("-")) {

                    var operands    = text.Split('-');
                    float x         = 0;
                    float y         = 0;

                    if (operands.Length > 0 && Single.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x)) {

                    }
                    if (operands.Length > 1 && Single.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y)) {

                    }
                    return Mathf.FloorToInt(x - y);
                }
                // 掛け算
                else if (text.Contains("*")) {

                    var operands    = text.Split('*');
                    float x         = 0;
                    float y         = 0;

                    if (operands.Length > 0 && Single.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x)) {

                    }
                    if (operands.Length > 1 && Single.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y)) {

                    }
                    return Mathf.FloorToInt(x * y);
                }
                // 割り算
                else if (text.Contains("/")) {

                    var operands    = text.Split('/');
                    float x         = 0;
                    float y         = 0;

                    if (operands.Length > 0 && Single.TryParse(operands[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x)) {

                    }
                    if (operands.Length > 1 && Single.TryParse(operands[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y)) {

                    }
                    return Mathf.FloorToInt(x / y);
                }
            }
            catch {
                // 計算失敗なので何もしない
            }
            return result;
        }


        // ボックスガチャのprizeのカウント防の辞書
        private Dictionary<int, BoxGachaChunk> GenerateBoxGachaCountDictionary(PaidShop.GachaDetailInfo info) {
            Dictionary<int, BoxGachaChunk> dictionary = new Dictionary<int, BoxGachaChunk>();

            foreach (PaidShop.GachaPrize prize in info.gacha_prize) {
                if (dictionary.ContainsKey(prize.product_id)) {
                    BoxGachaChunk chunk = dictionary[prize.product_id];
                    chunk.cnt++;
                    chunk.prize.stack += prize.stack;
                    dictionary[prize.product_id] = chunk;
                }
                else {
                    BoxGachaChunk chunk = new BoxGachaChunk();
                    chunk.cnt = 1;
                    chunk.prize = prize;
                    dictionary.Add(prize.product_id, chunk);
                }
            }

            return dictionary;
        }

        // ボックスガチャのprizeをカウント分だけ増やしたリストの生成
        private List<PaidShop.GachaPrize> GenerateBoxGachaPrizeList(Dictionary<int, BoxGachaChunk> dictionary) {
            List<PaidShop.GachaPrize> list = new List<PaidShop.GachaPrize>();

            foreach (var pair in dictionary) {
                list.Add(pair.Value.prize);
            }
            return list;
        }

    }
}

/*
 * Static coroutines and helpers that board and leave mounted weapons. BoardingExec looks up the
 * map object, asks the player to confirm and sends the get-into request under a connect dialog. On
 * success it hands the returned seat, weapon id and lifetime to InitBoarding, which switches the
 * weapon, player, shortcuts and camera into boarding mode. DeplaningExec sends the get-out request
 * and then runs the local teardown in Depianing. Every failure path shows the main UI again, and
 * the success path does so inside InitBoarding.
 */
using System;
using System.Collections;

namespace InstallationWeapon
{
	public class InstallationWeaponExec
	{
		public static IEnumerator BoardingExec(int objID)
		{
			WvWObjectElement wvwEle = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindByID(objID);
			// A missing object or an empty first extra attribute ends boarding at once; otherwise
			// that attribute is parsed as the id sent to the server.
			if (wvwEle == null || string.IsNullOrEmpty(wvwEle.addAttr[0]))
			{
				global::UIManager.MainUIVisible = true;
			}
			else
			{
				bool isOk = false;
				// isOk is set by the dialog's callback and read only after the dialog has closed.
				yield return CommonUtilBase.StartCoroutine(InstallationWeaponExec.CheckBoading(delegate(bool res)
				{
					isOk = res;
				}));
				if (!isOk)
				{
					global::UIManager.MainUIVisible = true;
				}
				else
				{
					CommonUtilBase.CreateConnectDialog();
					// Defaults to FAILURE, so the error path is taken if the callback never runs.
					ServerApiResult result = ServerApiResult.FAILURE;
					SeatNo seatNo = SeatNo.NONE;
					int uniqueID = 0;
					int lifeTime = 0;
					yield return InstallationWeaponExec.TransferBoading(delegate(WvWWeapon.WvWWeaponGetIntoResponsePacket response)
					{
						result = response.Result;
						seatNo = response.MobSeatNo;
						uniqueID = response.WvWWeaponId;
						lifeTime = response.LifeTime;
					}, int.Parse(wvwEle.addAttr[0]));
					CommonUtilBase.DeleteConnectDialog();
					if (result != ServerApiResult.SUCCESS)
					{
						yield return CommonUtilBase.StartCoroutine(InstallationWeaponExec.DispBoardingError(result));
						global::UIManager.MainUIVisible = true;
					}
					else if (!InstallationWeaponExec.InitBoarding(seatNo, uniqueID, lifeTime))
					{
						// The server accepted, but no local weapon sits on the returned seat, so
						// the generic boarding message is shown.
						OkWindowExec wnd = OkWindowExec.Create(delegate(bool res)
						{
						}, StringTable.GetStringTable(StringTable.TableData.UI_0559), StringTable.GetStringTable(StringTable.TableData.UI_0559_JP_0598));
						while (wnd)
						{
							yield return null;
						}
						global::UIManager.MainUIVisible = true;
					}
				}
			}
			yield break;
		}

		private static IEnumerator CheckBoading(Action<bool> dst)
		{
			YesNoExec wnd = YesNoExec.Create(delegate(bool res)
			{
				dst(res);
			}, StringTable.GetStringTable(StringTable.TableData.UI_0559_JP_0593), StringTable.GetStringTable(StringTable.TableData.UI_0559_JP_0594));
			wnd.SetHelpBookElement(UiWindowNameEnum.InstallationWeaponExec);
			while (wnd != null)
			{
				yield return null;
			}
			yield break;
		}

		public static bool InitBoarding(SeatNo seatNo, int weaponUniqueID, int weaponLifeTime)
		{
			FieldPlayerController mobBySeatId = SceneManager.mobManager.GetMobBySeatId(seatNo);
			// Returns false only when no mob occupies the seat. The overload below may still
			// decline a mob that is not an InstallationWeaponController, and the caller then sees
			// true.
			if (!mobBySeatId)
			{
				return false;
			}
			InstallationWeaponExec.InitBoarding(mobBySeatId, weaponUniqueID, weaponLifeTime);
			return true;
		}

		public static void InitBoarding(FieldPlayerController weapon, int weaponUniqueID, int weaponLifeTime)
		{
			InstallationWeaponController installationWeaponController = weapon as InstallationWeaponController;
			if (!installationWeaponController)
			{
				global::UIManager.MainUIVisible = true;
				return;
			}
			global::UIManager.MainUIVisible = true;
			// Boarding must run first because it sets weaponInfo, which the shortcut and camera
			// calls below read.
			installationWeaponController.Boarding(weaponUniqueID, weaponLifeTime);
			PlayerController.inst.Boarding(installationWeaponController);
			// Shortcut skills come from the weapon's skill table, filtered to entries whose team
			// equals the player's own team.
			ShortCutManager.m_inst.ChangeBoardingMode(GlobalResources.GLOBAL_RESOURCES.wvwWeaponSkillTableData.FindTableList((int)installationWeaponController.weaponInfo.weaponSkillTableId, (int team) => team == (int)PlayerController.inst.fieldPlayer.teamType, true));
			PlayerCamera.inst.Boarding(installationWeaponController.weaponInfo);
			InstallationWeaponExec.BoardingIconState();
		}

		private static UnityEngine.Coroutine TransferBoading(Action<WvWWeapon.WvWWeaponGetIntoResponsePacket> dst, int objID)
		{
			return NetManager.inst.ExchangePacket<WvWWeapon.WvWWeaponGetIntoResponsePacket>(delegate(WvWWeapon.WvWWeaponGetIntoResponsePacket response)
			{
				dst(response);
			}, new WvWWeapon.WvWWeaponGetIntoRequestPacket(objID));
		}

		private static IEnumerator DispBoardingError(ServerApiResult result)
		{
			string title = string.Empty;
			string msg = string.Empty;
			// A dead own character and a dead NPC both show the same message; any other result
			// gets the generic one.
			if (result != ServerApiResult.MY_CHARACTER_DEAD)
			{
				if (result != ServerApiResult.NPC_DEAD)
				{
					title = StringTable.GetStringTable(StringTable.TableData.UI_0559);
					msg = StringTable.GetStringTable(StringTable.TableData.UI_0559_JP_0598);
				}
				else
				{
					title = StringTable.GetStringTable(StringTable.TableData.UI_0559);
					msg = StringTable.GetStringTable(StringTable.TableData.UI_0559_JP_0596);
				}
			}
			else
			{
				title = StringTable.GetStringTable(StringTable.TableData.UI_0559);
				msg = StringTable.GetStringTable(StringTable.TableData.UI_0559_JP_0596);
			}
			OkWindowExec okwnd = OkWindowExec.Create(delegate(bool res)
			{
			}, title, msg);
			while (okwnd)
			{
				yield return null;
			}
			yield break;
		}

		public static IEnumerator DeplaningExec(Action dst)
		{
			if (dst == null)
			{
				// A null callback is replaced by a no-op so dst can be called unconditionally.
				dst = delegate()
				{
				};
			}
			CommonUtilBase.CreateConnectDialog();
			WvWWeapon.WvWWeaponGetOutResponsePacket response = null;
			yield return InstallationWeaponExec.TransferDeplaning(delegate(WvWWeapon.WvWWeaponGetOutResponsePacket res)
			{
				response = res;
			});
			CommonUtilBase.DeleteConnectDialog();
			// Local deplaning runs once the exchange completes, whatever the response holds.
			InstallationWeaponExec.Depianing();
			dst();
			yield break;
		}

		public static void Depianing()
		{
			global::UIManager.mainMenuActive = true;
			ShortCutManager.m_inst.ChangeDeplaning();
			// The boarded weapon is reset before the player controller and camera leave boarding
			// mode.
			PlayerController.inst.boardingWeapon.Deplaning();
			PlayerController.inst.Deplaning();
			PlayerCamera.inst.Deplaning();
		}

		private static UnityEngine.Coroutine TransferDeplaning(Action<WvWWeapon.WvWWeaponGetOutResponsePacket> dst)
		{
			return NetManager.inst.ExchangePacket<WvWWeapon.WvWWeaponGetOutResponsePacket>(delegate(WvWWeapon.WvWWeaponGetOutResponsePacket response)
			{
				dst(response);
			}, new WvWWeapon.WvWWeaponGetOutRequestPacket());
		}

		/// <summary>
		/// Resets the player, shortcuts, camera and main menu to the unboarded state without
		/// touching a weapon or the server.
		/// </summary>
		public static void InitBoarding()
		{
			PlayerController.inst.Deplaning();
			ShortCutManager.m_inst.ChangeDeplaning();
			PlayerCamera.inst.Deplaning();
			global::UIManager.mainMenuActive = true;
		}

		public static void UpdateBoardingWeaponWhithFieldPlayer(MoveWvWWeaponResponsePacket response, FieldPlayerController crewPlayer)
		{
			FieldPlayerController fieldPlayerBySeatId = SceneManager.fieldPlayerManager.GetFieldPlayerBySeatId((SeatNo)response.mobSeatNumber);
			if (!fieldPlayerBySeatId)
			{
				return;
			}
			// This is ignored when the weapon is an InstallationWeaponController that the local
			// player is boarding.
			fieldPlayerBySeatId.SetPositionImmediate(response.inPos, new UnityEngine.Vector3(response.inRotX, response.inRotY, 0f));
			fieldPlayerBySeatId.ResetAliveTime();
			// Crew snapping applies only to other players; a missing crew or the own character
			// stops here.
			if (!crewPlayer || crewPlayer.isOwnPC)
			{
				return;
			}
			InstallationWeaponController installationWeaponController = fieldPlayerBySeatId as InstallationWeaponController;
			if (!installationWeaponController)
			{
				return;
			}
			// The crew is pinned to the seat bone's position and the weapon's rotation.
			crewPlayer.transform.position = installationWeaponController.seatTrans.position;
			crewPlayer.transform.rotation = installationWeaponController.transform.rotation;
			crewPlayer.ResetAliveTime();
			crewPlayer.IsBoarding = true;
		}

		public static void BoardingIconState()
		{
			global::UIManager.mainMenuActive = false;
			ShortCutManager.m_inst.DispBoardingShortcutChangeButton();
		}
	}
}

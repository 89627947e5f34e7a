/*
 * Field controller for a mounted weapon that a player can board and aim. After InitMob finds the
 * barrel, seat and muzzle bones, server updates place the weapon through SetPositionImmediate
 * until Boarding switches it to local control. While boarded, SetRotate turns the body around its
 * base rotation and tilts the barrel, both clamped by the weapon data. Boarding also opens a
 * countdown panel that updateCommonTask ticks every frame; Deplaning and OnDestroy remove the
 * panel.
 */
using System;
using UGUI;
using UnityEngine;

namespace InstallationWeapon
{
	public class InstallationWeaponController : FieldPlayerController
	{
		private UGUI.DungeonController.CountPanel timeCount;

		public WvWWeaponElement weaponInfo { get; protected set; }

		public Transform gunBarrelTrans
		{
			get
			{
				return this._gunBarrelTrans;
			}
			protected set
			{
				this._gunBarrelTrans = value;
			}
		}

		public Transform seatTrans
		{
			get
			{
				return this._seatTrans;
			}
			protected set
			{
				this._seatTrans = value;
			}
		}

		public Transform muzzleTrans
		{
			get
			{
				return this._muzzleTrans;
			}
			protected set
			{
				this._muzzleTrans = value;
			}
		}

		private Transform _gunBarrelTrans;

		private Transform _seatTrans;

		private Transform _muzzleTrans;

		private Vector3 turningRot = Vector3.zero;

		private Vector3 gunBarrelRot = Vector3.zero;

		private float turningRotY;

		private bool isBoarding;

		private float remainTimeSec;

		private Renderer gunBarrelRenderer;

		private Shader[] gunbarrelDefShader;

		public Vector3 rotate
		{
			get
			{
				// Pitch comes from the barrel and yaw from the body, so the pair describes the
				// whole aim.
				return new Vector3(this.gunBarrelRot.x, base.moveEndRot.y, 0f);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			this.turningRot = Vector3.zero;
			this.gunBarrelRot = Vector3.zero;
			this.deadAnimTime = 0f;
		}

		public override bool InitMob(MobInfoResponsePacket response, Monster inMonster, MobManager mobMane)
		{
			if (!base.InitMob(response, inMonster, mobMane))
			{
				return false;
			}
			this.gunBarrelTrans = this.getBone("Gunbarrel");
			this.seatTrans = this.getBone("Sheet");
			this.muzzleTrans = this.getBone("Muzzle");
			MeshRenderer component = this.gunBarrelTrans.gameObject.GetComponent<MeshRenderer>();
			// Only the first material of the barrel mesh has its shader replaced by one looked up
			// under the same name. When no shader is found, it falls back to the proxy light-probe
			// shader.
			Material material = (component != null) ? component.materials[0] : null;
			if (material != null)
			{
				material.shader = avatargen.shaders.GetShader(material.shader.name);
				if (material.shader == null)
				{
					material.shader = avatargen.shaders.proxyLightProbesColorShader;
				}
			}
			return true;
		}

		public override void SetPositionImmediate(Vector3 mpos, Vector3 mrot)
		{
			// While boarded, incoming positions and rotations are ignored, so the locally steered
			// yaw and barrel pitch are kept.
			if (this.isBoarding)
			{
				return;
			}
			base.moveEndRot.y = mrot.y;
			base.transform.localRotation = Quaternion.Euler(base.moveEndRot);
			this.gunBarrelRot.x = mrot.x;
			if (this._gunBarrelTrans != null)
			{
				this._gunBarrelTrans.localRotation = Quaternion.Euler(this.gunBarrelRot);
			}
			base.transform.position = mpos;
			this.turningRot = mrot;
		}

		public void SetRotate(Vector2 inputVec)
		{
			// The dominant input axis wins. For (0.8, 0.5), 0.64 exceeds 0.25, so the body turns
			// in the positive direction and the barrel is left alone.
			if (inputVec.x * inputVec.x > inputVec.y * inputVec.y)
			{
				this.AddRotate(inputVec.x > 0f);
			}
			else
			{
				this.AddGunBarrelRotate(inputVec.y > 0f);
			}
		}

		private void AddGunBarrelRotate(bool isPlus)
		{
			// The sign is inverted for the barrel: positive input lowers x. At rotateXSpeed 30 and
			// a 0.02 s frame, x changes by 0.6 degrees before clamping.
			this.gunBarrelRot.x += (float)((!isPlus) ? 1 : -1) * ((float)this.weaponInfo.rotateXSpeed * Time.deltaTime);
			this.gunBarrelRot.x = Mathf.Clamp(this.gunBarrelRot.x, (float)this.weaponInfo.rotateXLowerLimit, (float)this.weaponInfo.rotateXUpperLimit);
			this._gunBarrelTrans.localRotation = Quaternion.Euler(this.gunBarrelRot);
		}

		private void AddRotate(bool isPlus)
		{
			this.turningRotY += (float)((!isPlus) ? (-1) : 1) * ((float)this.weaponInfo.rotateYSpeed * Time.deltaTime);
			// The turn is an offset, clamped to the weapon's limits and added to
			// WvWObjectInfo.rot. With rot 90 and limits -45 to 45, the yaw stays between 45 and
			// 135.
			this.turningRotY = Mathf.Clamp(this.turningRotY, (float)this.weaponInfo.rotateYLowerLimit, (float)this.weaponInfo.rotateYUpperLimit);
			base.moveEndRot.y = WvWObjectInfo.rot + this.turningRotY;
			base.transform.localRotation = Quaternion.Euler(base.moveEndRot);
		}

		public void Boarding(int uniqueID, int lifeTime)
		{
			this.weaponInfo = GlobalResources.GLOBAL_RESOURCES.wvwWeaponData.FindUniqueID(uniqueID);
			// An unknown weapon id leaves the weapon unboarded, with no countdown panel.
			if (this.weaponInfo == null)
			{
				return;
			}
			this.timeCount = UIUtil.CreateUI<UGUI.DungeonController.CountPanel>("UGUI/DungeonController/CountPanel", null);
			UIManager.inst.mainUI.RegistEventIcon(EventIconGridType.Room, this.timeCount.gameObject);
			this.remainTimeSec = (float)lifeTime;
			this.TimeCountPanelUpdate();
			this.isBoarding = true;
			base.moveEndRot.y = WvWObjectInfo.rot;
			base.transform.localRotation = Quaternion.Euler(base.moveEndRot);
			base.overheadPanel.UpdateDisplay();
		}

		public void Deplaning()
		{
			this.isBoarding = false;
			this.turningRotY = 0f;
			this.gunBarrelRot = Vector3.zero;
			if (this.timeCount != null)
			{
				UnityEngine.Object.Destroy(this.timeCount.gameObject);
			}
			base.overheadPanel.UpdateDisplay();
		}

		public override void IsInHpBarViewDist(bool isIn)
		{
			// The HP bar is kept hidden while boarded, whatever the distance.
			base.IsInHpBarViewDist(!this.isBoarding && isIn);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (this.timeCount != null)
			{
				UnityEngine.Object.Destroy(this.timeCount.gameObject);
			}
			UIManager.mainMenuActive = true;
			// Replaces the field player's alpha callback with a no-op.
			base.fieldPlayer.UpdateAlphaTask = delegate(float alpha, Shader shader)
			{
			};
		}

		protected override void updateCommonTask()
		{
			base.updateCommonTask();
			// Unscaled time keeps the countdown running regardless of Time.timeScale.
			this.remainTimeSec -= Time.unscaledDeltaTime;
			this.TimeCountPanelUpdate();
		}

		private void TimeCountPanelUpdate()
		{
			if (this.timeCount)
			{
				// The cast truncates, so 59.7 seconds left is shown as 59.
				this.timeCount.countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)this.remainTimeSec, false).ToString();
			}
		}
	}
}

/*
 * Shows a player avatar as a preview model. DisplayStart copies the given appearance into ava,
 * corrects the weapon pair, and starts a coroutine that loads the equipment and binds billboard
 * children to the preview camera. While that load runs the object reports isLoading. A
 * DestroyRequest made during the load only detaches and moves the model, and Update performs the
 * actual destroy once the load has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AvatarPreviewPlayer : FieldPlayerController
{
    /// <summary>
    /// Set by DestroyRequest; Update acts on it only after loading has finished, so the destroy
    /// waits for a running load to complete.
    /// </summary>
    bool m_destroyReq = false;
    Camera previewCamera;


    /// <summary>
    /// True when no load is running; DisplayStart clears it and the end of Display sets it again.
    /// </summary>
    bool m_loadEnd = true;
    public bool isLoading
    {
        get
        {
            return !m_loadEnd;
        }
    }

    //On Create
    protected override void Start ()
    {
        //not play Anything
    }
    protected virtual void Update()
    {
        if (m_loadEnd)
        {
            if(m_destroyReq)
            {
                Destroy(gameObject);
            }
        }
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// PreviewModelを削除
    /// 次フレームで消える
    /// </summary>
    public virtual void DestroyRequest()
    {
        transform.parent = null;
        // Detaching the model and moving it far away keeps it out of the preview during the frames
        // before Update destroys it.
        transform.localPosition = new Vector3(10000, -10000, -10000);
        m_destroyReq = true;
    }

    public virtual void DisplayStart(AvatarDisplay _avatar , Camera previewCamera)
    {
        // Marks a load as running, so isLoading is true and any destroy request is held until
        // Display finishes.
        m_loadEnd = false;

        SetupAvatarParam(_avatar);
        CommonUtil.StartCoroutine(Display(_avatar));

        // Display reads this field only after the equipment load it waits on, when it hands the
        // camera to the billboard objects.
        this.previewCamera = previewCamera;
    }



    IEnumerator Display(AvatarDisplay _avatar)
    {
        AvatarUtil.GraphicsQualityType graphicQuality = AvatarUtil.GraphicsQualityType.DEFAULT;
        // In development builds the local player's graphics quality is used instead of this
        // object's own setting.
        if ( GameSystem.DevelopFlag) graphicQuality = PlayerController.inst.UsingGraphicsQuality;
        else graphicQuality = this.UsingGraphicsQuality;

        // The ids come from ava, which SetupAvatarParam filled from the argument before this
        // coroutine started, so the right weapon may already have been replaced by the default.
        yield return CommonUtil.StartCoroutine(AvatarUtil.SetAvatarTask(this,
                                                                        ava.head_id_org,
                                                                        ava.tops_id_org,
                                                                        ava.bottoms_id_org,
                                                                        ava.rightweapon_id_org,
                                                                        ava.leftweapon_id_org,
                                                                        ava.acce1_id_org,
                                                                        ava.acce2_id_org,
                                                                        ava.acce3_id_org,
                                                                        ava.acce4_id_org,
                                                                        0,
                                                                        0,
                                                                        graphicQuality,
                                                                        true));


        // Unity's overloaded equality makes a destroyed component compare equal to null, so the
        // rest is skipped if the preview was destroyed while the equipment loaded.
        if (this == null) yield break;

        //常時アニメーションする
        SkinnedMeshRenderer renderaer = gameObject.GetComponentInChildren< SkinnedMeshRenderer>();
        if(renderaer != null)
        {
            // Only the first skinned renderer found is changed; with this set it keeps animating
            // even when Unity judges it to be off screen.
            renderaer.updateWhenOffscreen = true;
        }
        SetBillBoardCamera(previewCamera);

        m_loadEnd = true;
    }

    void SetupAvatarParam(AvatarDisplay _avatar)
    {      
        // ava is created on first use and then overwritten with the given appearance.
        if (ava == null) ava = AvatarDisplay.CreateNull();

        ava.set(_avatar);

        CheckAvatarParam();
    }

    public void SetupEmotionEffectRandomValue()
    {
        // Random.Range with int bounds excludes the maximum, so the value lies between 0 and
        // int.MaxValue - 1.
        emotion_effect_random_value = UnityEngine.Random.Range(0, int.MaxValue);
    }

    void CheckAvatarParam()
    {

        // Only a set left weapon needs checking. The pair is kept when the right weapon is missing
        // from item data or is dual-equip, or when it is two-handed and the left item exists.
        // Every other case replaces the right weapon with the default, for example a one-handed
        // right weapon paired with any left weapon.
        if (ava.leftweapon_id_org > 0)
        {
            var   rightWeaponEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.rightweapon_id_org) as ItemElement;
            var leftWeaponEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.leftweapon_id_org) as ItemElement;

            //両手装備はNULL
            if (rightWeaponEle == null || rightWeaponEle.dualEquip == true) return;

            if(rightWeaponEle.isTwoHandWeapon == true && leftWeaponEle != null)
            {
                return;
            }

            if ( leftWeaponEle == null || ( rightWeaponEle.isTwoHandWeapon == false || leftWeaponEle.ItemSubKindId != rightWeaponEle.ItemSubKindId))
            {
                ava.rightweapon_id_org = GameConstants.DEFAULT_RIGHT_WEAPON_NO;
            }
        }
    }

    /// <summary>
    /// アバターに入っているBillBoardObjectのカメラをPreviewカメラにする
    /// uGUIと3D座標にあるボタンを被らせて表示する対策
    /// </summary>
    public void SetBillBoardCamera(Camera previewCamera)
    {
        // GetComponentsInChildren is called without includeInactive, so billboards on inactive
        // children keep their old camera.
        BillBoardObject[] billBoardObjs = gameObject.GetComponentsInChildren< BillBoardObject>();
        for(int i = 0 ; i < billBoardObjs.Length ; i ++)
        {
            billBoardObjs[i].TargetCamera = previewCamera;
        }
    }
}

/*
 * Moves fog colour, fog start and end distance, and ambient light from the current RenderSettings
 * toward each entry of renderSetting in turn. For the active entry, a per-second rate is stored in
 * secondsChangeVar, and FixedUpdate adds the rate times the step each tick. When cntTimer reaches
 * the entry's time, the exact target is written and the next rates are computed from the values
 * current at that moment. nowSelect, cntTimer and secondsChangeVar are the shared state, and
 * SetChangeRenderSettings can jump to any point of the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 各シーンで使用するフォグなどを時間によって変更する
/// </summary>
public class SceneRenderChangeSettings : MonoBehaviour
{
    [Serializable]
    public class ChangeRenderSettings
    {
        public Color fogColor;
        public float fogStartDistance;
        public float fogEndDistance;
        public Color ambientLight;
        /// <summary>
        /// Seconds taken to reach this entry from the previous values; in secondsChangeVar the same
        /// field holds the duration of the active step.
        /// </summary>
        public float changeTime;    // 枚数秒変化させるか
    }

    // ループするかしないか
    public bool isLoop = false;

    // 1秒辺りの変更量
    public ChangeRenderSettings secondsChangeVar;

    // 変更リスト
    public List<ChangeRenderSettings> renderSetting;

    // 時間カウント用変数
    public float cntTimer = 0.0f;
    public int nowSelect;

    /// <summary>
    /// 読み込み時に呼ばれる
    /// </summary>
    void Awake()
    {
        // Discards any serialized index, so the sequence starts at entry 0 unless
        // SetChangeRenderSettings moves it.
        nowSelect = 0;
    }

    /// <summary>
    /// 読み込み時に呼ばれる
    /// </summary>
    void Start()
    {
        // Start replaces secondsChangeVar and resets cntTimer, so a SetChangeRenderSettings call
        // made before Start loses the shortened duration it set.
        secondsChangeVar = new ChangeRenderSettings();
        if (renderSetting.Count <= nowSelect)
        {
            return;
        }
        // The rate is the difference divided by the duration: fog end at 100 with a target of 200
        // over 5 seconds gives 20 per second.
        secondsChangeVar.fogColor = (renderSetting[nowSelect].fogColor - RenderSettings.fogColor) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.fogStartDistance = (renderSetting[nowSelect].fogStartDistance - RenderSettings.fogStartDistance) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.fogEndDistance = (renderSetting[nowSelect].fogEndDistance - RenderSettings.fogEndDistance) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.ambientLight = (renderSetting[nowSelect].ambientLight - RenderSettings.ambientLight) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.changeTime = renderSetting[nowSelect].changeTime;
        cntTimer = 0.0f;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void FixedUpdate()
    {
        // リストがなければ処理を返す
        if (renderSetting.Count <= nowSelect)
        {
            // Reached once the list has finished without looping, which leaves the last target in
            // place.
            return;
        }

        // カウントを足す
        cntTimer += Time.deltaTime;

        // 固定処理を足す
        AddRenderSetting(secondsChangeVar);

        // カウントが超えたらレンダー設定を変えて次へ
        if (secondsChangeVar.changeTime <= cntTimer)
        {
            // 終了時の値にする
            SetRenderSetting(renderSetting[nowSelect]);

            // 次へ
            nowSelect++;

            // Past the end, looping restarts at entry 0 with rates computed from the last target.
            // Otherwise nowSelect stays at Count and later ticks do nothing.
            if (renderSetting.Count <= nowSelect)
            {
                // ループするなら
                if (isLoop)
                {
                    // 最初からにする
                    nowSelect = 0;

                    // 変化量
                    secondsChangeVar.fogColor = (renderSetting[nowSelect].fogColor - RenderSettings.fogColor) / renderSetting[nowSelect].changeTime;
                    secondsChangeVar.fogStartDistance = (renderSetting[nowSelect].fogStartDistance - RenderSettings.fogStartDistance) / renderSetting[nowSelect].changeTime;
                    secondsChangeVar.fogEndDistance = (renderSetting[nowSelect].fogEndDistance - RenderSettings.fogEndDistance) / renderSetting[nowSelect].changeTime;
                    secondsChangeVar.ambientLight = (renderSetting[nowSelect].ambientLight - RenderSettings.ambientLight) / renderSetting[nowSelect].changeTime;
                    secondsChangeVar.changeTime = renderSetting[nowSelect].changeTime;
                    cntTimer = 0.0f;

                }
            }
            else
            {
                // データが残っているなら変化量算出
                secondsChangeVar.fogColor = (renderSetting[nowSelect].fogColor - RenderSettings.fogColor) / renderSetting[nowSelect].changeTime;
                secondsChangeVar.fogStartDistance = (renderSetting[nowSelect].fogStartDistance - RenderSettings.fogStartDistance) / renderSetting[nowSelect].changeTime;
                secondsChangeVar.fogEndDistance = (renderSetting[nowSelect].fogEndDistance - RenderSettings.fogEndDistance) / renderSetting[nowSelect].changeTime;
                secondsChangeVar.ambientLight = (renderSetting[nowSelect].ambientLight - RenderSettings.ambientLight) / renderSetting[nowSelect].changeTime;
                secondsChangeVar.changeTime = renderSetting[nowSelect].changeTime;
                cntTimer = 0.0f;
            }
        }
    }

    /// <summary>
    /// レンダー設定の直接変更
    /// </summary>
    void SetRenderSetting(ChangeRenderSettings setting)
    {
        // Snaps to the target, correcting whatever the stepped additions overshot or undershot.
        RenderSettings.fogColor = setting.fogColor;
        RenderSettings.fogStartDistance = setting.fogStartDistance;
        RenderSettings.fogEndDistance = setting.fogEndDistance;
        RenderSettings.ambientLight = setting.ambientLight;
    }

    /// <summary>
    /// レンダー設定を加算変更
    /// </summary>
    void AddRenderSetting(ChangeRenderSettings setting)
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so at 20 per second with a
        // 0.02 second step, fog end grows by 0.4 per tick.
        RenderSettings.fogColor += setting.fogColor * Time.deltaTime;
        RenderSettings.fogStartDistance += setting.fogStartDistance * Time.deltaTime;
        RenderSettings.fogEndDistance += setting.fogEndDistance * Time.deltaTime;
        RenderSettings.ambientLight += setting.ambientLight * Time.deltaTime;
    }

    /// <summary>
    /// 変更処理の開始時間設定
    /// </summary>
    public void SetChangeRenderSettings(float totalTime)
    {
        int cntID = 0;
        float cntTotalTime = 0.0f;

        // 変化時間が現在の時間と同じなら
        cntID = 0;
        // Adds up durations until the running total covers totalTime. With durations 4 and 6 and a
        // totalTime of 7, it stops at entry 1 with a total of 10.
        for (; cntID < renderSetting.Count; ++cntID)
        {
            // 変化する合計時間
            cntTotalTime += renderSetting[cntID].changeTime;

            // 変化時間が現在の時間と同じなら
            if (totalTime <= cntTotalTime)
            {
                break;
            }
        }

        // 上手くいかない場合は最後のにする
        if (cntID >= renderSetting.Count)
        {
            // A time past the whole sequence selects the last entry; the list must hold at least
            // one entry for this index to be valid.
            cntID--;
        }

        // ここへ飛んで
        nowSelect = cntID;

        // 飛んでる途中の値へ変える
        if (nowSelect > 0)
        {
            // Only from entry 1 onward. For entry 0 the current values are kept, and the rates
            // below still reach entry 0 by the end time.
            var from = renderSetting[nowSelect - 1];
            var to = renderSetting[nowSelect];
            // Fraction of the selected step already elapsed: 1 - (10 - 7) / 6 = 0.5, halfway
            // between entries 0 and 1. Lerp clamps the fraction to the range 0 to 1.
            var rate = 1.0f - (cntTotalTime - totalTime) / to.changeTime;
            RenderSettings.fogColor = Color.Lerp(from.fogColor, to.fogColor, rate);
            RenderSettings.fogStartDistance = Mathf.Lerp(from.fogStartDistance, to.fogStartDistance, rate);
            RenderSettings.fogEndDistance = Mathf.Lerp(from.fogEndDistance, to.fogEndDistance, rate);
            RenderSettings.ambientLight = Color.Lerp(from.ambientLight, to.ambientLight, rate);
        }

        // 終了時間
        var endTime = cntTotalTime - totalTime;

        // 変化量
        secondsChangeVar.fogColor = (renderSetting[nowSelect].fogColor - RenderSettings.fogColor) / endTime;
        secondsChangeVar.fogStartDistance = (renderSetting[nowSelect].fogStartDistance - RenderSettings.fogStartDistance) / endTime;
        secondsChangeVar.fogEndDistance = (renderSetting[nowSelect].fogEndDistance - RenderSettings.fogEndDistance) / endTime;
        secondsChangeVar.ambientLight = (renderSetting[nowSelect].ambientLight - RenderSettings.ambientLight) / endTime;
        // The remaining 10 - 7 = 3 seconds become the step duration, and cntTimer restarts so that
        // FixedUpdate finishes the step on time.
        secondsChangeVar.changeTime = endTime;
        cntTimer = 0.0f;
    }
}

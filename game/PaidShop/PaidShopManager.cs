/*
 * The paid shop (gems, gachas, packs): Create opens its window on a category — and on one gacha
 * when gachaId is given (null or 0: none) — and the manager ends when the window is closed, handing the result
 * (BACK) to dst. Purchases go through the billing service, which answers unpaid here.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PaidShop
{
    public class PaidShopManager : MonoBehaviour
    {
        const string WINDOW_PATH = "ui/PaidShop/PaidShopWindow";

        public PaidShopCategory category { get; private set; }
        public int gachaId { get; private set; }

        Action<GameConstants.WindowResult> m_Result;

        public static PaidShopManager Create(Action<GameConstants.WindowResult> result, PaidShopCategory category, int? gachaId = 0)
        {
            PaidShopManager manager = new GameObject("PaidShopManager").AddComponent<PaidShopManager>();
            manager.m_Result = result;
            manager.category = category;
            manager.gachaId = gachaId ?? 0;
            return manager;
        }

        IEnumerator Start()
        {
            UIManager.MainUIVisible = false;
            GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, WINDOW_PATH).GetComponent<PaidShopWindow>().gameObject;
            while (window != null)
            {
                yield return null;
            }
            UIManager.MainUIVisible = true;
            if (m_Result != null)
            {
                m_Result(GameConstants.WindowResult.BACK);
            }
            Destroy(gameObject);
        }
    }
}

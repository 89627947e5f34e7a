/*
 * Short notice shown over the field (item gains, system messages). ShowText puts a line of text
 * on the Notify layer, where it stays kDisplayTime seconds and then fades out. A notice with
 * wait set waits its turn behind the one shown; one without replaces it at once.
 * ShowGainItemWindow shows the name and count of a gained item (a pet for isPet) the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class InformTextWindow : UIPanel
    {
        public const string ResourcePath = "UGUI/InformTextWindow";
        public const float kDisplayTime = 2.0f;
        public const float kFadeTime = 0.25f;

        private class Notice
        {
            public string text;
            public Color color;
        }

        [SerializeField]
        private Text _text;

        private static InformTextWindow _current;
        private static readonly Queue<Notice> _waiting = new Queue<Notice>();

        public static void ShowText(string text, bool wait)
        {
            ShowText(text, wait, Color.white);
        }

        public static void ShowText(string text, bool wait, Color color)
        {
            Notice notice = new Notice { text = text, color = color };
            if (_current != null && wait)
            {
                _waiting.Enqueue(notice);
                return;
            }
            if (_current != null)
            {
                Destroy(_current.gameObject);
            }
            Show(notice);
        }

        public static void ShowGainItemWindow(ItemElement item, int amount, bool isPet = false)
        {
            string text = item.jpName + (isPet ? string.Empty : " x" + amount.ToString());
            ShowText(text, true, Color.white);
        }

        private static void Show(Notice notice)
        {
            _current = UIUtil.CreatePanelUI<InformTextWindow>(ResourcePath, CanvasManager.Layer.Notify);
            _current._text.text = UIUtil.GetModifiedMessage(notice.text);
            _current._text.color = notice.color;
            _current.StartCoroutine(_current.DisplayTask());
        }

        private IEnumerator DisplayTask()
        {
            yield return UIUtil.Display(this.gameObject, kFadeTime);
            yield return new WaitForSeconds(kDisplayTime);
            yield return UIUtil.Hide(this.gameObject, kFadeTime);
            Destroy(this.gameObject);
        }

        private void OnDestroy()
        {
            if (_current != this)
            {
                return;
            }
            _current = null;
            if (_waiting.Count > 0)
            {
                Show(_waiting.Dequeue());
            }
        }
    }
}

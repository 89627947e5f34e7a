/*
 * The count panel of a PvP battle (tower attack, official PvP): the count, and the red and blue
 * sides' result labels (e.g. the guild that holds the fort).
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI.DungeonController
{
    public class PvpCountPanel : MonoBehaviour
    {
        [SerializeField]
        Text _countLabel;
        [SerializeField]
        Text _redResultCountLabel;
        [SerializeField]
        Text _blueResultCountLabel;

        public Text countLabel { get { return _countLabel; } }
        public Text redResultCountLabel { get { return _redResultCountLabel; } }
        public Text blueResultCountLabel { get { return _blueResultCountLabel; } }
    }
}

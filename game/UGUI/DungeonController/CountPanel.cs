/*
 * Holds the count text label assigned in the editor and exposes it read-only.
 */
using UnityEngine;
using UGUI.DungeonController;

namespace UGUI.DungeonController
{
    public class CountPanel : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.UI.Text _countLabel;

        public UnityEngine.UI.Text countLabel
        {
            get { return _countLabel; }
        }
    }
}

/*
 * A Unity UI image that draws one sprite of an NGUI atlas, chosen by atlas and sprite name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class AtlasImage : Image
    {
        [SerializeField]
        private UIAtlas _atlas;
        [SerializeField]
        private string _spriteName = string.Empty;

        public UIAtlas atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        public string spriteName
        {
            get { return _spriteName; }
            set { _spriteName = value ?? string.Empty; }
        }
    }
}

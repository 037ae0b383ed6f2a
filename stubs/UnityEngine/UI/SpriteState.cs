// Stand-in for UnityEngine.UI.SpriteState: the sprites a Selectable swaps to in its states.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }
}

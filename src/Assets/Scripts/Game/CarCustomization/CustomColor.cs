using UnityEngine;

namespace Assets.Scripts.Game.CarCustomization
{
    /// <summary>
    /// Customization element that carries a single color value.
    /// </summary>
    public class CustomColor : CustomizeElement
    {
        public Color Color;
    }
}

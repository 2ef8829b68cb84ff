/*
 * Reflection and ambient parameters, with defaults of black ambient color, 0.5 reflection and 1.0
 * ambient.
 */
using UnityEngine;

namespace Assets.Scripts.Game.CarCustomization
{

  public class ReflectionSettings 
    {
        public Color AmbientColor = Color.black;
        public float ReflectionAmount = 0.5f;
        public float AmbientAmount = 1.0f;
    }
}

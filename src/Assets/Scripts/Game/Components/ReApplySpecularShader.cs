/*
 * Each time the object is enabled, replaces its Renderer's material shader with the one CarBuilder
 * stores under the given name, and skips this when CarBuilder is null.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    public class ReApplySpecularShader : MonoBehaviour
    {
        private void OnEnable()
        {
            if (GameController.CarBuilder != null)
            {
				Renderer rendererCar = GetComponent<Renderer>();
                rendererCar.material.shader = GameController.CarBuilder.CarShaders["SyviVel/CarSpecular"];
            }
        }
    }
}

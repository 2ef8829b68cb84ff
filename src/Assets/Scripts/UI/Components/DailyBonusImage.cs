/*
 * Tags a daily-bonus image with the day that shows it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class DailyBonusImage : MonoBehaviour
    {
        public int Day;
    }
}

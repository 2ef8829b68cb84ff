/*
 * Window holding a title text reference; its CreateWindow override is empty and does not call the
 * base setup.
 */
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class SecondWindow : BaseWindow
    {
        [SerializeField]
        private Text title;


        public override void CreateWindow()
        {
        }
    }
}

/*
 * Empty base type for data handed to windows through SetData and UpdateData.
 */
using UnityEngine;

namespace Assets.Scripts.UI.WindowManager
{
    public class BaseWindowData
    {
        
    }
}

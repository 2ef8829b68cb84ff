/*
 * A window with no members of its own; all behaviour comes from BaseWindow.
 */
using UnityEngine;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows
{
	public class UnitCustomizeWindow : BaseWindow
	{
	}
}

/*
 * Plain record that ties a level to an integer viewDiscount and a float applyDiscount.
 */
using Assets.Scripts.Game.UserResources;
using UnityEngine;

public class LocationDiscount
{
    public int                                 level;
    public int                          viewDiscount;
    public float                        applyDiscount;
}

/*
 * Arguments for a new-car window: progress counts, fill, award, and callbacks for the normal and
 * video rewards.
 */
using System;
using Assets.Scripts.Game.Configs.Collections;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows.WindowData {
    public class NewCarData : BaseWindowData {
        public int count;
        public int maxCount;
        public float fill;
        public AwardItem award;

        public Action GetReward;
        public Action GetVideoReward;
    }
}

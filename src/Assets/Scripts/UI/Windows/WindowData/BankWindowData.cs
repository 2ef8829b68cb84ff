/*
 * Read-only arguments for the bank window: the resource type to show and an optional entity
 * string. The one-argument constructor sets that string to empty, so BucksEntity is never null
 * after it.
 */
using System;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.Game.Logic.Quests.Quests;

namespace Assets.Scripts.UI.Windows.WindowData {
    public class BankWindowData : BaseWindowData {
        private readonly TypeResources type;
        private readonly string bucksEntity;
        public BankWindowData(TypeResources type) {
            this.type = type;
            bucksEntity = string.Empty;
        }

        public BankWindowData(TypeResources type, string bucksEntity) {
            this.type = type;
            this.bucksEntity = bucksEntity;
        }

        public TypeResources Type {
            get { return type; }
        }

        public string BucksEntity {
            get {
                return bucksEntity;
            }
        }
    }
}

/*
 * A worker that produces a resource each time its billing time is reached. InitUnit registers it
 * with the produce controller and schedules its first event. Update checks whether production is
 * due. It then computes the amount through the unit-boost power-up, and in auto mode through the
 * unit's modifier as well. It adds the resource only in non-auto mode, reports the amount to
 * quests, optionally emits a visual, and sets the next billing time. UpdateByTime runs Update in
 * auto mode and adds the result to the static backgroundProduceCount. Destroy unregisters the
 * unit.
 */
namespace Assets.Scripts.Game.Logic
{
    using System.Collections.Generic;
    using Assets.Scripts.Game.Configs;
    using Assets.Scripts.Game.Logic.PowerUps;
    using Assets.Scripts.Game.UI.Emitter;
    using Assets.Scripts.Game.UserData;
    using UnityEngine;

    public class Unit : IAutoProducer
    {
        public int ID;
        public UnitGradableData GradableData;

        private Vector3 emitterPosition;
        private UnitsData unitsData;
        private List<OneCustomResourceDropUnitParams> drops;
        private UnitBoostPowerUp unitBoostPowerUp;

        // Бонус приходящий за время уже закрытой игры (который считается один раз при входе в игру)
        public static int backgroundProduceCount;
       
        public int workplaceID { get; private set; }
        public bool IsHired { get; set; }

        public OneUnitData UnitData
        {
            get
            {
                return this.GradableData.UnitData;
            }
        }

        public OneUnitParams UnitParam
        {
            get
            {
                return this.GradableData.UnitParam;
            }
        }

        public bool isSalatyDelay
        {
            get;
            private set;
        }

        /// <summary> Инициализация </summary>
        public void InitUnit(UnitGradableData data, bool isLoad)
        {
            // GradableData must be set first, because UnitData and UnitParam read through it.
            this.GradableData = data;
            this.ID = data.ID;
            this.unitBoostPowerUp = (UnitBoostPowerUp)GameController.PowerUpsController.GetPowerUpByType(PowerUps.PowerUpType.UnitBoost);
            this.workplaceID = data.UnitData.workplaceID;
            this.unitsData = GameController.UserData.unitsData;
            GameController.produceController.RegisterProducer(this);
            // The first event uses the saved billing time, which may already be in the past.
            GameController.produceController.AddEvent(this, this.GradableData.UnitData.currentBillingTime);
            this.InitGradeParams();
        }

        /// <summary> Улучшить юнита </summary>
        public void Upgrade()
        {
            // Raises both saved grades, then rebuilds the grade parameters from them.
            this.unitsData.UpgradeResoursProduces(this.ID);
            this.unitsData.UpgradeBillingTime(this.ID);
            this.InitGradeParams();
        }

        private void InitGradeParams()
        {
            this.GradableData.InitGradeParams();
            this.IsHired = this.UnitData.IsHired;
            // Drops are refreshed only for units with custom drops configured. Otherwise the field
            // is left as it was.
            if (this.UnitParam.customResourceUnitDrops != null)
            {
                this.drops = this.UnitParam.customResourceUnitDrops.GetValueByGrade(this.UnitData.resourceLevel, this.drops, true);
            }
            
        }

        public int ResourceProduceCount
        {
            get
            {
                return this.GradableData.producedResource.GetValue();
            }
        }

        public int ResourceProduceTime
        {
            get
            {
                return this.GradableData.billingTime.GetValue();
            }
        }

        // Обновить состояние
        public int Update(int currentTime, bool autoProduce = false, bool isEmit = true)
        {
            // Returns the amount produced on this call, or 0 when the unit is not hired or not yet
            // due. In auto mode the amount is scaled before use. For example, 10 with a multiplier
            // of 1.5 and an incrementer of 2 gives 17, and the resource is not added here. Only
            // auto mode schedules the next event.
            if (this.IsHired)
            {
                // Анимация должна быть до попадания в условие, потому что она должна запускаться каждый раз
                GameController.UnitController.PlayWorkPlaceAnimation(this);

                int increment = 0;

                if (this.UnitData.currentBillingTime <= currentTime)
                {
                    this.isSalatyDelay = false;

                    increment = this.unitBoostPowerUp.ProcessIncrement(this.GradableData.producedResource.GetValue());

                    if (autoProduce)
                    {
                        increment = (int)(increment * this.UnitParam.produceModifier.multiplier + this.UnitParam.produceModifier.incrementer);
                    }

                    if (!autoProduce)
                    {
                        GameController.ResourceController.AddResource(this.UnitParam.BaseProduceResource.type, increment);
                    }

                    object[] o = new object[] { true, increment };
                    GameController.QuestController.CheckQuest(Quests.QuestTrigger.Resource, o);

                    if (isEmit)
                    {
                        GameController.EmitterController.Emit(EmitterType.Detail, increment, this.EmitterPosition, false);
                    }

                    // The next due time counts from currentTime, not from the previous due time,
                    // so missed intervals are not made up. With an interval of 60 and a due time
                    // of 100, a call at 250 produces once and the next due time is 310.
                    this.UnitData.currentBillingTime = currentTime + this.GradableData.billingTime.GetValue();
                    if (autoProduce)
                    {
                        GameController.produceController.AddEvent(this, this.UnitData.currentBillingTime);
                    }
                }

                // Custom drops are rolled on every call while hired, even when production is not
                // due.
                this.UpdateCustomDrop();
                this.UnitData.isDataChanged = true;

                return increment;
            }
            else
            {
                return 0;
            }
        }

        private void UpdateCustomDrop()
        {
            if (this.drops != null)
            {
                for (int i = 0; i < this.drops.Count; i++)
                {
                    OneCustomResourceDropUnitParams drop = this.drops[i];
                    if (drop.TryDropCustomResource())
                    {
                        GameController.Inventory.AddItem(drop.ID, drop.type);
                    }
                }
            }
        }

        // Обновление состояния, которое считается относительно другой точки
        public void UpdateByTime(double time)
        {
            // Convert.ToInt32 rounds the time to the nearest integer, and one call produces at
            // most one increment.
            backgroundProduceCount += this.Update(System.Convert.ToInt32(time), true, false);
        }

        public void AddEvents()
        {
            // A missing billing time, zero or less, is set to one full interval from now before
            // scheduling.
            if (this.UnitData.currentBillingTime <= 0)
            {
                this.UnitData.currentBillingTime = GameController.CurrentUnixTime + this.GradableData.billingTime.GetValue();
            }

            GameController.produceController.AddEvent(this, this.UnitData.currentBillingTime);
        }

        public Vector3 EmitterPosition
        {
            get
            {
                return this.emitterPosition;
            }

            set
            {
                this.emitterPosition = value;
            }
        }
        
        /// <summary>
        /// True only when the producedResource grade allows another level and every lock on the
        /// next grade is unlocked.
        /// </summary>
        public bool IsCanGrade()
        {
            if (!this.GradableData.producedResource.IsCanGradeFromLevel())
            {
                return false;
            }

            OneParamGrade grade = this.UnitParam.producedResource.GetByGradeLevel(this.UnitData.resourceLevel + 1);
            bool isAccess = GameController.GradeController.IsUnlockAll(grade.locks);

            return isAccess;
        }

        public void Destroy()
        {
            this.GradableData.Destroy();
            // Unregistering stops the produce controller from calling Update on a destroyed unit.
            GameController.produceController.UnregisterProducer(this);
        }
    }
}

/*
 * Saves a set of user-data sections to Unity PlayerPrefs, with one key for each field marked
 * PlayerPrefsSerialize; the constructor finds these fields by reflection. InitContainer loads
 * every key, stamps a fresh save with the current version or runs Migrate on an older one, writes
 * everything back and then counts the run. Primitive fields are stored directly, while IUserData
 * sections are stored as JSON, and SaveChangedData rewrites only the sections whose NeedSave
 * reports true. ReloadUserData takes a whole-container JSON string, writes it through PlayerPrefs
 * and reloads this instance from there. WorkplacesData shows the IUserData contract: a dirty flag
 * set on change and cleared by MarkAsSaved.
 */
namespace Assets.Scripts.Game.UserData {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Craft;
    using Grades;
    using LitJson;
    using Logic;
    using PushData;
    using Quest;
    using UnityEngine;
    using Configs;
    using Configs.Craft;

    public class UserDataContainer {
        
        /// <summary>
        /// Being const, this is static, so the reflection over fields marked PlayerPrefsSerialize
        /// never picks it up. Migrate sets version to this value after its steps, so a new data
        /// version needs a matching step there.
        /// </summary>
        [JsonIgnore]
        public const int CURRENT_DATA_VERSION = 4;
        /// <summary>
        /// Raised at the end of ReloadUserData, after the fields have been reloaded from
        /// PlayerPrefs. It has no PlayerPrefsSerialize attribute, so it is never persisted.
        /// </summary>
        [JsonIgnore]
        public System.Action OnReloadUserData;

        /// <summary>
        /// Read with PlayerPrefs.GetInt, which gives 0 when the key is absent, and InitContainer
        /// treats that 0 as a brand-new save.
        /// </summary>
        [PlayerPrefsSerialize(Name = "version")]
        public int                                    version;

        [PlayerPrefsSerialize(Name = "generalData")]
        public GeneralData generalData;

        [PlayerPrefsSerialize(Name = "playerData")]
        public PlayerData                             playerData;

        [PlayerPrefsSerialize(Name = "socialData")]
        public SocialData socialData;

        [PlayerPrefsSerialize(Name = "purchaseData")]
        public PurchaseData purchaseData;

        [PlayerPrefsSerialize(Name = "recordsData")]
        public RecordsData                            recordsData;

        [PlayerPrefsSerialize(Name = "soundData")]
        public SoundData soundData;

        [PlayerPrefsSerialize(Name = "rateData")]
        public RateData                               rateData;

        [PlayerPrefsSerialize(Name = "inventoryData")]
        public InventoryData                          inventoryData;

        [PlayerPrefsSerialize(Name = "unitsData")]
        public UnitsData                              unitsData;

        [PlayerPrefsSerialize(Name = "powerUps")]
        public PowerUpsUserData         powerUpsData;

        [PlayerPrefsSerialize(Name = "craftData")]
        public CraftData                              craftData;

        [PlayerPrefsSerialize(Name = "carCraftData")]
        public CarCraftData                           carCraftData;

        [PlayerPrefsSerialize(Name = "locationData")]
        public LocationData                           locationData;

        [PlayerPrefsSerialize(Name = "carShop")]
        public CarsShopData                           carShop;

        [PlayerPrefsSerialize(Name = "decor")]
        public DecorData  decor;

        [PlayerPrefsSerialize(Name = "quest")]
        public QuestData                              questData;

        [PlayerPrefsSerialize(Name = "managers")]
        public ManagersData managers;

        [PlayerPrefsSerialize(Name = "carCustomization")]
        public CarCustomizationData carCustomization;

        [PlayerPrefsSerialize(Name = "offers")]
        public OffersData offersData;

        [PlayerPrefsSerialize(Name = "tutorial")]
        public TutorialData tutorialData;

        [PlayerPrefsSerialize(Name = "collections")]
        public CollectionsData collections;

        [PlayerPrefsSerialize(Name = "notifications")]
        public NotificationsData notifications;
        
        [PlayerPrefsSerialize(Name = "assetsData")]
        public LoadingAssetsData assetsData;

        [PlayerPrefsSerialize(Name = "dailyBonusData")]
        public DailyBonusData dailybonusData;

        [PlayerPrefsSerialize(Name = "energyVideoData")]
        public EnergyVideoData energyVideoData;

        [PlayerPrefsSerialize(Name = "freeActivityData")]
        public FreeActivitiesData freeActivityData;

        /// <summary>
        /// These two lists run in parallel: names[i] is the PlayerPrefs key for fields[i]. Both are
        /// built once in the constructor and shared by LoadData, SaveData and SafeClearSave.
        /// </summary>
        private List<FieldInfo> fields;
        private List<string>    names;

        public UserDataContainer() {
            // Marked non-public instance fields are collected first and marked public fields are
            // appended, and that order fixes the order in which keys are loaded and saved.
            this.fields = typeof(UserDataContainer).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(prop => prop.IsDefined(typeof(PlayerPrefsSerialize), false)).ToList();
            this.fields.AddRange(
                typeof(UserDataContainer).GetFields().Where(prop => prop.IsDefined(typeof(PlayerPrefsSerialize), false)).ToList());

            this.names = new List<string>();
            foreach (FieldInfo fieldInfo in this.fields) {
                // Every field in the list was filtered on this attribute, so index 0 always
                // exists, and its Name becomes the storage key.
                PlayerPrefsSerialize attr = (PlayerPrefsSerialize)fieldInfo.GetCustomAttributes(typeof(PlayerPrefsSerialize),
                    false)[0];
                this.names.Add(attr.Name);
            }
        }

        /// <summary>
        /// LoadData has to come first so that version holds the stored value. On a new save version
        /// is 0, Init sets it to 4 and the data is saved, so the second check passes and no
        /// migration runs. A stored version of 2 is migrated and saved again. The RunCounter
        /// increment comes after both saves, so this method does not write it.
        /// </summary>
        public void InitContainer() {
            LoadData();
            if (this.version == 0) {
                this.Init();
                SaveData(false);
            }
            if (this.version != CURRENT_DATA_VERSION) {
                this.Migrate();
                SaveData(false);
            }

            generalData.RunCounter++;
        }

        private void Init() {
            this.version = CURRENT_DATA_VERSION;
        }
        
        /// <summary>
        /// Which steps run depends on the stored version: 1 raises currentGradeLevel by one and
        /// then runs Migrate4Update; 2 runs Migrade3Update and then Migrate4Update; 3 runs only
        /// Migrate4Update; 4 changes nothing. Every path ends by setting version to the current
        /// value.
        /// </summary>
        public void Migrate() {
            if (version <= 1) {
                playerData.currentGradeLevel++;
            }
            // With the constant at 4, the second half of this condition is always true whenever
            // version is 2.
            if (version == 2 && CURRENT_DATA_VERSION > this.version) {
                this.Migrade3Update();
            }
            if (version < 4) {
                this.Migrate4Update();
            }
            this.version = CURRENT_DATA_VERSION;
        }

        /// <summary>
        /// Brings back into range the five saved grade indices that exceed the length of their
        /// config grade list, replacing each with GetActualLevel measured against the location
        /// gradeLevel. Grades already within their list are left as they are.
        /// </summary>
        private void Migrate4Update() {
            int locationLevel = this.locationData.gradeLevel;
            
            int targetGrade = this.playerData.currentGradeLevel;
            // Migration reads GameController.ConfigManager, so those configs have to be available
            // when InitContainer runs.
            GradeList<OneParamGrade> cfg = GameController.ConfigManager.PlayerSettings.details;
            if (targetGrade > cfg.Count) {
                this.playerData.currentGradeLevel = GetActualLevel(cfg, locationLevel, targetGrade);    
            }

            targetGrade = this.playerData.unitCountLevel;
            cfg = GameController.ConfigManager.PlayerSettings.unitsCount;
            if (targetGrade > cfg.Count) {
                this.playerData.unitCountLevel = GetActualLevel(cfg, locationLevel, targetGrade);    
            }

            targetGrade = this.carShop.currentCapacityGrade;
            cfg = GameController.ConfigManager.ShopCarsConfig.capasityGrades;
            if (targetGrade > cfg.Count) {
                this.carShop.currentCapacityGrade = GetActualLevel(cfg, locationLevel, targetGrade);    
            }

            targetGrade = this.carCraftData.currentCountGrade;
            cfg = GameController.ConfigManager.CarCraftConfig.countGrades;
            if (targetGrade > cfg.Count) {
                this.carCraftData.currentCountGrade = GetActualLevel(cfg, locationLevel, targetGrade);    
            }

            targetGrade = this.carCraftData.currentTimeGrade;
            // Time grades hold OneParamGradeFloat elements, which is why the float overload of
            // GetActualLevel is used here.
            GradeList<OneParamGradeFloat> cfg2 = GameController.ConfigManager.CarCraftConfig.timeGrades;
            if (targetGrade > cfg2.Count) {
                this.carCraftData.currentTimeGrade = GetActualLevel(cfg2, locationLevel, targetGrade);    
            }
        }

        /// <summary>
        /// Discards the incoming targetGrade and starts from gradeList.Count. It returns the lowest
        /// index whose element carries a Location lock with a level above locationLevel, or Count
        /// if there is none. Example: Count 6, locationLevel 3, index 2 locked at level 4 and index
        /// 4 at level 5 gives 2. Null elements and null lock lists are skipped.
        /// </summary>
        private int GetActualLevel(GradeList<OneParamGradeFloat> gradeList, int locationLevel, int targetGrade) {
            targetGrade = gradeList.Count;
            for (int i = 0; i < gradeList.Count; i++) {
                OneParamGradeFloat element = gradeList.GetElement(i);
                if (element == null || element.locks == null) continue;

                OneGradeLock mainLock = null;
                foreach (var oneLock in element.locks) {
                    if (oneLock == null) {
                        continue;
                    }

                    // mainLock only records that at least one blocking Location lock exists; which
                    // lock it holds does not matter.
                    if (oneLock.type == GradeLockType.Location && oneLock.level > locationLevel) {
                        mainLock = oneLock;
                    }
                }

                if (mainLock != null) {
                    targetGrade = System.Math.Min(targetGrade, i);
                }
            }

            return targetGrade;
        }
        
        /// <summary>
        /// Same logic as the float overload, repeated for lists of OneParamGrade elements.
        /// </summary>
        private int GetActualLevel(GradeList<OneParamGrade> gradeList, int locationLevel, int targetGrade) {
            targetGrade = gradeList.Count;
            for (int i = 0; i < gradeList.Count; i++) {
                OneParamGrade element = gradeList.GetElement(i);
                if (element == null || element.locks == null) continue;

                OneGradeLock mainLock = null;
                foreach (var oneLock in element.locks) {
                    if (oneLock == null) {
                        continue;
                    }

                    if (oneLock.type == GradeLockType.Location && oneLock.level > locationLevel) {
                        mainLock = oneLock;
                    }
                }

                if (mainLock != null) {
                    targetGrade = System.Math.Min(targetGrade, i);
                }
            }

            return targetGrade;
        }

        /// <summary>
        /// Recomputes car storage and craft-slot limits from the current grades, then moves any
        /// craft jobs beyond the slot limit into the inventory as ready cars, counting extra stored
        /// cars as over-cap.
        /// </summary>
        private void Migrade3Update() {
            int maxCars = this.inventoryData.OverCapCarNumber;

            int capacityGrade = this.carShop.currentCapacityGrade;
            ShopCarsConfig cfg = GameController.ConfigManager.ShopCarsConfig;
            // Example: OverCapCarNumber 0, baseCapasity 10 and a capacity grade adding 2 give
            // maxCars 12.
            maxCars += cfg.baseCapasity + cfg.capasityGrades.GetByGradeLevel(capacityGrade).addToBaseValue;
            
            List<OneCarCraftData> craftData = this.carCraftData.craftData;

            int gradeLevel = this.carCraftData.currentCountGrade;
            CarCraftConfig config = GameController.ConfigManager.CarCraftConfig;
            // A craft slot counts as busy when its carID is not -1, and the limit is baseCount
            // plus the current count grade's addToBaseValue.
            int maxCarCraftData = config.baseCount + config.countGrades.GetByGradeLevel(gradeLevel).addToBaseValue;
            int busyCrafts = 0;
            for (int i = 0; i < craftData.Count; i++) {
                if (craftData[i].carID != -1) {
                    busyCrafts++;
                }
            }

            // Each pass takes the busy slot with the smallest targetCraftTime (the earliest on
            // ties, because the comparison is strict) and removes that slot from craftData
            // entirely. Example: a limit of 2 and 3 busy slots move exactly one job, the one with
            // the lowest targetCraftTime.
            if (busyCrafts > maxCarCraftData) {
                int removeCount = busyCrafts - maxCarCraftData;
                List<OneCarCraftData> newData = new List<OneCarCraftData>(removeCount);
                while (newData.Count < removeCount) {
                    int min = craftData.FindIndex(d => d.carID != -1);
                    for (int i = min + 1; i < craftData.Count; i++) {
                        if (craftData[i].carID != -1 && craftData[i].targetCraftTime < craftData[min].targetCraftTime) {
                            min = i;
                        }
                    }

                    newData.Add(craftData[min]);
                    craftData.Remove(craftData[min]);
                }

                for (int i = 0; i < newData.Count; i++) {
                    // Each moved job becomes a ready car, keeping its carID and applied elements;
                    // its second argument is the inventory count at that moment, so successive
                    // cars get consecutive values.
                    this.inventoryData.cars.Add(new OneReadyCar(newData[i].carID,
                        this.inventoryData.cars.Count, newData[i].applyedElemets));
                }
            }

            // Cars beyond maxCars are added to OverCapCarNumber. Example: 13 cars against a
            // maximum of 12 adds 1.
            if (this.inventoryData.cars.Count > maxCars) {
                this.inventoryData.OverCapCarNumber += this.inventoryData.cars.Count - maxCars;
            }

            this.inventoryData.Invalidate();
            this.carCraftData.Invalidate();
        }
        
        #region Data Serialization

        /// <summary>
        /// Chooses how to read each field from its declared type. Missing keys give PlayerPrefs
        /// defaults ("" for strings, 0 for ints and floats).
        /// </summary>
        void LoadData() {
            for (int i = 0; i < this.fields.Count; i++) {
                string fieldName = this.names[i];
                FieldInfo fieldInfo = this.fields[i];

                if (fieldInfo.FieldType == typeof(string)) {
                    fieldInfo.SetValue(this, PlayerPrefs.GetString(fieldName));
                }
                else if (fieldInfo.FieldType == typeof(int)) {
                    fieldInfo.SetValue(this, PlayerPrefs.GetInt(fieldName));
                }
                else if (fieldInfo.FieldType == typeof(float)) {
                    fieldInfo.SetValue(this, PlayerPrefs.GetFloat(fieldName));
                }
                else if (fieldInfo.FieldType == typeof(List<string>)) {
                    // Stored as one comma-joined string, so an absent key yields a list holding a
                    // single empty string.
                    fieldInfo.SetValue(this, new List<string>(PlayerPrefs.GetString(fieldName).Split(',')));
                }
                else if (fieldInfo.FieldType == typeof(bool)) {
                    // Bools are stored as ints: any non-zero value reads as true.
                    fieldInfo.SetValue(this, PlayerPrefs.GetInt(fieldName) != 0);
                }
                else if (typeof(IUserData).IsAssignableFrom(fieldInfo.FieldType)) {
                    string json = PlayerPrefs.GetString(fieldName);

                    // An existing section instance is kept and FromJson is called on it; a null
                    // field first gets a new instance from its parameterless constructor.
                    IUserData val = (IUserData)fieldInfo.GetValue(this);
                    if (val == null) {
                        val = (IUserData)Activator.CreateInstance(fieldInfo.FieldType);
                        fieldInfo.SetValue(this, val);
                    }

                    val.FromJson(json);
                }
                else {
                    // Fields of any other type are logged and left untouched.
                    Debug.LogErrorFormat("Unknown serialization type {0}", fieldInfo.FieldType);
                }
            }
        }

        /// <summary>
        /// With onlyChanged false, every field is written. With onlyChanged true, primitive fields
        /// are skipped and only IUserData sections whose NeedSave is true are written, each then
        /// marked as saved.
        /// </summary>
        void SaveData(bool onlyChanged) {
            for (int i = 0; i < this.fields.Count; i++) {
                string fieldName = this.names[i];
                FieldInfo fieldInfo = this.fields[i];

                if (!onlyChanged && fieldInfo.FieldType == typeof(string)) {
                    string value = (string)fieldInfo.GetValue(this);
                    PlayerPrefs.SetString(fieldName, value);
                }
                else if (!onlyChanged && fieldInfo.FieldType == typeof(int)) {
                    int value = (int)fieldInfo.GetValue(this);
                    PlayerPrefs.SetInt(fieldName, value);
                }
                else if (!onlyChanged && fieldInfo.FieldType == typeof(float)) {
                    float value = (float)fieldInfo.GetValue(this);
                    PlayerPrefs.SetFloat(fieldName, value);
                }
                else if (!onlyChanged && fieldInfo.FieldType == typeof(List<string>)) {
                    string value = string.Join(",", ((List<string>)fieldInfo.GetValue(this)).ToArray());
                    PlayerPrefs.SetString(fieldName, value);
                }
                else if (!onlyChanged && fieldInfo.FieldType == typeof(bool)) {
                    int value = (bool)fieldInfo.GetValue(this) ? 1 : 0;
                    PlayerPrefs.SetInt(fieldName, value);
                }
                else if (typeof(IUserData).IsAssignableFrom(fieldInfo.FieldType)) {
                    IUserData val = (IUserData)fieldInfo.GetValue(this);
                    if (val == null) {
                        val = (IUserData)Activator.CreateInstance(fieldInfo.FieldType);
                        fieldInfo.SetValue(this, val);
                    }

                    // Equivalent to !onlyChanged || NeedSave(): a full save ignores the dirty
                    // flags.
                    if ((onlyChanged && val.NeedSave()) || !onlyChanged) {
                        string json = val.ToJson();
                        PlayerPrefs.SetString(fieldName, json);
                        val.MarkAsSaved();
                    }
                }
            }

            // Flushed to disk once, after all keys have been set, even when nothing was written.
            PlayerPrefs.Save();
        }

        public void SaveChangedData() {
            SaveData(true);
        }

        #endregion

        #region Reload data
        /// <summary>
        /// Serializes the container passed in, not this one, as compact JSON through LitJson.
        /// </summary>
        public string GetUserDataJson(UserDataContainer container)
        {
            JsonWriter builder = new JsonWriter();
            builder.PrettyPrint = false;
            JsonMapper.ToJson(container, builder);
            return builder.ToString();
        }

        /// <summary>
        /// The JSON becomes a separate container, and its constructor builds its own field list.
        /// That container writes all of its keys to PlayerPrefs, and this instance then reads them
        /// back, so PlayerPrefs is the handoff. Saving has to come before LoadData, or the old
        /// values would be reloaded.
        /// </summary>
        public void ReloadUserData(string userData)
        {
            UserDataContainer reloadedData = JsonMapper.ToObject<UserDataContainer>(userData);
            reloadedData.SaveData(false);

            LoadData();
            OnReloadUserData.SafeInvoke();

            // Offline production restarts only after listeners have seen the reloaded data.
            GameController.instance.StartOfflineProduces();
        }

        /// <summary>
        /// Only parses; unlike ReloadUserData, it neither writes PlayerPrefs nor touches this
        /// instance.
        /// </summary>
        public UserDataContainer JsonToUserData(string json)
        {
            UserDataContainer reloadedData = JsonMapper.ToObject<UserDataContainer>(json);
            return reloadedData;
        }
        #endregion

        /// <summary>
        /// Deletes every registered key, but the in-memory fields keep their values, so a later
        /// SaveData writes them back.
        /// </summary>
        public void SafeClearSave() {
            for (int i = 0; i < this.fields.Count; i++) {
                string fieldName = this.names[i];
                PlayerPrefs.DeleteKey(fieldName);
            }
        }
    }

    /// <summary>
    /// A saved list of workplace–unit pairs. Its private flag tells SaveData(true) whether the JSON
    /// needs rewriting.
    /// </summary>
    public class WorkplacesData : IUserData {
        public List<OneWorkplaceData> BusyWorkplaces = new List<OneWorkplaceData>();

        [LitJson.JsonIgnore]
        private bool isDataChanged;

        /// <summary>
        /// No duplicate check, so the same placeId can be listed more than once.
        /// </summary>
        public void AddBusyWorkplaces(int placeId, int unitId) {
            OneWorkplaceData d = new OneWorkplaceData() {
                UnitID = unitId,
                WorkplaceID = placeId,
            };

            this.BusyWorkplaces.Add(d);
            this.isDataChanged = true;
        }

        /// <summary>
        /// Removes only the first entry with that workplace id; the dirty flag is set only when an
        /// entry is actually removed.
        /// </summary>
        public void RemoveWorkplaceFromBusyList(int placeId) {
            for (int i = 0; i < this.BusyWorkplaces.Count; i++) {
                if (this.BusyWorkplaces[i].WorkplaceID == placeId) {
                    this.BusyWorkplaces.RemoveAt(i);
                    this.isDataChanged = true;
                    break;
                }
            }
        }

        public string ToJson() {
            JsonWriter builder = new JsonWriter();
            builder.PrettyPrint = false;
            JsonMapper.ToJson(this, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Fills this instance from the JSON text rather than returning a new object.
        /// </summary>
        public void FromJson(string data) {
            JsonMapper.ToObject(data, this);
        }

        /// <summary>
        /// SaveData(true) checks this flag and writes the section only when it is true.
        /// </summary>
        public bool NeedSave() {
            return this.isDataChanged;
        }

        /// <summary>
        /// Called by SaveData right after the JSON is stored, so the next incremental save skips
        /// this section until it changes again.
        /// </summary>
        public void MarkAsSaved() {
            this.isDataChanged = false;
        }
    }

    /// <summary>
    /// One busy workplace and the unit occupying it.
    /// </summary>
    public class OneWorkplaceData {
        public int WorkplaceID, UnitID;
    }
}

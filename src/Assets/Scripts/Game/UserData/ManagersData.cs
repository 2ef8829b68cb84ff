/*
 * Holds a record per manager and the id of the active manager, with -1 as the initial value.
 * Loading replaces a missing list with an empty one, so lookups after load do not hit null.
 * Changes are marked for saving through Invalidate.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class ManagersData: IUserData
    {
        private bool needSave = false;
        public List<OneManagerData> managersData = null;
        public int currentActiveManagerID = -1;
        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject(data, this);
            if(managersData == null)
                managersData = new List<OneManagerData>();
        }

        /// <summary>
        /// True only when a record with this ID exists and is hired; the list starts as null, so
        /// this needs FromJson to have run first.
        /// </summary>
        public bool AlreadyByManager(int id)
        {
            OneManagerData managerData = managersData.FirstOrDefault(item => item.ID == id);
            return managerData != null && managerData.isHired;
        }

        public bool NeedSave() {
            return needSave;
        }

        public void MarkAsSaved() {
            needSave = false;
        }

        public void Invalidate() {
            needSave = true;
        }
    }

    /// <summary>
    /// Per-manager hire state and price level modifier, which starts at 1.
    /// </summary>
    public class OneManagerData
    {
        public int ID;
        public bool isHired = false;
        public int levelPriceModifier = 1;
    }
}

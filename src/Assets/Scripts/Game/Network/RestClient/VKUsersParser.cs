/*
 * Decodes JSON text with SimpleJSON into Hashtable and ArrayList values, reads the top-level
 * "response" field, and turns it into SocialUserInfo records, a string array or a single string.
 * The methods are static, share no state and can be called in any order.
 */
using System.Collections;
using System.Collections.Generic;

public static class VKUsersParser
{
    public static SocialUserInfo[] ParseUsers(string json)
    {
        List<SocialUserInfo> result = new List<SocialUserInfo>();

        Hashtable response = (Hashtable)SimpleJSON.JSON.JsonDecode(json);
        ArrayList users = response["response"] as ArrayList;

        foreach (Hashtable user in users)
        {
            // Entries without a "last_name" key are dropped rather than recorded with defaults.
            if (user.ContainsKey("last_name"))
            {
                // The id comes from "id" when present, otherwise from "uid"; a missing photo
                // becomes null and a missing name becomes an empty string.
                result.Add(new SocialUserInfo(user[user.ContainsKey("id") ? "id" : "uid"].ToString(), user.ContainsKey("photo_200") ? user["photo_200"].ToString() : null, user.ContainsKey("photo_100") ? user["photo_100"].ToString() : null, user.ContainsKey("first_name") ? user["first_name"].ToString() : string.Empty, user.ContainsKey("last_name") ? user["last_name"].ToString() : string.Empty));
            }
        }

        return result.ToArray();
    }

    public static SocialUserInfo[] NewParseUsers(string json)
    {
        List<SocialUserInfo> result = new List<SocialUserInfo>();

        Hashtable response = (Hashtable)SimpleJSON.JSON.JsonDecode(json);
        ArrayList users = response["response"] as ArrayList;
        // A missing or non-array "response" yields an empty array here, and each non-object entry
        // is skipped without filtering on "last_name".
        if (users != null)
        {
            for (int i = 0; i < users.Count; i++)
            {
                if (users[i] is Hashtable)
                {
                    Hashtable user = users[i] as Hashtable;
                    result.Add(new SocialUserInfo(user[user.ContainsKey("id") ? "id" : "uid"].ToString(), user.ContainsKey("photo_200") ? user["photo_200"].ToString() : null, user.ContainsKey("photo_100") ? user["photo_100"].ToString() : null, user.ContainsKey("first_name") ? user["first_name"].ToString() : string.Empty, user.ContainsKey("last_name") ? user["last_name"].ToString() : string.Empty));
                }
            }
        }

        return result.ToArray();
    }

    public static string[] ParseStringArray(string json, string subArray = null)
    {
        Hashtable response = (Hashtable)SimpleJSON.JSON.JsonDecode(json);
        // With subArray null, "response" must itself be the array; otherwise "response" is an
        // object and subArray names its array field, so subArray "items" reads response.items.
        ArrayList arrayList = subArray == null ? response["response"] as ArrayList : (response["response"] as Hashtable)[subArray] as ArrayList;
        string[] array = new string[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            // Each element is converted with ToString, so numeric ids come back as their text.
            array[i] = arrayList[i].ToString();
        }

        return array;
    }

    public static string ParseID(string json)
    {
        Hashtable response = (Hashtable)SimpleJSON.JSON.JsonDecode(json);
        // The "as" cast gives null when "response" is not a string.
        return response["response"] as string;
    }

}
